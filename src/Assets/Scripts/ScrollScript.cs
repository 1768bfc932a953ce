/*
 * Scrolls this object's material texture horizontally, its offset growing by speed per second.
 */
using UnityEngine;

public class ScrollScript : MonoBehaviour
{
    public float speed;
    void Update()
    {
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(
            Time.time * speed, 0 );
    }
}
