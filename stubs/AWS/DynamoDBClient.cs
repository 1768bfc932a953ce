// Stand-in for the AWS SDK for Unity (Amazon.DynamoDBv2): a small working replacement, only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Newtonsoft.Json;

namespace Amazon.DynamoDBv2
{
    public interface IAmazonDynamoDB
    {
        void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null);
        void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null);
        void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options = null);
        void BatchWriteItemAsync(Dictionary<string, List<WriteRequest>> requestItems, AmazonServiceCallback<BatchWriteItemRequest, BatchWriteItemResponse> callback, AsyncOptions options = null);
    }

    public class AmazonDynamoDBClient : IAmazonDynamoDB
    {
        internal readonly TableStore Store;

        /// <summary>
        /// Credentials and region are ignored. Tables are JSON files in a local folder, whereas the
        /// SDK sends every request to the DynamoDB service.
        /// </summary>
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region) { Store = new TableStore(Path.Combine(Storage.Root(), "dynamodb")); }

        public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<QueryRequest, QueryResponse>.Run(() =>
            {
                var t = Store.Table(request.TableName);
                Expr expr;
                string text;
                if (!string.IsNullOrEmpty(request.KeyConditionExpression))
                {
                    // The request's ExpressionAttributeNames are not passed on, so a #name in
                    // KeyConditionExpression throws here; DynamoDB would resolve it.
                    expr = new Expr(null, request.ExpressionAttributeValues);
                    text = request.KeyConditionExpression;
                }
                else
                {
                    // KeyConditions become the same expression form: attribute names #k0.., values :k0..
                    var names = new Dictionary<string, string>();
                    var values = new Dictionary<string, AttributeValue>();
                    var parts = new List<string>();
                    foreach (var kv in request.KeyConditions)
                    {
                        // Only EQ is accepted. DynamoDB also allows LT, LE, GT, GE, BEGINS_WITH
                        // and BETWEEN on the range key.
                        if (kv.Value.ComparisonOperator?.Value != "EQ" || kv.Value.AttributeValueList.Count != 1)
                            throw new AmazonDynamoDBException("One or more parameter values were invalid: Invalid number of argument(s) for the EQ ComparisonOperator");
                        names["#k" + parts.Count] = kv.Key;
                        values[":k" + parts.Count] = kv.Value.AttributeValueList[0];
                        parts.Add("#k" + parts.Count + " = :k" + parts.Count);
                    }
                    expr = new Expr(names, values);
                    text = string.Join(" AND ", parts);
                }
                var clauses = expr.Conditions(text);
                if (request.IndexName == null && !clauses.Any(c => c[1] == "=" && expr.Name(c[0]) == t.HashKey))
                    throw new AmazonDynamoDBException("Query condition missed key schema element: " + t.HashKey);
                var items = t.Items.Where(i => expr.Matches(clauses, i)).ToList();
                // Results from an index query stay in stored order, while DynamoDB returns them
                // sorted by the index's range key.
                if (request.IndexName == null && t.RangeKey != null) items.Sort((a, b) => Expr.Compare(a[t.RangeKey], b[t.RangeKey]));
                if (!request.ScanIndexForward) items.Reverse();
                return new QueryResponse { Items = Store.Page(t, items, request.ExclusiveStartKey) };
            }, callback);

        public void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<ScanRequest, ScanResponse>.Run(() =>
            {
                var t = Store.Table(request.TableName);
                // ExpressionAttributeNames are ignored here as well, so a #name in
                // FilterExpression throws.
                var expr = new Expr(null, request.ExpressionAttributeValues);
                var clauses = string.IsNullOrEmpty(request.FilterExpression) ? new List<string[]>() : expr.Conditions(request.FilterExpression);
                return new ScanResponse { Items = Store.Page(t, t.Items.Where(i => expr.Matches(clauses, i)).ToList(), request.ExclusiveStartKey) };
            }, callback);

        public void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<UpdateItemRequest, UpdateItemResponse>.Run(() =>
            {
                var t = Store.Table(request.TableName);
                Store.CheckKey(t, request.Key, true);
                var expr = new Expr(request.ExpressionAttributeNames, request.ExpressionAttributeValues);
                var old = t.Find(request.Key);
                var item = old != null ? new Dictionary<string, AttributeValue>(old) : request.Key.ToDictionary(kv => kv.Key, kv => kv.Value.Copy());
                if (!string.IsNullOrEmpty(request.ConditionExpression) && !expr.Matches(expr.Conditions(request.ConditionExpression), item))
                    throw new ConditionalCheckFailedException("The conditional request failed");
                if (!string.IsNullOrEmpty(request.UpdateExpression)) expr.Update(request.UpdateExpression, item, t);
                Store.Put(t, item);
                Store.Save(t);
                return new UpdateItemResponse();
            }, callback);

        public void BatchWriteItemAsync(Dictionary<string, List<WriteRequest>> requestItems, AmazonServiceCallback<BatchWriteItemRequest, BatchWriteItemResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<BatchWriteItemRequest, BatchWriteItemResponse>.Run(() =>
            {
                if (requestItems.Sum(kv => kv.Value.Count) > 25) throw new AmazonDynamoDBException("Too many items requested for the BatchWriteItem call");
                var tables = requestItems.Select(kv => (table: Store.Table(kv.Key), puts: kv.Value)).ToList();
                foreach (var (t, puts) in tables)
                    foreach (var w in puts) Store.CheckKey(t, w.PutRequest.Item, false);
                foreach (var (t, puts) in tables)
                {
                    foreach (var w in puts) Store.Put(t, w.PutRequest.Item.ToDictionary(kv => kv.Key, kv => kv.Value.Copy()));
                    Store.Save(t);
                }
                return new BatchWriteItemResponse();
            }, callback);
    }

    // One table: its key schema and items, kept in GAME_DATA_PATH/aws/dynamodb/<table>.json.
    internal sealed class TableData
    {
        public string HashKey, RangeKey;
        public List<Dictionary<string, AttributeValue>> Items = new List<Dictionary<string, AttributeValue>>();
        [JsonIgnore] internal string Name, File;

        /// <summary>
        /// Numbers are compared by their text, so "1" and "1.0" count as different keys. DynamoDB
        /// compares numbers by value.
        /// </summary>
        internal string KeyOf(Dictionary<string, AttributeValue> item) =>
            Str(item, HashKey) + "\u0001" + (RangeKey == null ? "" : Str(item, RangeKey));

        static string Str(Dictionary<string, AttributeValue> item, string name) =>
            item.TryGetValue(name, out var v) ? v.S ?? v.N : null;

        internal Dictionary<string, AttributeValue> Find(Dictionary<string, AttributeValue> key)
        {
            string k = KeyOf(key);
            return Items.FirstOrDefault(i => KeyOf(i) == k);
        }
    }

    internal sealed class TableStore
    {
        static readonly Dictionary<string, (DateTime stamp, TableData data)> cache = new Dictionary<string, (DateTime, TableData)>();
        static readonly Dictionary<string, Type> declared = new Dictionary<string, Type>();
        static readonly JsonSerializerSettings json = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented };
        readonly string folder;

        internal TableStore(string folder) { this.folder = folder; }

        // A table exists when a [DynamoDBTable] class declares it (its keys come from the class) or when its file exists.
        internal TableData Table(string name, Type type = null)
        {
            // Here a declared class makes its table exist on first use, whereas in DynamoDB a
            // table exists only after it has been created.
            if (string.IsNullOrEmpty(name)) throw new AmazonDynamoDBException("1 validation error detected: Value null at 'tableName' failed to satisfy constraint: Member must not be null");
            string file = Path.Combine(folder, name + ".json");
            DateTime stamp = System.IO.File.Exists(file) ? System.IO.File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            if (cache.TryGetValue(file, out var c) && c.stamp == stamp) return c.data;
            type = type ?? FindDeclared(name);
            TableData t;
            if (stamp != DateTime.MinValue) t = JsonConvert.DeserializeObject<TableData>(System.IO.File.ReadAllText(file), json);
            else if (type != null) t = new TableData();
            else throw new ResourceNotFoundException("Requested resource not found: Table: " + name + " not found");
            if (type != null) (t.HashKey, t.RangeKey) = (Mapper.KeyName<DynamoDBHashKeyAttribute>(type), Mapper.KeyName<DynamoDBRangeKeyAttribute>(type));
            t.Name = name;
            t.File = file;
            cache[file] = (stamp, t);
            return t;
        }

        static Type FindDeclared(string name)
        {
            if (declared.TryGetValue(name, out var found)) return found;
            string stubs = typeof(DynamoDBTableAttribute).Assembly.GetName().Name;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs)))
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types)
                    if (type != null && type.GetCustomAttribute<DynamoDBTableAttribute>(false) is DynamoDBTableAttribute a) declared[a.Name] = type;
            }
            return declared.TryGetValue(name, out found) ? found : null;
        }

        internal void Save(TableData t)
        {
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(t.File, JsonConvert.SerializeObject(t, json));
            cache[t.File] = (System.IO.File.GetLastWriteTimeUtc(t.File), t);
        }

        internal void CheckKey(TableData t, Dictionary<string, AttributeValue> item, bool exactKey)
        {
            foreach (string k in new[] { t.HashKey, t.RangeKey }.Where(k => k != null))
            {
                if (item == null || !item.TryGetValue(k, out var v))
                    throw new AmazonDynamoDBException(exactKey ? "The provided key element does not match the schema" : "One or more parameter values were invalid: Missing the key " + k + " in the item");
                if (string.IsNullOrEmpty(v.S ?? v.N))
                    throw new AmazonDynamoDBException("One or more parameter values are not valid. The AttributeValue for a key attribute cannot contain an empty string value. Key: " + k);
            }
            // The key's type, string or number, is never checked against the schema. DynamoDB
            // rejects a key whose type does not match.
            if (exactKey && item.Count != (t.RangeKey == null ? 1 : 2)) throw new AmazonDynamoDBException("The provided key element does not match the schema");
        }

        // Replaces the item with the same key, or adds it.
        internal void Put(TableData t, Dictionary<string, AttributeValue> item)
        {
            string k = t.KeyOf(item);
            int i = t.Items.FindIndex(x => t.KeyOf(x) == k);
            if (i >= 0) t.Items[i] = item; else t.Items.Add(item);
        }

        // One page holds every remaining item; a page starts after ExclusiveStartKey when it is given.
        internal List<Dictionary<string, AttributeValue>> Page(TableData t, List<Dictionary<string, AttributeValue>> items, Dictionary<string, AttributeValue> start)
        {
            // DynamoDB ends a page at 1 MB and sets LastEvaluatedKey on the response; here no
            // LastEvaluatedKey is ever set.
            if (start != null && start.Count > 0)
            {
                string k = t.KeyOf(start);
                items = items.SkipWhile(i => t.KeyOf(i) != k).Skip(1).ToList();
            }
            return items.Select(i => i.ToDictionary(kv => kv.Key, kv => kv.Value.Copy())).ToList();
        }
    }

    // The expression forms the game writes: conditions `a OP b [AND c OP d ...]` (OP one of = <> < <= > >=) for key
    // conditions, filters and condition expressions; updates `SET p = x [+|- y], ...`. Operands: attribute names, #names, :values.
    internal sealed class Expr
    {
        static readonly Regex token = new Regex(@"#\w+|:\w+|[A-Za-z_]\w*|<=|>=|<>|[=<>+\-,()]|\S");
        readonly Dictionary<string, string> names;
        readonly Dictionary<string, AttributeValue> values;

        internal Expr(Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
        {
            this.names = names ?? new Dictionary<string, string>();
            this.values = values ?? new Dictionary<string, AttributeValue>();
        }

        static List<string> Tokens(string text) => token.Matches(text).Select(m => m.Value).ToList();

        static AmazonDynamoDBException Invalid(string text) => new AmazonDynamoDBException("Invalid expression: Syntax error; expression: \"" + text + "\"");

        internal string Name(string tok)
        {
            if (!tok.StartsWith("#")) return tok;
            if (names.TryGetValue(tok, out var n)) return n;
            throw new AmazonDynamoDBException("Value provided in ExpressionAttributeNames unused in expressions or an expression attribute name used in the document path is not defined; attribute name: " + tok);
        }

        AttributeValue Operand(string tok, Dictionary<string, AttributeValue> item)
        {
            if (tok.StartsWith(":"))
                return values.TryGetValue(tok, out var v) ? v : throw new AmazonDynamoDBException("An expression attribute value used in expression is not defined; attribute value: " + tok);
            if (!char.IsLetter(tok[0]) && tok[0] != '_' && tok[0] != '#') throw new AmazonDynamoDBException("Invalid expression: unexpected token: " + tok);
            return item.TryGetValue(Name(tok), out var a) ? a : null;
        }

        internal List<string[]> Conditions(string text)
        {
            var t = Tokens(text);
            var clauses = new List<string[]>();
            for (int i = 0; ; i += 4)
            {
                // AND is the only connective. OR, NOT, parentheses, BETWEEN, IN and functions such
                // as attribute_exists all raise the syntax error here, though DynamoDB accepts
                // them.
                if (i + 3 > t.Count || !new[] { "=", "<>", "<", "<=", ">", ">=" }.Contains(t[i + 1])) throw Invalid(text);
                clauses.Add(new[] { t[i], t[i + 1], t[i + 2] });
                if (i + 3 == t.Count) return clauses;
                if (!t[i + 3].Equals("AND", StringComparison.OrdinalIgnoreCase)) throw Invalid(text);
            }
        }

        internal bool Matches(List<string[]> clauses, Dictionary<string, AttributeValue> item) =>
            clauses.All(c =>
            {
                AttributeValue a = Operand(c[0], item), b = Operand(c[2], item);
                if (a == null || b == null) return false;
                if ((a.N != null) != (b.N != null)) return c[1] == "<>";
                int r = Compare(a, b);
                switch (c[1])
                {
                    case "=": return r == 0;
                    case "<>": return r != 0;
                    case "<": return r < 0;
                    case "<=": return r <= 0;
                    case ">": return r > 0;
                    default: return r >= 0;
                }
            });

        internal static int Compare(AttributeValue a, AttributeValue b) =>
            a.N != null && b.N != null ? Num(a).CompareTo(Num(b))
                : string.CompareOrdinal(a.S ?? a.N, b.S ?? b.N);

        // SET: every right-hand side is read from the item as it was before the update, then all are written.
        internal void Update(string text, Dictionary<string, AttributeValue> item, TableData table)
        {
            var t = Tokens(text);
            // Only SET is supported. REMOVE, ADD, DELETE clauses and functions such as
            // if_not_exists raise the syntax error, unlike in DynamoDB.
            if (t.Count == 0 || !t[0].Equals("SET", StringComparison.OrdinalIgnoreCase)) throw Invalid(text);
            var sets = new List<(string name, AttributeValue value)>();
            for (int i = 1; ; )
            {
                if (i + 3 > t.Count || t[i + 1] != "=") throw Invalid(text);
                string name = Name(t[i]);
                if (name == table.HashKey || name == table.RangeKey)
                    throw new AmazonDynamoDBException("One or more parameter values were invalid: Cannot update attribute " + name + ". This attribute is part of the key");
                AttributeValue v = Present(t[i + 2], item);
                i += 3;
                if (i < t.Count && (t[i] == "+" || t[i] == "-"))
                {
                    if (i + 2 > t.Count) throw Invalid(text);
                    AttributeValue w = Present(t[i + 1], item);
                    if (v.N == null || w.N == null) throw new AmazonDynamoDBException("An operand in the update expression has an incorrect data type");
                    // The decimal type holds about 28 significant digits, fewer than the 38 a
                    // DynamoDB number allows, so longer numbers fail to parse or lose precision.
                    decimal x = Num(v), y = Num(w);
                    v = new AttributeValue { N = ((t[i] == "+" ? x + y : x - y) / 1.000000000000000000000000000000000m).ToString(CultureInfo.InvariantCulture) };
                    i += 2;
                }
                sets.Add((name, v.Copy()));
                if (i == t.Count) break;
                if (t[i] != ",") throw Invalid(text);
                i++;
            }
            foreach (var (name, value) in sets) item[name] = value;
        }

        static decimal Num(AttributeValue a) => decimal.Parse(a.N, NumberStyles.Float, CultureInfo.InvariantCulture);

        AttributeValue Present(string tok, Dictionary<string, AttributeValue> item) =>
            Operand(tok, item) ?? throw new AmazonDynamoDBException("The provided expression refers to an attribute that does not exist in the item");
    }
}
