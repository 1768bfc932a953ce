// Stand-in for the AWS SDK for Unity (Amazon.S3): a small working replacement, only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public interface IAmazonS3
    {
        void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);
        void GetObjectAsync(GetObjectRequest request, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);
        void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);
    }

    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message) : base(message) { }
    }

    // Buckets are folders GAME_DATA_PATH/aws/s3/<bucket>/, objects the files in them (key = relative path with '/').
    // A bucket name with '/' (as the game passes "bucket/folder") addresses keys under that folder, as S3 does.
    public class AmazonS3Client : IAmazonS3
    {
        readonly string root;

        /// <summary>
        /// The credentials and region are ignored: every object is read from local folders under
        /// the storage root rather than requested from S3.
        /// </summary>
        public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region) { root = Path.Combine(Storage.Root(), "s3"); }

        string Bucket(string bucketName)
        {
            string dir = Path.Combine(root, (bucketName ?? "").Split('/')[0]);
            if (string.IsNullOrEmpty(bucketName) || !Directory.Exists(dir)) throw new AmazonS3Exception("The specified bucket does not exist");
            return dir;
        }

        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null) =>
            GetObjectAsync(new GetObjectRequest { BucketName = bucketName, Key = key }, callback, options);

        public void GetObjectAsync(GetObjectRequest request, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<GetObjectRequest, GetObjectResponse>.Run(() =>
            {
                Bucket(request.BucketName);
                string file = Path.Combine(root, request.BucketName.Replace('/', Path.DirectorySeparatorChar), (request.Key ?? "").Replace('/', Path.DirectorySeparatorChar));
                if (string.IsNullOrEmpty(request.Key) || !File.Exists(file)) throw new AmazonS3Exception("The specified key does not exist.");
                return new GetObjectResponse { ResponseStream = new MemoryStream(File.ReadAllBytes(file)) };
            }, callback);

        /// <summary>
        /// All keys come back in one response with no paging, whereas S3 returns at most 1000 keys
        /// per ListObjects call. No prefix or marker can be given.
        /// </summary>
        public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null) =>
            AmazonServiceResult<ListObjectsRequest, ListObjectsResponse>.Run(() =>
            {
                string dir = Bucket(request.BucketName);
                return new ListObjectsResponse
                {
                    S3Objects = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                        .Select(f => Path.GetRelativePath(dir, f).Replace(Path.DirectorySeparatorChar, '/'))
                        .OrderBy(k => k, StringComparer.Ordinal).Select(k => new S3Object { Key = k }).ToList()
                };
            }, callback);
    }
}

namespace Amazon.S3.Model
{
    public class GetObjectRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class GetObjectResponse
    {
        public Stream ResponseStream { get; internal set; }
    }

    public class ListObjectsRequest
    {
        public string BucketName { get; set; }
    }

    public class ListObjectsResponse
    {
        public List<S3Object> S3Objects { get; internal set; }
    }

    public class S3Object
    {
        public string Key { get; internal set; }
    }
}
