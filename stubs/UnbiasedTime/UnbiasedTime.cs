// Stand-in for Unbiased Time: only the members the game calls. The clock is the machine's: Now() is DateTime.Now.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("UnbiasedTimeSingleton");
                instance = go.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public DateTime Now() => DateTime.Now;
}
