// Stand-in for the Unity engine (UnityEngine: WWW, WWWForm, network reachability): only the members the game calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static partial class Application
    {
        /// <summary>
        /// Always reports a LAN connection, whereas Unity reports the device's actual state,
        /// including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public partial class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // Real HTTP. GAME_HOST_MAP ("host1=addr1[:port],host2=http://addr2[:port]") points hosts named in the code elsewhere (http:// also drops TLS).
    public partial class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<(string error, byte[] data)> task;
        readonly int startFrame = Time.frameCount;
        Texture2D tex;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form) => task = Send(url, form);

        public bool isDone => task.IsCompleted;
        // A coroutine waiting on the request gives it up to one frame of real time (1/60 s) per frame, so the simulated clock keeps pace with the network;
        // as in Unity, the answer comes in a later frame than the request.
        public override bool keepWaiting => Time.frameCount == startFrame || !task.Wait(16);
        /// <summary>
        /// Jumps from 0 to 1 at completion, whereas Unity reports fractional progress during the
        /// download.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? task.Result.error : null;
        public byte[] bytes => isDone ? task.Result.data : Array.Empty<byte>();
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture
        {
            get
            {
                // The texture is made once and cached, whereas Unity's WWW gives a new Texture2D
                // on each read.
                if (tex == null && isDone) { tex = new Texture2D(2, 2); tex.LoadImage(bytes); }
                return tex;
            }
        }

        static async Task<(string, byte[])> Send(string url, WWWForm form)
        {
            try
            {
                var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
                if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
                using var res = await client.SendAsync(req).ConfigureAwait(false);
                var data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase, data);
            }
            catch (Exception e)
            {
                return (e.InnerException?.Message ?? e.Message, Array.Empty<byte>());
            }
        }

        internal static Uri MapHost(string url)
        {
            var b = new UriBuilder(url);
            var map = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
            if (string.IsNullOrEmpty(map)) return b.Uri;
            foreach (var entry in map.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !string.Equals(entry.Substring(0, eq), b.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string to = entry.Substring(eq + 1);
                if (to.StartsWith("http://")) { b.Scheme = "http"; b.Port = 80; to = to.Substring(7); }
                int colon = to.LastIndexOf(':');
                if (colon > 0) { b.Host = to.Substring(0, colon); b.Port = int.Parse(to.Substring(colon + 1)); }
                else b.Host = to;
                break;
            }
            return b.Uri;
        }
    }
}
