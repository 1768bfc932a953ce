// Stand-in for the GameAnalytics SDK for Unity (GameAnalyticsSDK): only the members the game calls.
// Every call is kept in GameAnalytics.Events ("Method|arg|arg..."); nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Complete = 2 }
    public enum GAResourceFlowType { }

    public class Settings
    {
        /// <summary>
        /// These flags are only stored: nothing in this stub reads them, while the SDK uses them to
        /// turn its info logging and error submission on or off.
        /// </summary>
        public bool InfoLogEditor, InfoLogBuild, SubmitErrors;
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();
        public static Settings SettingsGA { get; } = new Settings();

        static void Keep(params object[] call) => Events.Add(string.Join("|", call));

        public static void SetCustomId(string customId) => Keep("SetCustomId", customId);
        public static void SetFacebookId(string facebookId) => Keep("SetFacebookId", facebookId);
        public static void SetCustomDimension01(string customDimension) => Keep("SetCustomDimension01", customDimension);
        public static void SetCustomDimension02(string customDimension) => Keep("SetCustomDimension02", customDimension);
        public static void SetCustomDimension03(string customDimension) => Keep("SetCustomDimension03", customDimension);

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
            => Keep("NewBusinessEventGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
            => Keep("NewProgressionEvent", progressionStatus, progression01, progression02, score);

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
            => Keep("NewResourceEvent", flowType, currency, amount, itemType, itemId);
    }
}
