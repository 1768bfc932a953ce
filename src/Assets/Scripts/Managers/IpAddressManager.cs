global using GAME_USER_TYPE = IpAddressManager.GameUser;
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

/// <summary>
/// Decides who plays (a live player or a device on the test network) and keeps the server time.
/// </summary>
public class IpAddressManager : Singleton<IpAddressManager>
{
    #region Variables
    /// <summary>
    /// None (also named Loading, NotReady, Unknown, NoAccess, NGO by the callers): not decided yet, or no server answered.
    /// Local (also named LocalUser, Test): a device on the test network, whose data stay out of the live tables.
    /// FRAUD: a player barred from rewards (GAME_USER_TYPE is this enum's other name); nothing decides it here.
    /// </summary>
    public enum GameUser
    {
        None = 0,
        Loading = None,
        NotReady = None,
        Unknown = None,
        NoAccess = None,
        NGO = None,
        Live = 1,
        Local = 2,
        LocalUser = Local,
        Test = Local,
        FRAUD = 3
    }

    public static event Action OnIpAddressFetched;

    public GameUser gameUserType = GameUser.None;
    public string IpAddress = string.Empty;

    const string LiveServerTimeURL = "https://game-api.example/games/icecreameparadise/icp_api/GetServerTime.php";
    const string TestServerTimeURL = "https://game-api.example/games2/icecreameparadise/icp_api/GetServerTime.php";

    bool isChecking = false;
    bool hasServerTime = false;
    DateTime serverTime;
    float serverTimeFetchedAt;
    #endregion

    #region User Type
    /// <summary>
    /// The test server of the local network answers only on the test network: then the user is Local.
    /// Otherwise the live time server decides Live; when no server answers the user stays None (offline).
    /// </summary>
    public IEnumerator CheckForLocalUser(Action<GameUser> callback)
    {
        while (isChecking)
        {
            yield return null;
        }
        if (gameUserType == GameUser.None)
        {
            isChecking = true;
            WWW localServer = new WWW(Constants.serverPath);
            yield return localServer;
            bool isLocal = localServer.error == null;

            WWW timeServer = new WWW(isLocal ? TestServerTimeURL : LiveServerTimeURL);
            yield return timeServer;
            if (timeServer.error == null)
            {
                DateTime time;
                if (DateTime.TryParse(timeServer.text, out time))
                {
                    serverTime = time;
                    serverTimeFetchedAt = Time.realtimeSinceStartup;
                    hasServerTime = true;
                }
            }
            if (isLocal)
            {
                gameUserType = GameUser.Local;
            }
            else if (hasServerTime)
            {
                gameUserType = GameUser.Live;
            }
            isChecking = false;
            if (gameUserType != GameUser.None && OnIpAddressFetched != null)
            {
                OnIpAddressFetched();
            }
        }
        if (callback != null)
        {
            callback(gameUserType);
        }
    }

    /// <summary>
    /// Reads the device's address, then decides the user type.
    /// </summary>
    public void CheckForAllUser()
    {
        IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
            .SelectMany(o => o.GetIPProperties().UnicastAddresses)
            .Select(o => o.Address)
            .FirstOrDefault(o => o.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(o));
        IpAddress = address != null ? address.ToString() : IPAddress.Loopback.ToString();
        StartCoroutine(CheckForLocalUser(null));
    }
    #endregion

    #region Server Time
    /// <summary>
    /// The server's time when it answered, run on by the device clock; the device time while no server answered.
    /// </summary>
    public DateTime GetCurrentServerTime()
    {
        if (hasServerTime)
        {
            return serverTime.AddSeconds(Time.realtimeSinceStartup - serverTimeFetchedAt);
        }
        return DateTime.Now;
    }
    #endregion
}
