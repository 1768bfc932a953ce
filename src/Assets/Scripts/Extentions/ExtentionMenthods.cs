/*
 * Parsing, GameObject and audio helpers written as extension methods; the global using makes them
 * usable in every file of the project without a using line of its own.
 */
global using Extentions;
using UnityEngine;
using System;
using System.Globalization;
using LannoLin.Controllers;

namespace Extentions
{
    /// <summary>
    /// Extension methods used all over the game.
    /// </summary>
    public static class ExtentionMenthods
    {
        #region Parsing
        public static int TryParseInt(this string value, int defaultValue = 0)
        {
            int result;
            // Parses with the invariant culture, so the result does not depend on the device
            // locale; null or unparsable text such as "12a" returns defaultValue.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static float TryParseFloat(this string value, float defaultValue = 0f)
        {
            float result;
            // NumberStyles.Float accepts a sign, a '.' decimal point and an exponent but no
            // thousands separator, so "1,000.5" fails and returns defaultValue.
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static DateTime TryParseDateTime(this string value, DateTime defaultValue)
        {
            DateTime result;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : defaultValue;
        }
        #endregion

        #region GameObject
        public static void FadeInAlpha(this GameObject target, float time, float alpha)
        {
            // Activates the object first so a hidden window can fade in; the fade starts from the
            // object's current alpha.
            target.SetActive(true);
            iTween.FadeTo(target, iTween.Hash("alpha", alpha, "time", time, "easetype", iTween.EaseType.linear));
        }

        public static void FadeOutAlpha(this GameObject target, float time, float alpha, bool includeChildren = true)
        {
            // Leaves the object active when the fade ends.
            iTween.FadeTo(target, iTween.Hash("alpha", alpha, "time", time, "includechildren", includeChildren, "easetype", iTween.EaseType.linear));
        }

        public static void SetLayerRecursively(this GameObject target, int layer)
        {
            target.layer = layer;
            // Walks the whole child tree depth first, so every descendant ends on the same layer.
            foreach (Transform child in target.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }

        /// <summary>
        /// Closes the window: takes it out of the screen stack and despawns it.
        /// </summary>
        public static void OnWindowDepawned(this GameObject window)
        {
            Singleton<StackManager>.Instance.DespawnScreen(window);
        }
        #endregion

        #region Audio
        public static AudioSource audioSource(this Component component)
        {
            // Adds an AudioSource the first time one is missing; later calls reuse it.
            AudioSource source = component.GetComponent<AudioSource>();
            if (source == null)
            {
                source = component.gameObject.AddComponent<AudioSource>();
            }
            return source;
        }

        public static void audio_playOneShot(this Component component, AudioClip clip)
        {
            // Does nothing while sound is off or the clip is null.
            if (AudioManager.isSoundEnabled && clip != null)
            {
                component.audioSource().PlayOneShot(clip);
            }
        }
        #endregion
    }
}
