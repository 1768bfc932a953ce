/*
 * Keeps a CanvasScaler's reference resolution in step with the screen's aspect ratio. The base
 * width stays 640 and the height grows only for screens taller than 3:2. The ratio is checked at
 * start and then polled by a coroutine until the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace LannoLin.Controllers
{
    [RequireComponent(typeof(CanvasScaler))]
    public class CanvasAutoScalar : MonoBehaviour
    {
        int lastWidth,lastHeight;
        bool stay=true;

        /// <summary>
        /// The base is 640x960, so StandardScreenAspect is 960/640 = 1.5.
        /// </summary>
        int BaseScreenHeight = 960;
        int BaseScreenWidth = 640;
        float StandardScreenAspect = 1.5f;
        float AspectMultiplier = 1f;
       

        void Start()
        {

            lastWidth = Screen.width;
            lastHeight = Screen.height;
            calculate_rects();
            
            StartCoroutine(check_for_resize());
        }

        IEnumerator check_for_resize()
        {

            lastWidth = Screen.width;
            lastHeight = Screen.height;
            while (stay)
            {

                if (lastWidth != Screen.width ||
                    lastHeight != Screen.height)
                {
                    lastWidth = Screen.width;
                    lastHeight = Screen.height;
                    calculate_rects();
                }


                lastWidth = Screen.width;
                lastHeight = Screen.height;


                // The polling interval scales with GamePlay.TimeDecreaseFactor and, because this
                // is WaitForSeconds, with Time.timeScale.
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);


            }


        }

        void calculate_rects()
        {
            // Example: 640x1136 gives 1.775 / 1.5 ≈ 1.183, so the reference becomes 640x1136;
            // 768x1024 gives 0.889, which is clamped to 1 and keeps 640x960, as do landscape
            // screens.
            float currScreenAspect = (float)lastHeight / (float)lastWidth;
            AspectMultiplier = currScreenAspect / StandardScreenAspect;
            AspectMultiplier = AspectMultiplier > 1f ? AspectMultiplier : 1f;
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(BaseScreenWidth , BaseScreenHeight * AspectMultiplier);
        }

        void OnDestroy()
        {
            // Ends the polling loop.
            stay = false;
        }
    }
}
