/*
 * Activates the "logoAnim/Logo-final" child of mainLogo on Start; the path must exist, or Find
 * returns null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLogoSetup : MonoBehaviour
{

    public GameObject mainLogo;

    void Start()
    {
        mainLogo.transform.Find("logoAnim/Logo-final").gameObject.SetActive(true);
    }

    void OnDestroy()
    {

    }

}
