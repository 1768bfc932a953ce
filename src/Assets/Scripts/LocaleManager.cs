/*
 * Holds the list of languages and the current language's id-to-text table, all loaded from
 * Resources. The first read of locales, currentLocale or a text runs LoadLocales, which builds the
 * list, picks the saved language and fills the table through SetLocale. ChangeLocale swaps the
 * table, stores the choice in PlayerPrefs and, by default, raises OnLocaleChangedEvent so
 * listening texts refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocaleManager : Singleton<LocaleManager>
{
	public static event Action<Locale> OnLocaleChangedEvent;

	List<Locale> localeList;
	Locale current;
	Dictionary<string, string> texts = new Dictionary<string, string>();

	// Loaded on first use, so that callers may use the manager in any order of Awake/OnEnable.
	public List<Locale> locales
	{
		get
		{
			if (localeList == null)
				LoadLocales();
			return localeList;
		}
	}

	public Locale currentLocale
	{
		get
		{
			if (localeList == null)
				LoadLocales();
			return current;
		}
	}

	// Locales/Languages lists one language a line: code|name|title; each language's texts are in Locales/<name>.
	void LoadLocales()
	{
		localeList = new List<Locale>();
		TextAsset list = Resources.Load<TextAsset>("Locales/Languages");
		foreach (string line in list.text.Split('\n'))
		{
			string[] parts = line.Trim().Split('|');
			if (parts.Length < 3)
				continue;
			Locale locale = new Locale();
			locale.languageLocale = parts[0];
			locale.languageName = parts[1];
			locale.languageTitle = parts[2];
			locale.languageFlag = Resources.Load<Sprite>("Locales/Flags/" + locale.languageName);
			locale.isAvailable = Resources.Load<TextAsset>("Locales/" + locale.languageName) != null;
			localeList.Add(locale);
		}
		// The saved name, English when none is saved, is used only if its text file loaded;
		// otherwise the locale coded EN is used.
		Locale saved = localeList.Find(l => l.languageName == PlayerPrefs.GetString("CurrentLanguage", "English") && l.isAvailable);
		SetLocale(saved != null ? saved : localeList.Find(l => l.languageLocale == "EN"));
	}

	void SetLocale(Locale locale)
	{
		current = locale;
		// Cleared first so that ids only the previous language had do not keep showing its texts.
		texts.Clear();
		TextAsset file = Resources.Load<TextAsset>("Locales/" + locale.languageName);
		foreach (string line in file.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			// Splits at the first '=', so 'a=b=c' maps a to 'b=c'; lines without '=' or starting
			// with it are skipped, and a repeated id keeps its last value.
			if (separator > 0)
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
		}
	}

	public void ChangeLocale(string languageName)
	{
		Locale locale = locales.Find(l => l.languageName == languageName);
		if (locale != null)
			ChangeLocale(locale);
	}

	public void ChangeLocale(Locale locale, bool notify = true)
	{
		// A locale without a text file is ignored: nothing is loaded, saved or raised.
		if (!locale.isAvailable)
			return;
		SetLocale(locale);
		PlayerPrefs.SetString("CurrentLanguage", locale.languageName);
		PlayerPrefs.Save();
		if (notify && OnLocaleChangedEvent != null)
			OnLocaleChangedEvent(locale);
	}

	public Locale GetCurrentLocale()
	{
		return currentLocale;
	}

	// A text id missing from the language's file shows as the id itself.
	public string GetTextFromID(string id)
	{
		if (localeList == null)
			LoadLocales();
		string text;
		return texts.TryGetValue(id, out text) ? text : id;
	}

	public string GetFormattedTextFromID(string id, TextFormation formation)
	{
		return GetTextFromID(id).Replace(formation.placeholder, formation.value);
	}
}
