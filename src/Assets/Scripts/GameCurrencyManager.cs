/*
 * Keeps one GameCurrencyManager across scene loads: instance finds one when first needed, and
 * Awake destroys any object whose GameObject differs from the stored one, otherwise it stores and
 * keeps it.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameCurrencyManager : MonoBehaviour
{
    static GameCurrencyManager _instance;

    public static GameCurrencyManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GameCurrencyManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = FindObjectOfType<GameCurrencyManager>();
            DontDestroyOnLoad((this.gameObject));
        }
    }
}
