using UnityEngine;
using UnityEngine.UI;

public class SetEpisodeName : MonoBehaviour
{
    public int EpisodeNumber = 1;
    // Start is called before the first frame update
    void Start()
    {
        // Only the EN locale sets the text; other locales keep what the Text already has.
        if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
        {
            GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_Episode_" + EpisodeNumber + "_Name");
        }
    }
}
