// Local replacement for the DynamoDB service's storage (part of the AWS DynamoDB stand-in): the
// in-memory tables that DynamoDBContext and AmazonDynamoDBClient both read and write. The store is
// process-wide and static; nothing is written to disk, so a new process starts with empty tables.
//
// Stand-in-only members (no AWS counterpart), for hosts and tests:
//   LocalTables.Reset()              empties every table, forgets keys learned from requests and
//                                    sets PageSize back to 0.
//   LocalTables.PageSize             most items one Scan/Query page reads (0, the default: no limit);
//                                    a larger table then answers with a LastEvaluatedKey, as DynamoDB
//                                    does past its page size.
//   LocalTables.Put(table, item)     stores a whole item (replacing the one with the same key).
//   LocalTables.Items(table)         copies of a table's items, in the order they were first stored.
//
// A table's key (hash and optional range attribute, and whether each is a string or a number) comes
// from the class that carries [DynamoDBTable("name")] with [DynamoDBHashKey]/[DynamoDBRangeKey];
// for a table no class names, from the Key of the first request that touches it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2
{
	public static class LocalTables
	{
		static readonly object gate = new object();
		static readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
		static Dictionary<string, KeySchema> classSchemas;
		static int scannedAssemblies;

		/// <summary>Stand-in only: the most items one Scan or Query page reads; 0 means no limit.</summary>
		public static int PageSize { get; set; }

		/// <summary>Stand-in only: empties every table and sets PageSize back to 0.</summary>
		public static void Reset()
		{
			lock (gate)
			{
				tables.Clear();
				PageSize = 0;
			}
		}

		/// <summary>Stand-in only: stores a whole item, replacing a stored item with the same key.</summary>
		public static void Put(string tableName, Dictionary<string, AttributeValue> item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			lock (gate)
			{
				var table = Find(tableName, item, true);
				if (table == null)
					throw new InvalidOperationException("No class names the table " + tableName + " and no request has touched it, so its key is unknown");
				table.Replace(item);
			}
		}

		/// <summary>Stand-in only: copies of a table's items, in the order they were first stored.</summary>
		public static List<Dictionary<string, AttributeValue>> Items(string tableName)
		{
			lock (gate)
			{
				Table table;
				if (!tables.TryGetValue(tableName ?? "", out table))
					return new List<Dictionary<string, AttributeValue>>();
				return table.All().Select(Copy).ToList();
			}
		}

		internal static object Gate
		{
			get { return gate; }
		}

		internal static Dictionary<string, AttributeValue> Copy(Dictionary<string, AttributeValue> item)
		{
			return item == null ? null : item.ToDictionary(p => p.Key, p => p.Value.Clone());
		}

		/// <summary>
		/// The table of that name, made on first use. <paramref name="keyHint"/> (a request's Key)
		/// gives the key of a table no class describes; a whole item (<paramref name="keyIsWholeItem"/>)
		/// cannot, and such a table is then not made (null).
		/// </summary>
		internal static Table Find(string tableName, Dictionary<string, AttributeValue> keyHint, bool keyIsWholeItem = false)
		{
			if (string.IsNullOrEmpty(tableName))
				throw new AmazonDynamoDBException("1 validation error detected: Value null at 'tableName' failed to satisfy constraint: Member must not be null");
			Table table;
			if (tables.TryGetValue(tableName, out table))
				return table;
			var schema = SchemaOfClass(tableName);
			if (schema == null)
			{
				if (keyHint == null || keyHint.Count == 0 || keyIsWholeItem)
					return null;
				if (keyHint.Count > 2)
					throw new AmazonDynamoDBException("The provided key element does not match the schema");
				var names = keyHint.Keys.ToList();
				schema = new KeySchema
				{
					HashKey = names[0],
					HashType = keyHint[names[0]].TypeName,
					RangeKey = names.Count > 1 ? names[1] : null,
					RangeType = names.Count > 1 ? keyHint[names[1]].TypeName : null
				};
			}
			table = new Table(tableName, schema);
			tables[tableName] = table;
			return table;
		}

		/// <summary>Makes sure a class's table exists with the class's key.</summary>
		internal static Table ForClass(Type type)
		{
			var schema = KeySchema.Of(type);
			Table table;
			if (!tables.TryGetValue(schema.TableName, out table))
			{
				table = new Table(schema.TableName, schema);
				tables[schema.TableName] = table;
			}
			return table;
		}

		static KeySchema SchemaOfClass(string tableName)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (classSchemas == null || assemblies.Length != scannedAssemblies)
			{
				scannedAssemblies = assemblies.Length;
				classSchemas = new Dictionary<string, KeySchema>();
				foreach (var asm in assemblies)
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					catch (Exception) { continue; }
					foreach (var t in types)
					{
						var attr = t.GetCustomAttribute<DynamoDBTableAttribute>(false);
						if (attr == null || string.IsNullOrEmpty(attr.TableName) || classSchemas.ContainsKey(attr.TableName))
							continue;
						try { classSchemas[attr.TableName] = KeySchema.Of(t); }
						catch (InvalidOperationException) { }
					}
				}
			}
			KeySchema s;
			return classSchemas.TryGetValue(tableName, out s) ? s : null;
		}

		/// <summary>Refuses numbers DynamoDB would not take ("abc", "NaN").</summary>
		internal static void CheckNumbers(AttributeValue v)
		{
			if (v == null) return;
			if (v.N != null && !Values.IsNumber(v.N))
				throw new AmazonDynamoDBException("The parameter cannot be converted to a numeric value: " + v.N);
			if (v.NS != null)
			{
				foreach (var n in v.NS)
				{
					if (!Values.IsNumber(n))
						throw new AmazonDynamoDBException("The parameter cannot be converted to a numeric value: " + n);
				}
			}
			if (v.L != null) foreach (var x in v.L) CheckNumbers(x);
			if (v.M != null) foreach (var x in v.M.Values) CheckNumbers(x);
		}
	}

	/// <summary>A table's name and primary key.</summary>
	internal sealed class KeySchema
	{
		public string TableName;
		public string HashKey;
		public string HashType;
		public string RangeKey;
		public string RangeType;

		public static KeySchema Of(Type type)
		{
			var table = type.GetCustomAttribute<DynamoDBTableAttribute>(true);
			if (table == null || string.IsNullOrEmpty(table.TableName))
				throw new InvalidOperationException("Type " + type.FullName + " is unsupported, it has no DynamoDBTable attribute");
			var schema = new KeySchema { TableName = table.TableName };
			foreach (var m in ItemMapper.Members(type))
			{
				if (m.IsHashKey)
				{
					schema.HashKey = m.AttributeName;
					schema.HashType = m.KeyType;
				}
				else if (m.IsRangeKey)
				{
					schema.RangeKey = m.AttributeName;
					schema.RangeType = m.KeyType;
				}
			}
			if (schema.HashKey == null)
				throw new InvalidOperationException("No hash key attribute found for type " + type.FullName);
			return schema;
		}
	}

	/// <summary>One in-memory table: items by key, in the order they were first stored.</summary>
	internal sealed class Table
	{
		readonly List<string> order = new List<string>();
		readonly Dictionary<string, Dictionary<string, AttributeValue>> items = new Dictionary<string, Dictionary<string, AttributeValue>>();

		public readonly string Name;
		public readonly KeySchema Schema;

		public Table(string name, KeySchema schema)
		{
			Name = name;
			Schema = schema;
		}

		public bool IsKeyAttribute(string name)
		{
			return name == Schema.HashKey || (Schema.RangeKey != null && name == Schema.RangeKey);
		}

		/// <summary>The item's key as one string; checks the key attributes are there with the right types.</summary>
		public string KeyOf(IDictionary<string, AttributeValue> item)
		{
			string k = Part(item, Schema.HashKey, Schema.HashType);
			if (Schema.RangeKey != null)
				k += "\u0002" + Part(item, Schema.RangeKey, Schema.RangeType);
			return k;
		}

		static string Part(IDictionary<string, AttributeValue> item, string name, string type)
		{
			AttributeValue v;
			if (item == null || !item.TryGetValue(name, out v) || v == null)
				throw new AmazonDynamoDBException("One or more parameter values were invalid: Missing the key " + name + " in the item");
			if (v.TypeName != type)
				throw new AmazonDynamoDBException("One or more parameter values were invalid: Type mismatch for key " + name + " expected: " + type + " actual: " + (v.TypeName ?? "empty"));
			if (type == "S" && v.S.Length == 0)
				throw new AmazonDynamoDBException("One or more parameter values are not valid. The AttributeValue for a key attribute cannot contain an empty string value. Key: " + name);
			return Values.Canonical(v);
		}

		/// <summary>The key of a request: exactly the key attributes, nothing else.</summary>
		public string RequestKey(Dictionary<string, AttributeValue> key)
		{
			int expected = Schema.RangeKey == null ? 1 : 2;
			if (key == null || key.Count != expected || !key.ContainsKey(Schema.HashKey) || (Schema.RangeKey != null && !key.ContainsKey(Schema.RangeKey)))
				throw new AmazonDynamoDBException("The provided key element does not match the schema");
			foreach (var v in key.Values) LocalTables.CheckNumbers(v);
			return KeyOf(key);
		}

		public Dictionary<string, AttributeValue> KeyAttributes(IDictionary<string, AttributeValue> item)
		{
			var k = new Dictionary<string, AttributeValue>();
			k[Schema.HashKey] = item[Schema.HashKey].Clone();
			if (Schema.RangeKey != null)
				k[Schema.RangeKey] = item[Schema.RangeKey].Clone();
			return k;
		}

		public Dictionary<string, AttributeValue> Get(string key)
		{
			Dictionary<string, AttributeValue> item;
			return items.TryGetValue(key, out item) ? item : null;
		}

		public void Store(string key, Dictionary<string, AttributeValue> item)
		{
			if (!items.ContainsKey(key))
				order.Add(key);
			items[key] = item;
		}

		public void Replace(Dictionary<string, AttributeValue> item)
		{
			foreach (var v in item.Values)
			{
				if (v == null || v.TypeName == null)
					throw new AmazonDynamoDBException("One or more parameter values were invalid: An AttributeValue may not contain an empty set or be empty");
				LocalTables.CheckNumbers(v);
			}
			Store(KeyOf(item), LocalTables.Copy(item));
		}

		public IEnumerable<Dictionary<string, AttributeValue>> All()
		{
			foreach (var k in order)
				yield return items[k];
		}
	}
}
