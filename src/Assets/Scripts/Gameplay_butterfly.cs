/*
 * Keeps this object placed just above the current block's _Block after screen orientation changes,
 * and listens only while enabled.
 */
using UnityEngine;
using System.Collections;
public class Gameplay_butterfly : MonoBehaviour
{
    public BlockManager currentblock;
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // The string form of StopCoroutine needs the coroutine to have been started by name. This
        // stops a pending reposition before a new one starts.
        StopCoroutine("changePosition");
        StartCoroutine("changePosition");
    }

    IEnumerator changePosition()
    {
        // Waits until no iTween component remains on the object, so the snap does not fight a
        // running tween.
        yield return new WaitWhile(() => GetComponent<iTween>() != null);
        if (currentblock != null && currentblock._Block != null)
            transform.position = new Vector3(currentblock._Block.transform.position.x, currentblock._Block.transform.position.y + 0.3f, -4);
    }
    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
