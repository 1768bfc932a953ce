// Stand-in for the AWS SDK for Unity (Amazon.DynamoDBv2.Model): a small working replacement, only the members the game calls.
using System;
using System.Collections.Generic;

namespace Amazon.DynamoDBv2
{
    public class ReturnConsumedCapacity
    {
        public static readonly ReturnConsumedCapacity TOTAL = "TOTAL";
        internal readonly string Value;
        ReturnConsumedCapacity(string value) { Value = value; }
        public static implicit operator ReturnConsumedCapacity(string value) => new ReturnConsumedCapacity(value);
    }

    public class ComparisonOperator
    {
        public static readonly ComparisonOperator EQ = new ComparisonOperator("EQ");
        internal readonly string Value;
        ComparisonOperator(string value) { Value = value; }
    }

    public class AmazonDynamoDBException : Exception
    {
        public AmazonDynamoDBException(string message) : base(message) { }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    /// <summary>
    /// Only the S and N forms exist here. The SDK's AttributeValue also has binary, boolean, list,
    /// map, set and NULL forms, so any code needing those has no counterpart in this stub.
    /// </summary>
    public class AttributeValue
    {
        public string S { get; set; }
        public string N { get; set; }
        internal AttributeValue Copy() => new AttributeValue { S = S, N = N };
    }

    public class ConditionalCheckFailedException : AmazonDynamoDBException
    {
        public ConditionalCheckFailedException(string message) : base(message) { }
    }

    public class ResourceNotFoundException : AmazonDynamoDBException
    {
        public ResourceNotFoundException(string message) : base(message) { }
    }

    public class Condition
    {
        public ComparisonOperator ComparisonOperator { get; set; }
        public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
    }

    public class QueryRequest
    {
        public string TableName { get; set; }
        public string IndexName { get; set; }
        public string KeyConditionExpression { get; set; }
        public Dictionary<string, Condition> KeyConditions { get; set; } = new Dictionary<string, Condition>();
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
        public bool ScanIndexForward { get; set; } = true;
        public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
        public ReturnConsumedCapacity ReturnConsumedCapacity { get; set; }
    }

    public class QueryResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; internal set; }
        public Dictionary<string, AttributeValue> LastEvaluatedKey { get; internal set; } = new Dictionary<string, AttributeValue>();
    }

    public class ScanRequest
    {
        public string TableName { get; set; }
        public string FilterExpression { get; set; }
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
        public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
    }

    public class ScanResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; internal set; }
        public Dictionary<string, AttributeValue> LastEvaluatedKey { get; internal set; } = new Dictionary<string, AttributeValue>();
    }

    public class UpdateItemRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Key { get; set; } = new Dictionary<string, AttributeValue>();
        public string UpdateExpression { get; set; }
        public string ConditionExpression { get; set; }
        public Dictionary<string, string> ExpressionAttributeNames { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class UpdateItemResponse { }

    public class PutRequest
    {
        public Dictionary<string, AttributeValue> Item { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class WriteRequest
    {
        public PutRequest PutRequest { get; set; }
    }

    public class BatchWriteItemRequest
    {
        public Dictionary<string, List<WriteRequest>> RequestItems { get; set; } = new Dictionary<string, List<WriteRequest>>();
    }

    public class BatchWriteItemResponse { }
}
