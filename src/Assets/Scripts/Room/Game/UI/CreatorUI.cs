/*
 * Runs a collapsible options tab for the creator UI. The options button flips isTabOpened, and
 * SetTab mirrors the button's first child icon and shows or hides the replace and select-level
 * buttons. The editor and level-selector buttons spawn a screen through StackManager, then toggle
 * the tab. On enable, the stored sort-flow setting decides whether select-level starts hidden.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
public class CreatorUI : MonoBehaviour {
    [SerializeField] private bool isTabOpened;

    public Button btnOpenOptions;
    public Button btnSelectLevel;
    public Button btnReplaceLevel;

    private void OnEnable(){
        if (GamePlayUI.withCreator)
        {
            // Any stored value other than 0 enables sort flow; without withCreator the existing
            // static value is kept.
            GamePlayUI.enableSortFlow = PlayerPrefs.GetInt("enableSortFlow", 0)==0 ? false : true ;
        }
        if (!GamePlayUI.enableSortFlow)
        {
            btnSelectLevel.gameObject.SetActive(false);
        }
    }

    public void OnButtonOptionPressed(){
        // Toggling is ignored while help is on screen; with no GamePlayUI instance it always
        // toggles.
        if(GamePlayUI.instance != null && !GamePlayUI.instance.isHelpOnScreen){
            isTabOpened = !isTabOpened;
            SetTab();
        }
        else if(GamePlayUI.instance == null){
            isTabOpened = !isTabOpened;
            SetTab();
        }
    }
    public void OnBtnOpenEditorPressed(){

        StackManager.Instance.SpawnUIScreen("LevelManager", false, true);
        isTabOpened = !isTabOpened;
        SetTab();
        
    }

    public void OnBtnLevelSelectorPressed(){
        
        StackManager.Instance.SpawnUIScreen("LevelSelector", false, true);
        isTabOpened = !isTabOpened;
        SetTab();
    }

    private void SetTab(){
        if(isTabOpened)
        {
            // An x scale of -1 mirrors the icon to mark the open state.
            btnOpenOptions.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
            btnReplaceLevel.gameObject.SetActive(true);
            
            // Select-level reappears only when withCreator is set, whatever enableSortFlow holds.
            if(GamePlayUI.withCreator)
            {
                btnSelectLevel.gameObject.SetActive(true);
            }
        }
        else
        {
            btnOpenOptions.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
            btnReplaceLevel.gameObject.SetActive(false);
            btnSelectLevel.gameObject.SetActive(false);
        }
    }
}
