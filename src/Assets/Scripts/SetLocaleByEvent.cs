/*
 * Sets a Text component's string on enable and on each locale change: an "EN" locale gets
 * DefaultEnglishText, any other gets the text for txtID through setTextWithID.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLocaleByEvent : MonoBehaviour
{
	public string txtID = string.Empty;
	Text thisText;
	public string DefaultEnglishText = string.Empty;
	void Awake()
	{
		thisText = GetComponent<Text>();
	}

	public void SetDefaultEnglishText(string txt)
	{
		DefaultEnglishText = txt;
	}
	
	void OnEnable()
	{
			LocaleManager.OnLocaleChangedEvent+= OnLocaleChanged;
			// The current locale is applied on enable so the text is right without waiting for a
			// change event; it is skipped while no LocaleManager exists.
			if(LocaleManager.Instance != null){
				OnLocaleChanged(LocaleManager.Instance.currentLocale);
			}
	}

	void OnDisable()
	{
			LocaleManager.OnLocaleChangedEvent-= OnLocaleChanged;
	}	
	
	void OnLocaleChanged(Locale locale)
	{
		// An empty txtID leaves the text untouched.
		if (txtID != string.Empty) {
			if (LocaleManager.Instance.currentLocale.languageLocale == "EN") {
				thisText.text = DefaultEnglishText;
			} else {
					thisText.setTextWithID (txtID);
			}
		}
	}

}
