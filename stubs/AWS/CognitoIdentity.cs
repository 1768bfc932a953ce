// Stand-in for the AWS SDK for Unity (Amazon.CognitoIdentity): a small working replacement, only the members the game calls.
using System;
using System.IO;
using Amazon.Runtime;
using Amazon.Runtime.Internal;

namespace Amazon.CognitoIdentity
{
    public delegate void AmazonCognitoIdentityCallback<TResponse>(AmazonCognitoIdentityResult<TResponse> result);

    public class AmazonCognitoIdentityResult<TResponse>
    {
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }

    // The identity id of this device for an identity pool, kept in GAME_DATA_PATH/aws/cognito/<pool>.txt. No logins.
    public class CognitoAWSCredentials : AWSCredentials
    {
        readonly string poolId, file;

        /// <summary>
        /// The region argument is ignored.
        /// </summary>
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            poolId = identityPoolId;
            file = Path.Combine(Storage.Root(), "cognito", identityPoolId.Replace(':', '_') + ".txt");
        }

        public string GetCachedIdentityId() => File.Exists(file) ? File.ReadAllText(file).Trim() : null;

        public void Clear()
        {
            if (File.Exists(file)) File.Delete(file);
        }

        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback, AsyncOptions options = null) =>
            MainThreadDispatcher.Post(() =>
            {
                var result = new AmazonCognitoIdentityResult<string>();
                try
                {
                    string id = GetCachedIdentityId();
                    if (string.IsNullOrEmpty(id))
                    {
                        // The id is made locally from the part of the pool id before the colon
                        // plus a new GUID, then cached in the file. The SDK obtains identity ids
                        // from the Cognito service instead.
                        id = poolId.Split(':')[0] + ":" + Guid.NewGuid();
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllText(file, id);
                    }
                    result.Response = id;
                }
                catch (Exception e) { result.Exception = e; }
                callback?.Invoke(result);
            });
    }
}
