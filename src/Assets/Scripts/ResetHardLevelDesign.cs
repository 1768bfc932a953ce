/*
 * Restyles a level popup as a hard or normal level each time it is enabled, swapping sprites,
 * positions and the level number outline colour. For hard levels it also reveals a hard label and,
 * after a delay, a particle. The choice depends on whether UserProfile.CurrentLevel is in the hard
 * level list, and nothing happens when GamePlayUI.withCreator is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetHardLevelDesign : MonoBehaviour {

	[Header("Replace Objects")]
	public Image MainContent;
	public Image LevelHeader;
	public Image CloseButton;
	public GameObject txtLevelNumber;
	public GameObject txtHard;
	public GameObject txtHardParticle;
	public GameObject Hardbg;

	[Header("NormalLevels")]
	public Sprite NormalLevelMainContent;
	public Sprite NormalLevelHeader;
	public Sprite NormalLevelCloseButton;
	public Vector2 NormalLevelHeaderPos;
	public Vector2 NormalLevelNumberPos;

	[Header("HardLevels")]
	public Sprite HardLevelMainContent;
	public Sprite HardLevelHeader;
	public Sprite HardLevelCloseButton;
	public Vector2 HardLevelHeaderPos;
	public Vector2 HardLevelNumberPos;

	// Use this for initialization
	void Start () {

	}

	void OnEnable()
	{
		if (!GamePlayUI.withCreator) {

			if (MainContent != null && LevelHeader != null && CloseButton != null) {

				// Hard-only objects are hidden first so a popup reused after a hard level starts
				// from the normal state.
				txtHard.SetActive(false);
				txtHardParticle.SetActive(false);

				if(Hardbg!=null){
					Hardbg.SetActive(false);
				}

				bool hardLevel = false;

				if(UserProfile.instance.HardLevelDataFromList.Contains(UserProfile.CurrentLevel)) {
					hardLevel=true;
				}

				if(hardLevel) {

					txtHard.SetActive(true);
					if(Hardbg!=null){
                        Hardbg.SetActive(true);

					}

					MainContent.sprite = HardLevelMainContent;
					LevelHeader.sprite = HardLevelHeader;
					// SetNativeSize resizes the header to match the sprite just assigned.
					LevelHeader.SetNativeSize();
					CloseButton.sprite = HardLevelCloseButton;
					LevelHeader.rectTransform.anchoredPosition = HardLevelHeaderPos;
					txtLevelNumber.GetComponent<RectTransform>().anchoredPosition = HardLevelNumberPos;
					txtLevelNumber.GetComponent<Outline> ().effectColor = new Color(126f/255,59f/255,182f/255); 
					// The particle appears 0.3 seconds after the popup is enabled, through
					// EnableHardParticle.
					Invoke("EnableHardParticle", 0.3f);	

					if(transform.name.Contains("LevelComplete")){

						if(Singleton<TournamentController>.Instance.isTournamentStarted) {
							if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Landscape) {
								// In a landscape tournament the completion content is shrunk to
								// 0.9; the normal branch sets it back to 1 so the shrink does not
								// carry over to a later normal level.
								transform.Find("LevelComplete-Content").localScale = new Vector3(0.9f,0.9f,0.9f);    
							}
						}

					}

				}  else {

					MainContent.sprite = NormalLevelMainContent;
					LevelHeader.sprite = NormalLevelHeader;
					LevelHeader.SetNativeSize();
					CloseButton.sprite = NormalLevelCloseButton;
					LevelHeader.rectTransform.anchoredPosition = NormalLevelHeaderPos;
					txtLevelNumber.GetComponent<RectTransform>().anchoredPosition = NormalLevelNumberPos;
					txtLevelNumber.GetComponent<Outline> ().effectColor = new Color(197f/255,18f/255,0.428f);


					if(transform.name.Contains("LevelComplete")){
					    transform.Find("LevelComplete-Content").localScale = new Vector3(1,1,1);

				     }

				}

			}

		}

	}




	void  EnableHardParticle() {

		// ActiveStatus is set on the label's episodeParticleHide before the particle object is
		// activated.
		txtHard.GetComponent<episodeParticleHide> ().ActiveStatus = true;
		txtHardParticle.SetActive (true);
	}

	void OnDisable()
	{
		// Hides the particle so the next OnEnable starts without it.
		txtHardParticle.SetActive (false);

	}




}
