// Local replacement for the AWS SDK's DynamoDB model types (Amazon.DynamoDBv2.Model): attribute
// values, the requests and responses of the client calls the game makes, and the service errors.
// The requests are carried out on the in-memory tables of LocalTables (see LocalTables.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2.Model
{
	/// <summary>One attribute's value: a string (S), a number kept as text (N), a bool, null, sets, a list or a map.</summary>
	public class AttributeValue
	{
		bool boolValue;

		public string S { get; set; }
		public string N { get; set; }
		public bool NULL { get; set; }
		public List<string> SS { get; set; }
		public List<string> NS { get; set; }
		public List<AttributeValue> L { get; set; }
		public Dictionary<string, AttributeValue> M { get; set; }

		public bool BOOL
		{
			get { return boolValue; }
			set { boolValue = value; IsBOOLSet = true; }
		}

		public bool IsBOOLSet { get; set; }

		public AttributeValue()
		{
			SS = new List<string>();
			NS = new List<string>();
			L = new List<AttributeValue>();
			M = new Dictionary<string, AttributeValue>();
		}

		internal bool IsLSet { get; set; }
		internal bool IsMSet { get; set; }

		/// <summary>"S", "N", "BOOL", "NULL", "SS", "NS", "L", "M", or null when nothing is set.</summary>
		internal string TypeName
		{
			get
			{
				if (S != null) return "S";
				if (N != null) return "N";
				if (IsBOOLSet) return "BOOL";
				if (NULL) return "NULL";
				if (SS != null && SS.Count > 0) return "SS";
				if (NS != null && NS.Count > 0) return "NS";
				if (IsLSet || (L != null && L.Count > 0)) return "L";
				if (IsMSet || (M != null && M.Count > 0)) return "M";
				return null;
			}
		}

		internal AttributeValue Clone()
		{
			var c = new AttributeValue { S = S, N = N, NULL = NULL, IsLSet = IsLSet, IsMSet = IsMSet };
			if (IsBOOLSet) c.BOOL = BOOL;
			if (SS != null) c.SS = new List<string>(SS);
			if (NS != null) c.NS = new List<string>(NS);
			if (L != null) c.L = L.Select(v => v == null ? null : v.Clone()).ToList();
			if (M != null) c.M = M.ToDictionary(p => p.Key, p => p.Value == null ? null : p.Value.Clone());
			return c;
		}

		public override string ToString()
		{
			switch (TypeName)
			{
				case "S": return "S:" + S;
				case "N": return "N:" + N;
				case "BOOL": return "BOOL:" + BOOL;
				case "NULL": return "NULL";
				case "SS": return "SS:[" + string.Join(",", SS) + "]";
				case "NS": return "NS:[" + string.Join(",", NS) + "]";
				case "L": return "L:[" + string.Join(",", L.Select(v => v == null ? "" : v.ToString())) + "]";
				case "M": return "M:{" + string.Join(",", M.Select(p => p.Key + "=" + p.Value)) + "}";
				default: return "(empty)";
			}
		}
	}

	public class UpdateItemRequest : AmazonWebServiceRequest
	{
		public string TableName { get; set; }
		public Dictionary<string, AttributeValue> Key { get; set; }
		public string UpdateExpression { get; set; }
		public string ConditionExpression { get; set; }
		public Dictionary<string, string> ExpressionAttributeNames { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
	}

	public class UpdateItemResponse : AmazonWebServiceResponse
	{
	}

	public class ScanRequest : AmazonWebServiceRequest
	{
		public string TableName { get; set; }
		public string FilterExpression { get; set; }
		public Dictionary<string, string> ExpressionAttributeNames { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
	}

	public class ScanResponse : AmazonWebServiceResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; set; }
		public int Count { get; set; }
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; }
	}

	public class QueryRequest : AmazonWebServiceRequest
	{
		public string TableName { get; set; }
		public string IndexName { get; set; }
		public string KeyConditionExpression { get; set; }
		public string FilterExpression { get; set; }
		public Dictionary<string, string> ExpressionAttributeNames { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
		public bool ScanIndexForward { get; set; }
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
		/// <summary>Accepted ("NONE", "TOTAL", "INDEXES"); no capacity is counted locally.</summary>
		public string ReturnConsumedCapacity { get; set; }

		public QueryRequest()
		{
			ScanIndexForward = true;
		}
	}

	public class QueryResponse : AmazonWebServiceResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; set; }
		public int Count { get; set; }
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; }
	}

	/// <summary>Any DynamoDB error answer; ErrorCode tells which (e.g. "ValidationException", "ResourceNotFoundException").</summary>
	public class AmazonDynamoDBException : AmazonServiceException
	{
		public AmazonDynamoDBException(string message) : base(message, "ValidationException", HttpStatusCode.BadRequest)
		{
		}

		public AmazonDynamoDBException(string message, string errorCode) : base(message, errorCode, HttpStatusCode.BadRequest)
		{
		}
	}

	/// <summary>The answer when a ConditionExpression does not hold for the stored item.</summary>
	public class ConditionalCheckFailedException : AmazonDynamoDBException
	{
		public ConditionalCheckFailedException(string message) : base(message, "ConditionalCheckFailedException")
		{
		}
	}
}
