// Stand-in for Thunder and Lightning (DigitalRuby.ThunderAndLightning) and the global LightningBolt script: only the members the
// game calls, kept as plain state.
using System.Collections.Generic;
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
    public Transform target;
    public Vector3 targetPosition;
}

namespace DigitalRuby.ThunderAndLightning
{
    public class ReorderableList_GameObject
    {
        public List<GameObject> List = new List<GameObject>();
    }

    public class LightningSplineScript : MonoBehaviour
    {
        public ReorderableList_GameObject LightningPath = new ReorderableList_GameObject();
    }
}
