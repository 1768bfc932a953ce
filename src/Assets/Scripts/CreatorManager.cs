/*
 * Waits 1.5 × GamePlay.TimeDecreaseFactor seconds. When GamePlayUI.withCreator is set, it shows
 * SpawningScreen at full scale anchored at (-100, 0); otherwise it removes the CreatorManager
 * component from this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatorManager : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);
        if (GamePlayUI.withCreator)
        {
            this.SpawningScreen.transform.localScale = Vector3.one;
            this.SpawningScreen.GetComponent<RectTransform>().anchoredPosition = new Vector3(-100f, 0f, 0f);
            this.SpawningScreen.SetActive(true);
        }
        else
        {
            UnityEngine.Object.Destroy(base.GetComponent<CreatorManager>());
        }
        yield break;
    }

    public GameObject SpawningScreen;
}
