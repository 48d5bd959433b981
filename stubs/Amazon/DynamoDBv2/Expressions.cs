// Local replacement for DynamoDB's expression handling (part of the AWS DynamoDB stand-in): a small
// parser and evaluator for the update, condition, filter and key-condition expressions the game
// builds. Supported: update clauses "SET path = operand", "SET path = operand + operand",
// "SET path = operand - operand", "ADD path :number", several clauses in one expression;
// conditions with = <> < <= > >=, BETWEEN, AND, OR, NOT and parentheses; #name and :value placeholders.
// Anything else is answered with a ValidationException naming what is not supported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Amazon.DynamoDBv2.Model
{
	/// <summary>Placeholders of one request, and which of them the request's expressions used.</summary>
	internal sealed class ExpressionScope
	{
		readonly Dictionary<string, string> names;
		readonly Dictionary<string, AttributeValue> values;
		readonly HashSet<string> usedNames = new HashSet<string>();
		readonly HashSet<string> usedValues = new HashSet<string>();

		public ExpressionScope(Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
		{
			this.names = names ?? new Dictionary<string, string>();
			this.values = values ?? new Dictionary<string, AttributeValue>();
			foreach (var p in this.names)
			{
				if (string.IsNullOrEmpty(p.Value))
					throw new AmazonDynamoDBException("ExpressionAttributeNames contains invalid value: Empty attribute name for key " + p.Key);
			}
			foreach (var p in this.values)
			{
				if (p.Value == null || p.Value.TypeName == null)
					throw new AmazonDynamoDBException("ExpressionAttributeValues contains invalid value: Supplied AttributeValue is empty, must contain exactly one of the supported datatypes for key " + p.Key);
				LocalTables.CheckNumbers(p.Value);
			}
		}

		public bool HasAny
		{
			get { return names.Count > 0 || values.Count > 0; }
		}

		public string Name(string placeholder)
		{
			string name;
			if (!names.TryGetValue(placeholder, out name))
				throw new AmazonDynamoDBException("An expression attribute name used in the document path is not defined; attribute name: " + placeholder);
			usedNames.Add(placeholder);
			return name;
		}

		public AttributeValue Value(string placeholder)
		{
			AttributeValue value;
			if (!values.TryGetValue(placeholder, out value))
				throw new AmazonDynamoDBException("An expression attribute value used in expression is not defined; attribute value: " + placeholder);
			usedValues.Add(placeholder);
			return value;
		}

		/// <summary>DynamoDB refuses placeholders that none of the request's expressions use.</summary>
		public void CheckAllUsed()
		{
			var unusedNames = names.Keys.Where(k => !usedNames.Contains(k)).ToList();
			if (unusedNames.Count > 0)
				throw new AmazonDynamoDBException("Value provided in ExpressionAttributeNames unused in expressions: keys: {" + string.Join(", ", unusedNames) + "}");
			var unusedValues = values.Keys.Where(k => !usedValues.Contains(k)).ToList();
			if (unusedValues.Count > 0)
				throw new AmazonDynamoDBException("Value provided in ExpressionAttributeValues unused in expressions: keys: {" + string.Join(", ", unusedValues) + "}");
		}
	}

	internal enum TokenKind { Word, NamePlaceholder, ValuePlaceholder, Operator, Comma, Open, Close, End }

	internal struct Token
	{
		public TokenKind Kind;
		public string Text;
		public int Position;

		public bool IsWord(string word)
		{
			return Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			return Kind == TokenKind.End ? "end of expression" : "\"" + Text + "\"";
		}
	}

	/// <summary>Splits an expression into tokens and reads it from left to right.</summary>
	internal sealed class TokenReader
	{
		readonly List<Token> tokens = new List<Token>();
		readonly string kind;
		int index;

		public TokenReader(string text, string kind)
		{
			this.kind = kind;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				int start = i;
				if (c == '#' || c == ':')
				{
					i++;
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
					if (i == start + 1)
						throw Error("Syntax error; token: \"" + c + "\", near position " + start);
					Add(c == '#' ? TokenKind.NamePlaceholder : TokenKind.ValuePlaceholder, text.Substring(start, i - start), start);
				}
				else if (char.IsLetter(c) || c == '_')
				{
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
					Add(TokenKind.Word, text.Substring(start, i - start), start);
				}
				else if (c == '<' || c == '>')
				{
					i++;
					if (i < text.Length && (text[i] == '=' || (c == '<' && text[i] == '>'))) i++;
					Add(TokenKind.Operator, text.Substring(start, i - start), start);
				}
				else if (c == '=' || c == '+' || c == '-')
				{
					i++;
					Add(TokenKind.Operator, c.ToString(), start);
				}
				else if (c == ',') { i++; Add(TokenKind.Comma, ",", start); }
				else if (c == '(') { i++; Add(TokenKind.Open, "(", start); }
				else if (c == ')') { i++; Add(TokenKind.Close, ")", start); }
				else
					throw Error("Syntax error; token: \"" + c + "\", near position " + start + " (nested paths and other characters are not supported by the local stand-in)");
			}
			Add(TokenKind.End, "", text.Length);
		}

		void Add(TokenKind k, string t, int pos)
		{
			tokens.Add(new Token { Kind = k, Text = t, Position = pos });
		}

		public Token Peek { get { return tokens[index]; } }

		public Token Next()
		{
			var t = tokens[index];
			if (t.Kind != TokenKind.End) index++;
			return t;
		}

		public Token Expect(TokenKind k, string what)
		{
			var t = Next();
			if (t.Kind != k)
				throw Error("Syntax error; expected " + what + ", found " + t + " at position " + t.Position);
			return t;
		}

		public AmazonDynamoDBException Error(string message)
		{
			return new AmazonDynamoDBException("Invalid " + kind + ": " + message);
		}
	}

	/// <summary>An operand: an attribute of the item, or a :value.</summary>
	internal sealed class Operand
	{
		public string Path;
		public AttributeValue Constant;

		public AttributeValue Get(IDictionary<string, AttributeValue> item)
		{
			if (Constant != null)
				return Constant;
			AttributeValue v;
			return item != null && item.TryGetValue(Path, out v) ? v : null;
		}

		public static Operand Read(TokenReader r, ExpressionScope scope)
		{
			var t = r.Next();
			switch (t.Kind)
			{
				case TokenKind.NamePlaceholder:
					return new Operand { Path = scope.Name(t.Text) };
				case TokenKind.ValuePlaceholder:
					return new Operand { Constant = scope.Value(t.Text) };
				case TokenKind.Word:
					if (r.Peek.Kind == TokenKind.Open)
						throw r.Error("the function " + t.Text + " is not supported by the local stand-in");
					if (IsKeyword(t.Text))
						throw r.Error("Syntax error; token: \"" + t.Text + "\", near position " + t.Position);
					return new Operand { Path = t.Text };
				default:
					throw r.Error("Syntax error; expected an operand, found " + t + " at position " + t.Position);
			}
		}

		/// <summary>
		/// Only these nine words are refused as bare attribute names, while DynamoDB reserves
		/// several hundred words, such as NAME or STATUS, that must be written through a #name
		/// placeholder. A bare reserved word that DynamoDB would reject is therefore accepted here.
		/// </summary>
		static readonly string[] keywords = { "AND", "OR", "NOT", "SET", "ADD", "REMOVE", "DELETE", "BETWEEN", "IN" };

		public static bool IsKeyword(string word)
		{
			return keywords.Any(k => string.Equals(k, word, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>A condition, filter or key-condition expression.</summary>
	internal abstract class Condition
	{
		public abstract bool Holds(IDictionary<string, AttributeValue> item);

		/// <summary>Attribute names the condition compares, in the order written.</summary>
		public abstract void CollectPaths(List<string> paths);

		public static Condition Parse(string text, ExpressionScope scope, string kind)
		{
			var r = new TokenReader(text, kind);
			if (r.Peek.Kind == TokenKind.End)
				throw r.Error("The expression can not be empty;");
			var c = ReadOr(r, scope);
			if (r.Peek.Kind != TokenKind.End)
				throw r.Error("Syntax error; token: " + r.Peek + ", near position " + r.Peek.Position);
			return c;
		}

		static Condition ReadOr(TokenReader r, ExpressionScope scope)
		{
			var left = ReadAnd(r, scope);
			while (r.Peek.IsWord("OR"))
			{
				r.Next();
				left = new Logical { Left = left, Right = ReadAnd(r, scope), IsAnd = false };
			}
			return left;
		}

		static Condition ReadAnd(TokenReader r, ExpressionScope scope)
		{
			var left = ReadNot(r, scope);
			while (r.Peek.IsWord("AND"))
			{
				r.Next();
				left = new Logical { Left = left, Right = ReadNot(r, scope), IsAnd = true };
			}
			return left;
		}

		static Condition ReadNot(TokenReader r, ExpressionScope scope)
		{
			if (r.Peek.IsWord("NOT"))
			{
				r.Next();
				return new Negation { Inner = ReadNot(r, scope) };
			}
			if (r.Peek.Kind == TokenKind.Open)
			{
				r.Next();
				var inner = ReadOr(r, scope);
				r.Expect(TokenKind.Close, "\")\"");
				return inner;
			}
			var left = Operand.Read(r, scope);
			var op = r.Next();
			if (op.IsWord("BETWEEN"))
			{
				// "a BETWEEN low AND high" holds when low <= a <= high.
				var low = Operand.Read(r, scope);
				if (!r.Next().IsWord("AND"))
					throw r.Error("Syntax error; BETWEEN takes \"low AND high\"");
				var high = Operand.Read(r, scope);
				return new Logical {
					Left = new Comparison { Left = left, Op = ">=", Right = low },
					Right = new Comparison { Left = left, Op = "<=", Right = high },
					IsAnd = true
				};
			}
			if (op.IsWord("IN"))
				throw r.Error("the operator " + op.Text.ToUpperInvariant() + " is not supported by the local stand-in");
			if (op.Kind != TokenKind.Operator || op.Text == "+" || op.Text == "-")
				throw r.Error("Syntax error; expected a comparison, found " + op + " at position " + op.Position);
			var right = Operand.Read(r, scope);
			return new Comparison { Left = left, Op = op.Text, Right = right };
		}
	}

	internal sealed class Logical : Condition
	{
		public Condition Left, Right;
		public bool IsAnd;

		public override bool Holds(IDictionary<string, AttributeValue> item)
		{
			return IsAnd ? Left.Holds(item) && Right.Holds(item) : Left.Holds(item) || Right.Holds(item);
		}

		public override void CollectPaths(List<string> paths)
		{
			Left.CollectPaths(paths);
			Right.CollectPaths(paths);
		}
	}

	internal sealed class Negation : Condition
	{
		public Condition Inner;

		public override bool Holds(IDictionary<string, AttributeValue> item)
		{
			return !Inner.Holds(item);
		}

		public override void CollectPaths(List<string> paths)
		{
			Inner.CollectPaths(paths);
		}
	}

	internal sealed class Comparison : Condition
	{
		public Operand Left, Right;
		public string Op;

		public override bool Holds(IDictionary<string, AttributeValue> item)
		{
			var a = Left.Get(item);
			var b = Right.Get(item);
			// A missing attribute, or values of different types, only satisfy "<>".
			if (a == null || b == null || a.TypeName != b.TypeName)
				return Op == "<>";
			if (Op == "=") return Values.Same(a, b);
			if (Op == "<>") return !Values.Same(a, b);
			int cmp;
			// Only numbers and strings are ordered here. For binary values every <, <=, > and >=
			// comes out false, whereas DynamoDB orders binary values byte by byte.
			if (a.TypeName == "N")
				cmp = Values.Number(a.N).CompareTo(Values.Number(b.N));
			else if (a.TypeName == "S")
				cmp = Values.CompareStrings(a.S, b.S);
			else
				return false;
			switch (Op)
			{
				case "<": return cmp < 0;
				case "<=": return cmp <= 0;
				case ">": return cmp > 0;
				default: return cmp >= 0;
			}
		}

		public override void CollectPaths(List<string> paths)
		{
			if (Left.Path != null) paths.Add(Left.Path);
			if (Right.Path != null) paths.Add(Right.Path);
		}
	}

	/// <summary>A parsed update expression: its SET and ADD actions.</summary>
	internal sealed class UpdatePlan
	{
		sealed class Action
		{
			public bool IsAdd;
			public string Path;
			public Operand Left;
			public string Op;
			public Operand Right;
		}

		readonly List<Action> actions = new List<Action>();

		public IEnumerable<string> Paths
		{
			get { return actions.Select(a => a.Path); }
		}

		public static UpdatePlan Parse(string text, ExpressionScope scope)
		{
			var r = new TokenReader(text, "UpdateExpression");
			var plan = new UpdatePlan();
			if (r.Peek.Kind == TokenKind.End)
				throw r.Error("The expression can not be empty;");
			var seen = new HashSet<string>();
			while (r.Peek.Kind != TokenKind.End)
			{
				var clause = r.Next();
				bool isAdd;
				if (clause.IsWord("SET")) isAdd = false;
				else if (clause.IsWord("ADD")) isAdd = true;
				else if (clause.IsWord("REMOVE") || clause.IsWord("DELETE"))
					throw r.Error("the " + clause.Text.ToUpperInvariant() + " clause is not supported by the local stand-in");
				else
					throw r.Error("Syntax error; token: " + clause + ", near position " + clause.Position);
				if (!seen.Add(clause.Text.ToUpperInvariant()))
					throw r.Error("The \"" + clause.Text.ToUpperInvariant() + "\" section can only be used once in an update expression;");
				while (true)
				{
					var target = Operand.Read(r, scope);
					if (target.Path == null)
						throw r.Error("Syntax error; a value placeholder can not be updated");
					var action = new Action { IsAdd = isAdd, Path = target.Path };
					if (isAdd)
					{
						action.Left = Operand.Read(r, scope);
						if (action.Left.Constant == null)
							throw r.Error("Syntax error; ADD takes a :value");
					}
					else
					{
						var eq = r.Next();
						if (eq.Kind != TokenKind.Operator || eq.Text != "=")
							throw r.Error("Syntax error; expected \"=\", found " + eq + " at position " + eq.Position);
						action.Left = Operand.Read(r, scope);
						if (r.Peek.Kind == TokenKind.Operator && (r.Peek.Text == "+" || r.Peek.Text == "-"))
						{
							action.Op = r.Next().Text;
							action.Right = Operand.Read(r, scope);
						}
					}
					var other = plan.actions.FirstOrDefault(a => a.Path == action.Path);
					if (other != null)
						throw r.Error("Two document paths overlap with each other; must remove or rewrite one of these paths; path one: [" + other.Path + "], path two: [" + action.Path + "]");
					plan.actions.Add(action);
					if (r.Peek.Kind != TokenKind.Comma)
						break;
					r.Next();
				}
			}
			return plan;
		}

		/// <summary>
		/// Applies the actions to <paramref name="item"/>. Every operand is read from the item as it
		/// was before the update, as DynamoDB does; on an error the item is left unchanged.
		/// </summary>
		public void Apply(Dictionary<string, AttributeValue> item)
		{
			var before = new Dictionary<string, AttributeValue>(item);
			var results = new List<KeyValuePair<string, AttributeValue>>();
			foreach (var a in actions)
			{
				AttributeValue value;
				if (a.IsAdd)
				{
					var add = a.Left.Constant;
					// DynamoDB's ADD also adds elements to a number set or string set, but here
					// any operand that is not a number is refused.
					if (add.TypeName != "N")
						throw new AmazonDynamoDBException("Invalid UpdateExpression: Incorrect operand type for operator or function; operator: ADD, operand type: " + add.TypeName + " (only numbers are supported by the local stand-in)");
					AttributeValue current;
					if (!before.TryGetValue(a.Path, out current))
						value = new AttributeValue { N = Values.Format(Values.Number(add.N)) };
					else if (current.TypeName != "N")
						throw new AmazonDynamoDBException("An operand in the update expression has an incorrect data type");
					else
						value = new AttributeValue { N = Values.Format(Values.Number(current.N) + Values.Number(add.N)) };
				}
				else
				{
					var left = Read(a.Left, before);
					if (a.Op == null)
						value = left.Clone();
					else
					{
						var right = Read(a.Right, before);
						if (left.TypeName != "N" || right.TypeName != "N")
							throw new AmazonDynamoDBException("An operand in the update expression has an incorrect data type");
						decimal x = Values.Number(left.N), y = Values.Number(right.N);
						value = new AttributeValue { N = Values.Format(a.Op == "+" ? x + y : x - y) };
					}
				}
				results.Add(new KeyValuePair<string, AttributeValue>(a.Path, value));
			}
			foreach (var p in results)
				item[p.Key] = p.Value;
		}

		static AttributeValue Read(Operand o, IDictionary<string, AttributeValue> item)
		{
			var v = o.Get(item);
			if (v == null)
				throw new AmazonDynamoDBException("The provided expression refers to an attribute that does not exist in the item");
			return v;
		}
	}

	/// <summary>Number and string handling shared by the evaluator and the tables.</summary>
	internal static class Values
	{
		/// <summary>
		/// Numbers are held as decimal, which keeps about 28 to 29 significant digits, while
		/// DynamoDB keeps up to 38. Longer numbers can therefore compare, add or format differently
		/// here.
		/// </summary>
		public static decimal Number(string n)
		{
			decimal d;
			if (n != null && decimal.TryParse(n.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			double f;
			if (n != null && double.TryParse(n.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) && !double.IsNaN(f) && !double.IsInfinity(f))
				return (decimal)f;
			throw new AmazonDynamoDBException("The parameter cannot be converted to a numeric value: " + n);
		}

		public static bool IsNumber(string n)
		{
			try { Number(n); return true; }
			catch (AmazonDynamoDBException) { return false; }
		}

		/// <summary>A number's text the way DynamoDB gives it back: no exponent, no trailing zeros.</summary>
		public static string Format(decimal d)
		{
			return d.ToString("0.############################", CultureInfo.InvariantCulture);
		}

		/// <summary>DynamoDB orders strings by their UTF-8 bytes.</summary>
		public static int CompareStrings(string a, string b)
		{
			var x = Encoding.UTF8.GetBytes(a);
			var y = Encoding.UTF8.GetBytes(b);
			int n = Math.Min(x.Length, y.Length);
			for (int i = 0; i < n; i++)
			{
				if (x[i] != y[i]) return x[i].CompareTo(y[i]);
			}
			return x.Length.CompareTo(y.Length);
		}

		/// <summary>Equality of two values: numbers by value, sets without regard to order.</summary>
		public static bool Same(AttributeValue a, AttributeValue b)
		{
			return Canonical(a) == Canonical(b);
		}

		public static string Canonical(AttributeValue v)
		{
			if (v == null) return "";
			switch (v.TypeName)
			{
				case "S": return "S:" + v.S;
				case "N": return "N:" + Format(Number(v.N));
				case "BOOL": return "BOOL:" + (v.BOOL ? "1" : "0");
				case "NULL": return "NULL";
				case "SS": return "SS:" + string.Join("\u0001", v.SS.OrderBy(s => s, StringComparer.Ordinal));
				case "NS": return "NS:" + string.Join("\u0001", v.NS.Select(n => Format(Number(n))).OrderBy(s => s, StringComparer.Ordinal));
				case "L": return "L:[" + string.Join("\u0001", v.L.Select(Canonical)) + "]";
				case "M": return "M:{" + string.Join("\u0001", v.M.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + Canonical(p.Value))) + "}";
				// Binary and binary-set values land here, and all of them map to the empty string.
				// As a result, Same treats any two of them as equal, whereas DynamoDB compares
				// their bytes.
				default: return "";
			}
		}
	}
}
