// Local replacement for the AWS SDK's DynamoDB client (Amazon.DynamoDBv2.AmazonDynamoDBClient):
// UpdateItem, Scan and Query carried out on the in-memory tables of LocalTables, the same tables
// DynamoDBContext uses. Expressions are parsed and evaluated by Expressions.cs. A request takes
// effect at once, in call order; its callback runs at the start of the next frame
// (UnityEngine.Player.NextFrame) with either the Response or the Exception the service would give.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
	public interface IAmazonDynamoDB
	{
		void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options = null);
		void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null);
		void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null);
	}

	public class AmazonDynamoDBClient : IAmazonDynamoDB
	{
		/// <summary>
		/// The credentials and region are ignored here. The SDK client uses them to sign requests
		/// and choose the endpoint, while every call here works on LocalTables.
		/// </summary>
		public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		public void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options = null)
		{
			Run(request, callback, () =>
			{
				UpdateItem(request);
				// When ReturnValues is set, the SDK fills Attributes in this response; this stub
				// returns only the status code.
				return new UpdateItemResponse { HttpStatusCode = System.Net.HttpStatusCode.OK };
			});
		}

		public void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null)
		{
			Run(request, callback, () => Scan(request));
		}

		public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null)
		{
			Run(request, callback, () => Query(request));
		}

		static void Run<TRequest, TResponse>(TRequest request, AmazonServiceCallback<TRequest, TResponse> callback, Func<TResponse> work)
			where TRequest : AmazonWebServiceRequest
			where TResponse : AmazonWebServiceResponse
		{
			TResponse response = null;
			Exception error = null;
			try
			{
				if (request == null)
					throw new ArgumentNullException("request");
				lock (LocalTables.Gate)
					response = work();
			}
			catch (Exception e)
			{
				error = e;
			}
			if (callback != null)
				Callbacks.Post(() => callback(new AmazonServiceResult<TRequest, TResponse>(request, response, error, null)));
		}

		static void UpdateItem(UpdateItemRequest request)
		{
			var scope = new ExpressionScope(request.ExpressionAttributeNames, request.ExpressionAttributeValues);
			bool hasUpdate = !string.IsNullOrEmpty(request.UpdateExpression);
			bool hasCondition = !string.IsNullOrEmpty(request.ConditionExpression);
			if (!hasUpdate && !hasCondition && scope.HasAny)
				throw new AmazonDynamoDBException("ExpressionAttributeNames and ExpressionAttributeValues can only be specified when using expressions: UpdateExpression and ConditionExpression are null");
			var update = hasUpdate ? UpdatePlan.Parse(request.UpdateExpression, scope) : null;
			var condition = hasCondition ? Condition.Parse(request.ConditionExpression, scope, "ConditionExpression") : null;
			scope.CheckAllUsed();

			var table = LocalTables.Find(request.TableName, request.Key);
			if (table == null)
				throw new AmazonDynamoDBException("The provided key element does not match the schema");
			string key = table.RequestKey(request.Key);
			if (update != null)
			{
				foreach (var path in update.Paths)
				{
					if (table.IsKeyAttribute(path))
						throw new AmazonDynamoDBException("One or more parameter values were invalid: Cannot update attribute " + path + ". This attribute is part of the key");
				}
			}
			var stored = table.Get(key);
			if (condition != null && !condition.Holds(stored ?? new Dictionary<string, AttributeValue>()))
				throw new ConditionalCheckFailedException("The conditional request failed");
			// UpdateItem makes the item when there is none: its key, then the update's attributes.
			var item = LocalTables.Copy(stored) ?? LocalTables.Copy(request.Key);
			if (update != null)
				update.Apply(item);
			table.Store(key, item);
		}

		static ScanResponse Scan(ScanRequest request)
		{
			var scope = new ExpressionScope(request.ExpressionAttributeNames, request.ExpressionAttributeValues);
			if (string.IsNullOrEmpty(request.FilterExpression) && scope.HasAny)
				throw new AmazonDynamoDBException("ExpressionAttributeNames and ExpressionAttributeValues can only be specified when using expressions: FilterExpression is null");
			var filter = string.IsNullOrEmpty(request.FilterExpression) ? null : Condition.Parse(request.FilterExpression, scope, "FilterExpression");
			scope.CheckAllUsed();
			var table = LocalTables.Find(request.TableName, null);
			// A missing table yields an empty page here, whereas DynamoDB fails the Scan with
			// ResourceNotFoundException.
			var all = table == null ? new List<Dictionary<string, AttributeValue>>() : table.All().ToList();
			List<Dictionary<string, AttributeValue>> items;
			Dictionary<string, AttributeValue> last;
			Page(table, all, request.ExclusiveStartKey, filter, null, out items, out last);
			return new ScanResponse { Items = items, Count = items.Count, LastEvaluatedKey = last, HttpStatusCode = System.Net.HttpStatusCode.OK };
		}

		static QueryResponse Query(QueryRequest request)
		{
			if (string.IsNullOrEmpty(request.KeyConditionExpression))
				throw new AmazonDynamoDBException("Either the KeyConditions or KeyConditionExpression parameter must be specified in the request.");
			var scope = new ExpressionScope(request.ExpressionAttributeNames, request.ExpressionAttributeValues);
			var keyCondition = Condition.Parse(request.KeyConditionExpression, scope, "KeyConditionExpression");
			var filter = string.IsNullOrEmpty(request.FilterExpression) ? null : Condition.Parse(request.FilterExpression, scope, "FilterExpression");
			scope.CheckAllUsed();

			var table = LocalTables.Find(request.TableName, null);
			var paths = new List<string>();
			keyCondition.CollectPaths(paths);
			string hashKey, rangeKey;
			if (string.IsNullOrEmpty(request.IndexName))
			{
				if (table == null)
					throw new AmazonDynamoDBException("Requested resource not found", "ResourceNotFoundException");
				hashKey = table.Schema.HashKey;
				rangeKey = table.Schema.RangeKey;
			}
			else
			{
				// A local table keeps no index definitions: an index named "<hash>-<range>-index" or
				// "<hash>-index" gives its keys by its name, any other takes the key condition's
				// attributes in the order written.
				var parts = request.IndexName.Split('-');
				if (parts.Length >= 2 && parts[parts.Length - 1] == "index")
				{
					hashKey = parts[0];
					rangeKey = parts.Length >= 3 ? parts[1] : null;
				}
				else
				{
					hashKey = paths.FirstOrDefault();
					rangeKey = paths.Skip(1).FirstOrDefault(p => p != hashKey);
				}
			}
			if (hashKey == null || !paths.Contains(hashKey))
				throw new AmazonDynamoDBException("Query condition missed key schema element: " + hashKey);
			var bad = paths.FirstOrDefault(p => p != hashKey && p != rangeKey);
			if (bad != null)
				throw new AmazonDynamoDBException("Query key condition not supported: " + bad + " is not a key attribute");

			// With an IndexName, a missing table likewise gives an empty result instead of
			// ResourceNotFoundException.
			var matching = table == null ? new List<Dictionary<string, AttributeValue>>() : table.All().Where(i => keyCondition.Holds(i)).ToList();
			if (rangeKey != null)
			{
				var sorted = matching.Select((item, index) => new { item, index }).ToList();
				sorted.Sort((a, b) =>
				{
					int c = CompareRange(a.item, b.item, rangeKey);
					return c != 0 ? c : a.index.CompareTo(b.index);
				});
				matching = sorted.Select(x => x.item).ToList();
			}
			if (!request.ScanIndexForward)
				matching.Reverse();
			List<Dictionary<string, AttributeValue>> items;
			Dictionary<string, AttributeValue> last;
			Page(table, matching, request.ExclusiveStartKey, filter, string.IsNullOrEmpty(request.IndexName) ? null : new[] { hashKey, rangeKey }, out items, out last);
			return new QueryResponse { Items = items, Count = items.Count, LastEvaluatedKey = last, HttpStatusCode = System.Net.HttpStatusCode.OK };
		}

		static int CompareRange(Dictionary<string, AttributeValue> a, Dictionary<string, AttributeValue> b, string name)
		{
			AttributeValue x, y;
			a.TryGetValue(name, out x);
			b.TryGetValue(name, out y);
			if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
			if (x.TypeName == "N" && y.TypeName == "N") return Values.Number(x.N).CompareTo(Values.Number(y.N));
			if (x.TypeName == "S" && y.TypeName == "S") return Values.CompareStrings(x.S, y.S);
			return string.CompareOrdinal(x.TypeName, y.TypeName);
		}

		/// <summary>
		/// One page of <paramref name="candidates"/>: from just after ExclusiveStartKey, at most
		/// LocalTables.PageSize items read, those passing the filter returned. LastEvaluatedKey is the
		/// key of the last item read when more remain, else empty.
		/// </summary>
		static void Page(Table table, List<Dictionary<string, AttributeValue>> candidates, Dictionary<string, AttributeValue> startKey,
			Condition filter, string[] indexKeys, out List<Dictionary<string, AttributeValue>> items, out Dictionary<string, AttributeValue> last)
		{
			items = new List<Dictionary<string, AttributeValue>>();
			last = new Dictionary<string, AttributeValue>();
			int start = 0;
			if (startKey != null && startKey.Count > 0 && table != null)
			{
				var tableKey = startKey.Where(p => table.IsKeyAttribute(p.Key)).ToDictionary(p => p.Key, p => p.Value);
				string k = table.RequestKey(tableKey);
				int at = candidates.FindIndex(i => table.KeyOf(i) == k);
				// A start key that matches no stored item (it was deleted meanwhile) ends the read.
				start = at < 0 ? candidates.Count : at + 1;
			}
			int end = candidates.Count;
			// A page ends after LocalTables.PageSize items. DynamoDB ends a page at 1 MB of data
			// read or at the request's Limit, which this stub does not read.
			if (LocalTables.PageSize > 0)
				end = Math.Min(end, start + LocalTables.PageSize);
			for (int i = start; i < end; i++)
			{
				if (filter == null || filter.Holds(candidates[i]))
					items.Add(LocalTables.Copy(candidates[i]));
			}
			if (end < candidates.Count && end > start)
			{
				var read = candidates[end - 1];
				last = table.KeyAttributes(read);
				if (indexKeys != null)
				{
					foreach (var name in indexKeys)
					{
						AttributeValue v;
						if (name != null && read.TryGetValue(name, out v))
							last[name] = v.Clone();
					}
				}
			}
		}
	}
}
