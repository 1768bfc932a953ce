/*
 * Moves the particle renderer to the "particle" sorting layer on enable, and back to "Default"
 * after Duration or on disable.
 */
using UnityEngine;

public class EpisodeParticleLayerChange : MonoBehaviour
{
    public float Duration = 2.0f;

    void OnEnable()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "particle";
        // A Duration of 0 keeps the "particle" layer until the object is disabled.
        if(Duration !=0)
        {
            CancelInvoke("DisableThisObject");
            Invoke("DisableThisObject", Duration);
        }
    }

    void OnDisable()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
    }

    void DisableThisObject()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
    }
}
