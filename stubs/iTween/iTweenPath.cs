// Stand-in for iTween's iTweenPath component: only the members the game calls (the scene's path objects register themselves).
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();
    static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    void OnEnable() { paths[pathName.ToLower()] = this; }

    public static Vector3[] GetPath(string requestedName)
    {
        return paths.TryGetValue(requestedName.ToLower(), out iTweenPath p) && p != null ? p.nodes.ToArray() : null;
    }
}
