// Stand-in for the AWS SDK for Unity's DynamoDB client (Amazon.DynamoDBv2, .Model, .DataModel): the tables live in
// one local JSON file, GAME_DYNAMODB_FILE or else dynamodb.json under persistentDataPath (devices that share the
// file share the cloud), as {"table": [{"attribute": "text" or number, ...}]}. The context saves and deletes the
// [DynamoDBTable] classes by their hash and range keys (every public read/write property is stored, as the SDK
// does); QueryAsync applies its key conditions. Answers come back on the main thread, on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Amazon.Runtime;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2
{
    public enum ComparisonOperator { EQ, GE }

    public enum ReturnConsumedCapacity { NONE, TOTAL }

    public class AmazonDynamoDBConfig : ClientConfig { }

    public class AmazonDynamoDBClient
    {
        /// <summary>
        /// Credentials and configuration are ignored: every client works on the same local file,
        /// whatever region or service URL is set.
        /// </summary>
        public AmazonDynamoDBClient(AWSCredentials credentials, AmazonDynamoDBConfig config) { }

        public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback)
        {
            QueryResponse response = null;
            // An unknown table is made empty in memory and never written, since the operation
            // returns false, so the query answers with no items; DynamoDB fails with a not-found
            // error for a table that does not exist.
            Exception error = DynamoDBStore.Run(tables =>
            {
                response = new QueryResponse();
                // Any set of key conditions is accepted, even none or none on the hash key, which
                // DynamoDB rejects; every matching item comes back in one response with no paging,
                // and ReturnConsumedCapacity is ignored.
                foreach (JsonObject item in DynamoDBStore.Table(tables, request.TableName))
                    if (request.KeyConditions.All(c => DynamoDBStore.Matches(item[c.Key], c.Value)))
                        response.Items.Add(item.Where(a => a.Value != null).ToDictionary(a => a.Key, a => DynamoDBStore.ToAttribute(a.Value)));
                return false;
            });
            var result = new AmazonServiceResult<QueryRequest, QueryResponse>(request, error == null ? response : null, error);
            if (callback != null) ServiceCallbacks.Post(() => callback(result));
        }
    }

    internal static class DynamoDBStore
    {
        static string FilePath
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("GAME_DYNAMODB_FILE");
                return string.IsNullOrEmpty(file) ? Path.Combine(UnityEngine.Application.persistentDataPath, "dynamodb.json") : file;
            }
        }

        // Runs one operation on the tables, writing them back when it returns true; gives its failure, if any.
        internal static Exception Run(Func<JsonObject, bool> operation)
        {
            try
            {
                string file = FilePath;
                var tables = File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
                if (operation(tables)) File.WriteAllText(file, tables.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        internal static JsonArray Table(JsonObject tables, string name)
        {
            if (tables[name] == null) tables[name] = new JsonArray();
            return (JsonArray)tables[name];
        }

        internal static AttributeValue ToAttribute(JsonNode value)
        {
            var attribute = new AttributeValue();
            if (value is JsonArray list)
                foreach (var v in list)
                    (v.GetValueKind() == JsonValueKind.Number ? attribute.NS : attribute.SS).Add(Text(v));
            else if (value.GetValueKind() == JsonValueKind.Number) attribute.N = Text(value);
            else attribute.S = Text(value);
            return attribute;
        }

        internal static bool Matches(JsonNode value, Condition condition)
        {
            var wanted = condition.AttributeValueList[0];
            if (value == null || (wanted.N != null) != (value.GetValueKind() == JsonValueKind.Number)) return false;
            int order = Compare(value, wanted.N != null ? JsonValue.Create(decimal.Parse(wanted.N, CultureInfo.InvariantCulture)) : JsonValue.Create(wanted.S));
            return condition.ComparisonOperator == ComparisonOperator.EQ ? order == 0 : order >= 0;
        }

        internal static int Compare(JsonNode a, JsonNode b)
        {
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (a.GetValueKind() == JsonValueKind.Number && b.GetValueKind() == JsonValueKind.Number)
                return a.GetValue<decimal>().CompareTo(b.GetValue<decimal>());
            return string.CompareOrdinal(Text(a), Text(b));
        }

        static string Text(JsonNode value)
        {
            return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    public class AttributeValue
    {
        public string S { get; set; }
        public string N { get; set; }
        public List<string> SS { get; set; } = new List<string>();
        public List<string> NS { get; set; } = new List<string>();
    }

    public class Condition
    {
        public ComparisonOperator ComparisonOperator { get; set; }
        public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
    }

    public class QueryRequest
    {
        public string TableName { get; set; }
        public ReturnConsumedCapacity ReturnConsumedCapacity { get; set; }
        public Dictionary<string, Condition> KeyConditions { get; set; } = new Dictionary<string, Condition>();
    }

    public class QueryResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
    }
}

namespace Amazon.DynamoDBv2.DataModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DynamoDBTableAttribute : Attribute
    {
        public DynamoDBTableAttribute(string tableName) { TableName = tableName; }

        public string TableName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DynamoDBPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DynamoDBRangeKeyAttribute : DynamoDBPropertyAttribute { }

    public class DynamoDBContext
    {
        public DynamoDBContext(AmazonDynamoDBClient client) { }

        public void SaveAsync<T>(T value, AmazonDynamoDBCallback callback)
        {
            var item = new JsonObject();
            foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite))
            {
                object v = p.GetValue(value);
                // Only strings and values Convert.ToDecimal accepts are stored: a property such as
                // a DateTime makes it throw here, before anything is saved, whereas the SDK's
                // context converts such types.
                if (v != null) item[p.Name] = v is string s ? JsonValue.Create(s) : JsonValue.Create(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
            }
            string hash = Key<T, DynamoDBHashKeyAttribute>(), range = Key<T, DynamoDBRangeKeyAttribute>();
            Answer(callback, DynamoDBStore.Run(tables =>
            {
                if (item[hash] == null) throw new ArgumentException("The item has no hash key " + hash);
                // Saving creates the table when it is missing, where the SDK's context fails for a
                // table that does not exist.
                var table = DynamoDBStore.Table(tables, Table<T>());
                var rows = table.Where(r => !Same(r, hash, item[hash], range, item[range ?? ""])).Select(r => r.DeepClone()).ToList();
                rows.Add(item);
                table.Clear();
                foreach (var r in rows.OrderBy(r => r[hash], Comparer<JsonNode>.Create(DynamoDBStore.Compare)).ThenBy(r => range == null ? null : r[range], Comparer<JsonNode>.Create(DynamoDBStore.Compare)))
                    table.Add(r);
                return true;
            }));
        }

        public void DeleteAsync<T>(object hashKey, AmazonDynamoDBCallback callback) { DeleteAsync<T>(hashKey, null, callback); }

        public void DeleteAsync<T>(object hashKey, object rangeKey, AmazonDynamoDBCallback callback)
        {
            string hash = Key<T, DynamoDBHashKeyAttribute>(), range = Key<T, DynamoDBRangeKeyAttribute>();
            Answer(callback, DynamoDBStore.Run(tables =>
            {
                var table = DynamoDBStore.Table(tables, Table<T>());
                foreach (var row in table.Where(r => Same(r, hash, Node(hashKey), range, Node(rangeKey))).ToList()) table.Remove(row);
                return true;
            }));
        }

        static bool Same(JsonNode row, string hash, JsonNode hashValue, string range, JsonNode rangeValue)
        {
            return DynamoDBStore.Compare(row[hash], hashValue) == 0 && (range == null || DynamoDBStore.Compare(row[range], rangeValue) == 0);
        }

        static JsonNode Node(object key)
        {
            return key == null ? null : key is string s ? JsonValue.Create(s) : JsonValue.Create(Convert.ToDecimal(key, CultureInfo.InvariantCulture));
        }

        static string Table<T>()
        {
            var table = typeof(T).GetCustomAttribute<DynamoDBTableAttribute>();
            return table == null ? typeof(T).Name : table.TableName;
        }

        static string Key<T, TKey>() where TKey : Attribute
        {
            var key = typeof(T).GetProperties().FirstOrDefault(p => p.GetCustomAttribute<TKey>() != null);
            return key == null ? null : key.Name;
        }

        static void Answer(AmazonDynamoDBCallback callback, Exception error)
        {
            var result = new AmazonDynamoDBResult(error);
            if (callback != null) ServiceCallbacks.Post(() => callback(result));
        }
    }
}
