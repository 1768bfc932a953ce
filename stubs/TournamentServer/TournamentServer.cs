// Stand-in for the game's web API on 127.0.0.1: tournaments (tournament*.php, userclaim.php), keeping the entries and scores it is sent, and GetServerTime.php.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class TournamentServer : IDisposable
{
    class Entry { public string Uid, Name; public int TournamentId, Slot, Score, Claimed; }

    readonly HttpListener listener = new HttpListener();
    readonly List<Entry> entries = new List<Entry>();
    readonly DateTime origin = DateTime.UtcNow;
    readonly TimeSpan slotLength;
    readonly int playersPerSlot;
    public readonly int Port;

    // One tournament per slotLength from the server's start; players fill slots of playersPerSlot in the order they join.
    public TournamentServer(TimeSpan slotLength, int playersPerSlot = 50)
    {
        this.slotLength = slotLength;
        this.playersPerSlot = playersPerSlot;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch (Exception) { return; }
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            string answer;
            lock (entries) answer = Answer(Path.GetFileName(ctx.Request.Url.AbsolutePath), form);
            var bytes = Encoding.UTF8.GetBytes(answer ?? "");
            ctx.Response.StatusCode = answer == null ? 404 : 200;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    int CurrentTournament => (int)((DateTime.UtcNow - origin).Ticks / slotLength.Ticks) + 1;
    DateTime Start(int id) => origin + TimeSpan.FromTicks(slotLength.Ticks * (id - 1));

    string Answer(string page, Dictionary<string, string> form)
    {
        string uid = form.GetValueOrDefault("uid", "");
        int.TryParse(form.GetValueOrDefault("tournamentid", "0"), out int tid);
        Entry e;
        switch (page)
        {
            case "GetServerTime.php":
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            case "tournamentchk.php":
                tid = CurrentTournament;
                e = entries.Find(o => o.Uid == uid && o.TournamentId == tid);
                if (e == null)
                {
                    e = new Entry { Uid = uid, Name = form.GetValueOrDefault("username", ""), TournamentId = tid, Slot = entries.Count(o => o.TournamentId == tid) / playersPerSlot + 1 };
                    entries.Add(e);
                }
                return Details(e);
            case "tournament_time.php":
                e = entries.Find(o => o.Uid == uid && o.TournamentId == tid);
                return e == null ? "{\"Message\":\"false\"}" : Details(e);
            case "tournament_scoreudp.php":
                e = entries.Find(o => o.Uid == uid && o.TournamentId == tid);
                if (e == null || DateTime.UtcNow >= Start(tid) + slotLength) return "{\"Message\":\"false\"}";
                e.Score = int.Parse(form.GetValueOrDefault("score", "0"));
                e.Name = form.GetValueOrDefault("username", e.Name);
                return "{\"Message\":\"true\"}";
            case "tournament_scorelist.php":
                int.TryParse(form.GetValueOrDefault("slotno", "0"), out int slot);
                var rows = entries.Where(o => o.TournamentId == tid && o.Slot == slot).OrderByDescending(o => o.Score).Select(o =>
                    "{\"Unique_Id\":{\"S\":\"" + o.Uid + "\"},\"Tournament_Id\":{\"N\":\"" + o.TournamentId + "\"},\"SlotNo\":{\"N\":\"" + o.Slot +
                    "\"},\"Score\":{\"N\":\"" + o.Score + "\"},\"UserName\":{\"S\":\"" + o.Name + "\"}}");
                return "{\"data\":[" + string.Join(",", rows) + "]}";
            case "userclaim.php":
                e = entries.Find(o => o.Uid == uid && o.TournamentId == tid);
                bool ok = e != null && e.Claimed == 0 && DateTime.UtcNow >= Start(tid) + slotLength;
                if (ok) e.Claimed = 1;
                return "{\"Message\":\"" + (ok ? "true" : "false") + "\"}";
        }
        return null;
    }

    string Details(Entry e)
    {
        var left = Start(e.TournamentId) + slotLength - DateTime.UtcNow;
        if (left < TimeSpan.Zero) left = TimeSpan.Zero;
        return "{\"CompletionTime\":\"" + (int)left.TotalHours + ":" + left.Minutes + ":" + left.Seconds + "\",\"StartTime\":\"" +
            Start(e.TournamentId).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"EndTime\":\"" + (Start(e.TournamentId) + slotLength).ToString("yyyy-MM-dd HH:mm:ss") +
            "\",\"Tournament_Id\":\"" + e.TournamentId + "\",\"SlotNo\":\"" + e.Slot + "\",\"Score\":\"" + e.Score + "\",\"isClaim\":\"" + e.Claimed + "\",\"Message\":\"true\"}";
    }

    public void Dispose() => listener.Close();
}
