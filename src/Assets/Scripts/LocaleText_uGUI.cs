/*
 * Puts the localized text for its id into the sibling Text on enable, when a new id is set while
 * active, and on each locale change; an empty id leaves the text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocaleText_uGUI : MonoBehaviour
{
	string id = string.Empty;

	public string txtID
	{
		get { return id; }
		set
		{
			id = value;
			if (isActiveAndEnabled)
				UpdateText();
		}
	}

	void OnEnable()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		UpdateText();
	}

	void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

	void OnLocaleChanged(Locale locale)
	{
		UpdateText();
	}

	void UpdateText()
	{
		if (id != string.Empty)
			GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID(id);
	}
}
