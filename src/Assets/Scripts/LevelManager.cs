/*
 * Drives a tool panel that downloads level XML files for an inclusive range of level numbers and
 * writes them into Application.persistentDataPath. It also stores the sort-flow toggle in
 * PlayerPrefs. The replace button reads the range, then starts a coroutine by name. The coroutine
 * fetches each level's files one after another from the remote folder chosen in the dropdown. The
 * negative button stops that coroutine by the same name.
 */
using System;
using System.Collections;
using System.IO;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
	public Button btnReplace;
	public Button btnCancel;
	public Text txtMessage;
	public Text txtReplacedLevel;
	public Toggle toggleEnableSortPath;
	public InputField inputFrom;
	public InputField inputTo;
	public Dropdown selectionList;
	/// <summary>
	/// These are the default range. They are replaced by the input fields only when those fields
	/// are not blank, and they keep the last values used for the next OnEnable.
	/// </summary>
	private int valueFrom = 1;
	private int valueTo = 3000;
	private string LevelLocation = "http://192.168.0.242/Test-Levels/DragMatch/";

	private void OnEnable()
	{
		// A stored value of 0, which is also used when nothing is stored, turns the flag off; any
		// other value turns it on.
		GamePlayUI.enableSortFlow = ((PlayerPrefs.GetInt("enableSortFlow", 0) != 0) ? true : false);
		this.toggleEnableSortPath.isOn = GamePlayUI.enableSortFlow;
		this.inputFrom.text = this.valueFrom.ToString();
		this.inputTo.text = this.valueTo.ToString();
	}

	private IEnumerator ReplaceAllLevelsFromRemote()
	{
		this.txtReplacedLevel.text = "Replaced : ";
		this.txtMessage.text = "REPLACING...";
		// Even a zero-length wait suspends the coroutine, so the status text can appear before the
		// first request.
		yield return new WaitForSeconds(0f * GamePlay.TimeDecreaseFactor);
		// The range is inclusive. If From is greater than To, no requests are made and the status
		// goes straight to done.
		for (int level = this.valueFrom; level <= this.valueTo; level++)
		{
			// The selected dropdown option is a subfolder under LevelLocation, and it is read
			// again for each request. For level 12, this fetches "<option>/Level-12.xml" and saves
			// it as "Level-12.xml". The _MP, _M, _H, _1, _SPL, _EM and _FM variants that follow
			// are fetched and saved the same way.
			string path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + ".xml";
			WWW www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				// WriteAllText overwrites any local file of the same name.
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + ".xml", www.text);
				// The comma is left out only for level 1, so a range that starts elsewhere shows a
				// comma right after "Replaced : ".
				if (level == 1)
				{
					this.txtReplacedLevel.text = this.txtReplacedLevel.text + level;
				}
				else
				{
					this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level;
				}
			}
			else
			{
				// A failed request only updates the status; the loop goes on. The next request's
				// result overwrites this message.
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_MP.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_MP.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_MP";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_M.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_M.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_M";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_H.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_H.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_H";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_1.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_1.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_1";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_SPL.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_SPL.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_SPL";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_EM.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_EM.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_EM";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
			path = this.LevelLocation + this.selectionList.options[this.selectionList.value].text;
			path = path + "/Level-" + level + "_FM.xml";
			www = new WWW(path);
			yield return www;
			if (www.error == null)
			{
				this.txtMessage.text = "REPLACING : " + level;
				File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_FM.xml", www.text);
				this.txtReplacedLevel.text = this.txtReplacedLevel.text + "," + level + "_FM";
			}
			else
			{
				this.txtMessage.text = "ERROR : " + level;
			}
		}
		yield return new WaitForSeconds(0f * GamePlay.TimeDecreaseFactor);
		this.txtMessage.text = "REPLACE DONE";
		yield return new WaitForSeconds(0f * GamePlay.TimeDecreaseFactor);
	}

	public void OnReplaceButtonPressed(Button clickedButton)
	{
		// Input is blocked for half a second so that a double tap does not start two runs.
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
		if (this.inputFrom.text.Trim().Length > 0)
		{
			// int.Parse throws on text that is not a number. Blank fields keep the previous value.
			this.valueFrom = int.Parse(this.inputFrom.text.Trim());
		}
		if (this.inputTo.text.Trim().Length > 0)
		{
			this.valueTo = int.Parse(this.inputTo.text.Trim());
		}
		// The coroutine is started by name so that OnNegativeButtonPressed can stop it by name.
		// Each press starts another run alongside any run already going.
		base.StartCoroutine("ReplaceAllLevelsFromRemote");
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
		this.OnClose();
	}

	public void OnNegativeButtonPressed(Button clickedButton)
	{
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1, true);
		// The run halts at its next yield. Files that are already written stay in place.
		base.StopCoroutine("ReplaceAllLevelsFromRemote");
	}

	public void OnToggleValueChange(bool val)
	{
		GamePlayUI.enableSortFlow = val;
		// The flag is stored as 1 or 0, which is what OnEnable reads back.
		PlayerPrefs.SetInt("enableSortFlow", (!val) ? 0 : 1);
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
}
