/*
 * When enabled with a nonzero Duration, waits that long and then destroys, reparents or
 * deactivates the object according to its flags.
 */
using UnityEngine;

public class EpisodeParticleDespawn : MonoBehaviour
{
    public float Duration = 3.0f;
    public bool doDestroyObject;
    public bool SetParentAfterCompletion;

	public Transform parent;
	
	public bool DiactivateOnDisable;
	public bool setparentOnDisable;

    /// <summary>
    /// Ensures DisableAndSetParent acts once per enable, because its own SetActive(false) triggers
    /// OnDisable again.
    /// </summary>
    bool Activeoff;

    void OnEnable()
    {
        Activeoff = false;
        if(Duration !=0)
        {
            CancelInvoke("DisableThisObject");
            Invoke("DisableThisObject", Duration);
        }
    }

    void OnDisable()
    {
        DisableAndSetParent();
    }
	
	void DisableThisObject()
	{
		if(doDestroyObject)
		{
			Destroy(gameObject);
		}else if(SetParentAfterCompletion)
	    {
            if (parent != null)
            {
                transform.SetParent(parent);
            }
            else
            {
                transform.SetParent(EpisodeScreenManager.instance.transform);
            }
	    }else{
			DisableAndSetParent();
		}
	}

	void DisableAndSetParent()
	{
        if(!Activeoff)
        {
            Activeoff = true;
            // Reparenting on disable needs both flags, a parent, and both objects active.
            if ( DiactivateOnDisable && setparentOnDisable && parent != null && parent.gameObject.activeSelf && transform.gameObject.activeSelf)
            {
		        transform.SetParent(parent);
	        }
            gameObject.SetActive(false);
		}
	}
}
