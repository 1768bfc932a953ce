/*
 * Hides this login button once the player is logged in to Facebook. Login is judged by a stored
 * PlayerPrefs flag on enable and start, or by a successful login event, and hiding also moves the
 * sibling named Text to x 0 while keeping its y.
 */
using UnityEngine;
public class UpdateFacebookButton : MonoBehaviour
{
    private void OnEnable()
    {
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        if (PlayerPrefs.GetInt("isFacebookLoginSucessfully",0) == 1)
        {
            UpdateButton();
        }
    }

    private void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
    }

    void OnLoginCompleted(bool isSuccess)
    {
        if (isSuccess)
        {
            UpdateButton();
        }
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
        {
            UpdateButton();
        }
    }

    void UpdateButton()
    {
        if (transform.parent.Find("Text") != null)
        {
            Vector2 p = transform.parent.Find("Text").GetComponent<RectTransform>().anchoredPosition;
            transform.parent.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, p.y);
        }
        gameObject.SetActive(false);
    }
}
