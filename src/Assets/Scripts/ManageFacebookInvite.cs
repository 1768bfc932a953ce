using UnityEngine;

public class ManageFacebookInvite : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
       
    }
}
