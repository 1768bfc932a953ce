using UnityEngine.UI;

public static class LocalizationExtention
{
	public static string GetTextFromID(string id)
	{
		return LocaleManager.Instance.GetTextFromID(id);
	}

	// A LocaleText_uGUI on the text keeps it in the current language from now on.
	public static void setTextWithID(this Text text, string id)
	{
		LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
		if (localeText != null)
			localeText.txtID = id;
		// Set here too, since txtID refreshes only while the component is active.
		text.text = GetTextFromID(id);
	}

	// Plain text, not from the locale: the text no longer follows the language.
	public static void setText(this Text text, string value)
	{
		LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
		if (localeText != null)
			localeText.txtID = string.Empty;
		text.text = value;
	}

	public static void setFormattedTextWithID(this Text text, string id, TextFormation formation)
	{
		LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
		// The formatted result would be lost on a language change, so tracking stops.
		if (localeText != null)
			localeText.txtID = string.Empty;
		text.text = LocaleManager.Instance.GetFormattedTextFromID(id, formation);
	}
}
