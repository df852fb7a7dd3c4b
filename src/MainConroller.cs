/*
 * Runs one level scene. It publishes itself as the static Instance, initializes the object pool
 * and the bot controller in Awake, and in Start adjusts the UI and subscribes ShowWinMenu to the
 * task controller's MissionCompleted event. When the mission completes, ShowWinMenu pauses the
 * game, may unlock the next level, adds the reward, saves and shows the win menu. The
 * scene-changing methods save data or change the level index, unpause, and then load a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainConroller : MonoBehaviour 
{
	public static MainConroller Instance;
	public TaskController taskController;
	public  BotController botController;
	public GameObject player;
	public MonoPull pull;
	public WinScreen winMenu;

	public bool pause;

	void Awake()
	{
		// Assigned in Awake, so other components can reach Instance from their own Start or later.
		Instance = this;
		
		pull.Init();
		botController.Init();
	}
	
	// Use this for initialization
	void Start ()
	{
		// When AMenu.off_ctr is false, some buttons are hidden and one label is replaced. On
		// screens with an aspect ratio of 1.9 or wider, UI boxes also shrink and the game buttons
		// move up.
		if (!AMenu.off_ctr) {
			GameObject GUICanvas=GameObject.Find("GUICanvas");
			GUICanvas.transform.Find("PauseMenu/btnFreeGames").gameObject.SetActive(false);
			GUICanvas.transform.Find("Dialogs/WinMenu/btnRateUs").gameObject.SetActive(false);
			GUICanvas.transform.Find("Window/UpgradeBox/Upper/Revard/GoldIcon (1)").gameObject.SetActive(false);
			GUICanvas.transform.Find("Window/UpgradeBox/LeftPanel/UpgradeItem (1)/Name").GetComponent<Text>().text="攻击";
			float ratio=(float)Screen.width/(float)Screen.height;
			if (ratio>=1.9f) {
				// Example: at ratio 2.0 the scale is (1.9/2.0)*0.9 = 0.855, and at a height of
				// 1080 the buttons rise by (2.0/1.9)*1080*0.05 ≈ 56.8.
				float coefScale=(1.9f/ratio)*0.9f;
				GUICanvas.transform.Find("Window/Upper Buttons").localScale=new Vector3(coefScale,coefScale,1f);
				GUICanvas.transform.Find("Window/UpgradeBox").localScale=new Vector3(coefScale,coefScale,1f);
				GUICanvas.transform.Find("Window/MapBox").localScale=new Vector3(coefScale,coefScale,1f);
				GUICanvas.transform.Find("Window/StatBox").localScale=new Vector3(coefScale,coefScale,1f);

				float diff=(ratio/1.9f)*Screen.height*0.05f;
				GUICanvas.transform.Find("GameMenu/buttons/AttackButtonDown").localPosition+=new Vector3(0f,diff,0f);
				GUICanvas.transform.Find("GameMenu/buttons/AttackButton").localPosition+=new Vector3(0f,diff,0f);
				GUICanvas.transform.Find("GameMenu/buttons/JumpButton").localPosition+=new Vector3(0f,diff,0f);
			}
		}
		MIBEVO_Show.Instance.ShowNow();

		taskController.MissionCompleted += ShowWinMenu;
	}

	void ShowWinMenu()
	{
		StartCoroutine(DelayedAd());
		Control.control.SetPause(true);
		// Находим табличку на которой будет выведена информация о выполнении уровня
		if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30){
			PlayerData.highestLevel += 1;
		}
		Control.AddScore(taskController.currentTask.reward);
		PlayerData.instance.SaveData();
		winMenu.Show(taskController.currentTask.reward);
		// Вывод таблички
		
	}

	IEnumerator DelayedAd(){
		float elapsed = 0f;
		// Counts unscaled time so the delay still elapses while Time.timeScale is 0, as it is
		// after Pause.
		while (elapsed < 2f) {
			elapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		MIBEVO_Show.Instance.ShowNow();
	}

	/// <summary>
	/// Pause the current game
	/// </summary>
	public void Pause ()
	{
		Time.timeScale = 0f;
		pause = true;
		
	}

	/// <summary>
	/// Play the current game
	/// </summary>
	public void Play ()
	{
		Time.timeScale = 1f;
		pause = false;
        
	}

	/// <summary>
	/// Restart the current game
	/// </summary>
	public void Restart ()
	{
		MIBEVO_Show.Instance.ShowNow();
		PlayerData.instance.SaveData();
		Control.control.SetPause(false);
		// Time.timeScale persists across scene loads, so it is reset to 1 here to keep the new
		// scene from starting frozen.
		this.Play();
		SceneManager.LoadScene("suburbScene");
	}
	/// <summary>
	/// Go to the menu
	/// </summary>
	public void Menu ()
	{
		PlayerData.instance.SaveData();
		Control.control.SetPause(false);
		this.Play();
		SceneManager.LoadScene("menu");
	}

	/// <summary>
	/// Load the next level
	/// </summary>
	public void NextLevel ()
	{
		Control.control.SetPause(false);
		this.Play();
		// Incremented before saving so that the saved index matches the level about to load.
		PlayerData.missionLevel++;
		PlayerData.instance.SaveData();
		SceneManager.LoadScene("suburbScene");
	}

	[ContextMenu("LoadHigest")]
	public void LoadLast()
	{
		// Also callable from the component's context menu in the editor.
		PlayerData.missionLevel = PlayerData.highestLevel;
		SceneManager.LoadScene("suburbScene");
    }


    void OnDestroy ()
	{
	}
	
	public void PopupMessage (string message, Transform gameObjectTransform, Vector3 popupPosition, Color color)
	{
		InGamePopup popUp = pull.Pop ("Popup").GetComponent<InGamePopup> ();
		popUp.Show (gameObjectTransform.position, color, message, 0f);
		// Offsets the popup by popupPosition along the given transform's local axes.
		popUp.transform.Translate (popupPosition.x, popupPosition.y, popupPosition.z, gameObjectTransform);
	}

	public void OpenGameURL()
	{
		URLButton.instance.RateUs ();
	}

	public void OpenFreeGamesURL()
	{
		URLButton.instance.FreeGamesBtn ();
	}
}
