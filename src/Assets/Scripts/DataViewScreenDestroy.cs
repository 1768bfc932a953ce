/*
 * Destroys its own GameObject as soon as this component is disabled.
 */
using UnityEngine;

public class DataViewScreenDestroy : MonoBehaviour {

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
