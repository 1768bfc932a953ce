// Stand-in for the AWS SDK for Unity (Amazon, Amazon.Runtime): a small working replacement, only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint(), USWest2 = new RegionEndpoint();
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials { }

    public class AsyncOptions { }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> result);

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }

        internal static void Run(Func<TResponse> work, AmazonServiceCallback<TRequest, TResponse> callback) =>
            Internal.MainThreadDispatcher.Post(() =>
            {
                var result = new AmazonServiceResult<TRequest, TResponse>();
                try { result.Response = work(); } catch (Exception e) { result.Exception = e; }
                callback?.Invoke(result);
            });
    }
}

namespace Amazon.Runtime.Internal
{
    // The SDK hands its callbacks to Unity's main thread: they run from a hidden object's Update, in the next frame.
    // Callbacks still queued when that object is destroyed (the engine shut down) are dropped.
    internal class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        readonly Queue<Action> queue = new Queue<Action>();

        internal static void Post(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("AWSMainThreadDispatcher");
                instance = go.AddComponent<MainThreadDispatcher>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            instance.queue.Enqueue(action);
        }

        void Update()
        {
            for (int n = queue.Count; n > 0 && queue.Count > 0; n--) queue.Dequeue()();
        }
    }

    internal static class Storage
    {
        // GAME_DATA_PATH/aws (default: <temp>/GameData/aws), read when a client, context or credentials object is created.
        internal static string Root()
        {
            string dir = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            return Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "GameData") : dir, "aws");
        }
    }
}
