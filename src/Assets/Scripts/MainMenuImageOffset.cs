/*
 * Scrolls a RawImage's texture sideways by moving its uvRect x every frame while the component is
 * enabled, and stops when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuImageOffset : MonoBehaviour
{
    public RawImage image;              //得到image
											//image.uvRect = new Rect 左边是X方向，右边是Y方向的偏移。
    public float offset = 0.001f;      //偏移值
    public Vector2 size = new Vector2(23, 1);
    public float Upoffset = -0.2f;
    public float delay = 0.2f;
    private IEnumerator StartAnimation()     //开协成
    {
        if (image != null)
        {
            while (true)
            {
                // Width and height come from size, so 23 by 1 shows 23 repeats across; at 0.001
                // per frame, 1000 frames shift the pattern by one repeat.
                image.uvRect = new Rect(image.uvRect.x + offset, image.uvRect.y, size.x, size.y);  //偏移量相加，向量x,y
                yield return new WaitForEndOfFrame();     //等待直到渲染结束
            }
        }
    }
    void OnEnable()
    {
        StartCoroutine("StartAnimation");
    }

    void OnDisable()
    {
        StopCoroutine("StartAnimation");

    }

}
