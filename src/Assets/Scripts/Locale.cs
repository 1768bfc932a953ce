/*
 * Serializable record of one language: its code, names, flag sprite and availability.
 */
using System;
using UnityEngine;

[Serializable]
public class Locale
{
	public string languageLocale;
	public string languageName;
	public string languageTitle;
	public Sprite languageFlag;
	public bool isAvailable;
}
