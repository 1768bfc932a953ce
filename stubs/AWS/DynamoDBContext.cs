// Stand-in for the AWS SDK for Unity (Amazon.DynamoDBv2.DataModel, Amazon.DynamoDBv2.DocumentModel): a small working replacement, only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.Runtime.Internal;

namespace Amazon.DynamoDBv2
{
    public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult result);
    public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

    public class AmazonDynamoDBResult
    {
        public Exception Exception { get; internal set; }
    }

    public class AmazonDynamoDBResult<T>
    {
        public T Result { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

namespace Amazon.DynamoDBv2.DocumentModel
{
    public class Table { }
}

namespace Amazon.DynamoDBv2.DataModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class DynamoDBTableAttribute : Attribute
    {
        internal readonly string Name;
        public DynamoDBTableAttribute(string tableName) { Name = tableName; }
    }

    /// <summary>
    /// Unlike the SDK's attribute, this one takes no attribute name or converter, so every member
    /// is stored under its own member name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DynamoDBPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DynamoDBRangeKeyAttribute : DynamoDBPropertyAttribute { }

    /// <summary>
    /// Holds no settings in this stub. The SDK's class carries options such as OverrideTableName
    /// and ConsistentRead, so no table override or consistent-read choice reaches a save or load
    /// here.
    /// </summary>
    public class DynamoDBOperationConfig { }

    // Object persistence: a class's public fields and properties are the item's attributes (by member name), its
    // [DynamoDBTable] names the table, [DynamoDBHashKey]/[DynamoDBRangeKey] its keys. Save updates the item in place:
    // attributes the class does not map stay, members that are null are removed.
    public class DynamoDBContext
    {
        readonly TableStore store;

        public DynamoDBContext(IAmazonDynamoDB client)
        {
            // Only this stub's AmazonDynamoDBClient is accepted. Any other IAmazonDynamoDB
            // implementation is reported as an ArgumentNullException, whereas the SDK's context
            // works with any client implementing the interface.
            store = (client as AmazonDynamoDBClient)?.Store ?? throw new ArgumentNullException(nameof(client));
        }

        public void SaveAsync<T>(T value, AmazonDynamoDBCallback callback, AsyncOptions asyncOptions = null) =>
            SaveAsync(value, null, callback, asyncOptions);

        /// <summary>
        /// operationConfig and asyncOptions are ignored, so a save always goes to the table named
        /// by [DynamoDBTable] or the class name.
        /// </summary>
        public void SaveAsync<T>(T value, DynamoDBOperationConfig operationConfig, AmazonDynamoDBCallback callback, AsyncOptions asyncOptions = null)
        {
            Dictionary<string, AttributeValue> item = null;
            List<string> nulls = null;
            Exception error = null;
            try
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                item = Mapper.ToItem(value, out nulls);
            }
            catch (Exception e) { error = e; }
            MainThreadDispatcher.Post(() =>
            {
                var result = new AmazonDynamoDBResult { Exception = error };
                if (error == null)
                {
                    try
                    {
                        var t = store.Table(Mapper.TableName(typeof(T)), typeof(T));
                        store.CheckKey(t, item, false);
                        var old = t.Find(item);
                        if (old != null)
                        {
                            foreach (string n in nulls) old.Remove(n);
                            foreach (var kv in item) old[kv.Key] = kv.Value;
                        }
                        else store.Put(t, item);
                        store.Save(t);
                    }
                    catch (Exception e) { result.Exception = e; }
                }
                callback?.Invoke(result);
            });
        }

        public void LoadAsync<T>(object hashKey, AmazonDynamoDBCallback<T> callback, AsyncOptions asyncOptions = null) =>
            Load(callback, hashKey);

        public void LoadAsync<T>(object hashKey, object rangeKey, AmazonDynamoDBCallback<T> callback, AsyncOptions asyncOptions = null) =>
            Load(callback, hashKey, rangeKey);

        void Load<T>(AmazonDynamoDBCallback<T> callback, params object[] keys)
        {
            Dictionary<string, AttributeValue> key = null;
            Exception error = null;
            try { key = Mapper.Key(typeof(T), keys); } catch (Exception e) { error = e; }
            MainThreadDispatcher.Post(() =>
            {
                var result = new AmazonDynamoDBResult<T> { Exception = error };
                if (error == null)
                {
                    try
                    {
                        var t = store.Table(Mapper.TableName(typeof(T)), typeof(T));
                        store.CheckKey(t, key, true);
                        var item = t.Find(key);
                        if (item != null) result.Result = (T)Mapper.FromItem(typeof(T), item);
                    }
                    catch (Exception e) { result.Exception = e; }
                }
                callback?.Invoke(result);
            });
        }
    }

    internal static class Mapper
    {
        static readonly Dictionary<Type, MemberInfo[]> members = new Dictionary<Type, MemberInfo[]>();

        internal static string TableName(Type type) => type.GetCustomAttribute<DynamoDBTableAttribute>()?.Name ?? type.Name;

        internal static string KeyName<TAttribute>(Type type) where TAttribute : Attribute =>
            Members(type).FirstOrDefault(m => m.GetCustomAttribute<TAttribute>() != null)?.Name;

        static MemberInfo[] Members(Type type)
        {
            if (!members.TryGetValue(type, out var list))
                members[type] = list = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly).Cast<MemberInfo>()
                    .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)).ToArray();
            return list;
        }

        static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

        static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);

        internal static Dictionary<string, AttributeValue> ToItem(object value, out List<string> nulls)
        {
            var item = new Dictionary<string, AttributeValue>();
            nulls = new List<string>();
            foreach (var m in Members(value.GetType()))
            {
                var av = ToAttr(Get(m, value));
                if (av != null) item[m.Name] = av; else nulls.Add(m.Name);
            }
            return item;
        }

        internal static object FromItem(Type type, Dictionary<string, AttributeValue> item)
        {
            object o = Activator.CreateInstance(type);
            foreach (var m in Members(type))
                if (item.TryGetValue(m.Name, out var av))
                {
                    object v = FromAttr(av, TypeOf(m));
                    if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v);
                }
            return o;
        }

        // The key of a Load: the hash (and range) key values, converted to the key members' types.
        internal static Dictionary<string, AttributeValue> Key(Type type, object[] keys)
        {
            var key = new Dictionary<string, AttributeValue>();
            var names = new[] { Members(type).FirstOrDefault(m => m.GetCustomAttribute<DynamoDBHashKeyAttribute>() != null),
                                Members(type).FirstOrDefault(m => m.GetCustomAttribute<DynamoDBRangeKeyAttribute>() != null) };
            for (int i = 0; i < keys.Length; i++)
            {
                if (names[i] == null) throw new InvalidOperationException("Type " + type.FullName + " does not declare a " + (i == 0 ? "hash" : "range") + " key");
                if (keys[i] == null) throw new InvalidOperationException("Unable to convert a null key value for " + names[i].Name);
                Type t = TypeOf(names[i]);
                object v = t.IsEnum ? (keys[i] is string s ? Enum.Parse(t, s) : Enum.ToObject(t, keys[i]))
                    : t == typeof(string) ? keys[i].ToString() : Convert.ChangeType(keys[i], t, CultureInfo.InvariantCulture);
                key[names[i].Name] = ToAttr(v);
            }
            return key;
        }

        static AttributeValue ToAttr(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return new AttributeValue { S = s };
                case Enum e: return new AttributeValue { S = e.ToString() };
                case bool b: return new AttributeValue { N = b ? "1" : "0" };
                case DateTime d: return new AttributeValue { S = d.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) };
                default: return new AttributeValue { N = Convert.ToString(v, CultureInfo.InvariantCulture) };
            }
        }

        static object FromAttr(AttributeValue a, Type t)
        {
            string text = a.S ?? a.N;
            if (t == typeof(string)) return text;
            if (text == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return a.N != null ? Enum.ToObject(t, long.Parse(a.N, CultureInfo.InvariantCulture)) : Enum.Parse(t, text);
            if (t == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
        }
    }
}
