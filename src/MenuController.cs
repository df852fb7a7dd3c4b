/*
 * Runs the menu's mode and level selection, and handles exiting with the back key. Buttons set
 * gameRegime. OnSceneChonsen stores the scene name and either opens the level grid in Missions
 * mode or loads the scene at once with mission level 0. OpenLevels unlocks buttons from
 * PlayerData.highestLevel. Update polls Escape every frame, either handing off to AMenu's exit
 * screen or asking for a second press within 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MenuController : MonoBehaviour
{

    public Sprite lvl_opened;
    public Sprite lvl_completed;
    public Button[] lvl_buttons;
    public GameObject levelsContainer;
    [SerializeField]
    private bool openAllLevels;
    public GameObject loadingScreen;
    public Image[] levelLockImages;
    public GameObject[] lvlText;
    public GameRegime gameRegime = GameRegime.Free;
    public string levelName = string.Empty;
    /// <summary>
    /// Set while the window for a second back press is open.
    /// </summary>
    private bool IsTiming;//是否正在计时
    /// <summary>
    /// Holds the Time.time of the first back press; 0 means no press is pending.
    /// </summary>
    private float CountDown;//计时的具体值
   

    public void SetGameRegimeFree()
    {
        gameRegime = GameRegime.Free;
    }

    public void SetGameRegimeMissions()
    {
        gameRegime = GameRegime.Missions;
    }

    void Start()
    {
        // GameObject.Find returns only active objects, so both must be active when this runs.
        if (!AMenu.off_ctr)
        {
            GameObject.Find("SocialButtonsCanvas").SetActive(false);
            GameObject.Find("btnFreeGames").SetActive(false);
        }
    }
    
    public void OnSceneChonsen(string sceneName)
    {
        levelName = sceneName;
        if (gameRegime == GameRegime.Missions)
        {
            OpenLevels();
            levelsContainer.SetActive(true);
        }
        else
        {
            // Free mode skips the grid and always loads mission level 0.
            LoadLevel(0, sceneName);
        }
    }

    public void OpenLevels()
    {
        //отрисовать уровни
        int highLevel;
        if (openAllLevels)
            highLevel = 30;
        else
            highLevel = PlayerData.highestLevel;

        // With highestLevel 3, buttons 0 to 2 are unlocked with the completed sprite; the next
        // lines then mark button 2 as the open one.
        for (int i = 0; i < highLevel; i++)
        {
            lvl_buttons[i].interactable = true;
            lvl_buttons[i].GetComponent<Image>().sprite = lvl_completed;
            levelLockImages[i].enabled = false;
            lvlText[i].SetActive(true);
        }
        // A stored highest level of 0 is raised to 1, so the index below is 0, not -1.
        if (PlayerData.highestLevel - 1 < 0)
            PlayerData.highestLevel += 1;
        lvl_buttons[PlayerData.highestLevel - 1].interactable = true;
        lvl_buttons[PlayerData.highestLevel - 1].GetComponent<Image>().sprite = lvl_opened;

    }

    public void LoadLevel(int lvl)
    {
        // This one-argument overload fits a UI button event and reuses the scene stored by
        // OnSceneChonsen.
        LoadLevel(lvl, levelName);
    }

    public void LoadLevel(int lvl, string scene)
    {
        loadingScreen.SetActive(true);
        // missionLevel is set before the load so the next scene can read it from the static field.
        PlayerData.missionLevel = lvl;

        SceneManager.LoadScene(scene);
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
    }

    public void LoadFreeGamesURL()
    {
        Debug.Log("FreeGamesURL");
        URLButton.instance.FreeGamesBtn();
    }
    public void RateUsURL()
    {
        Debug.Log("GameURL");
        URLButton.instance.RateUs();
    }
	
    void Update()
    {
        EixtDetection();
    }

    private void EixtDetection()
    {
        //Если点击了安卓机返回按键
        //点击退出键退出程序
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AMenu.exit_ctr)
            {
                //账号id开启了退出插屏
                AMenu.mInstance.showExit();
            }
            else
            {
                // The first press records the time and shows a toast, and a second press while
                // CountDown is non-zero quits.
                if (CountDown == 0)
                {
                    CountDown = Time.time;
                    IsTiming = true;
                    AMenu.showToast("再次点击返回键退出游戏");
                }
                else
                {
                    Application.Quit();
                }
            }

        }
        // A press at 10.0 s followed by one at 11.5 s quits; once more than 2 s pass, CountDown
        // resets and the next press counts as a first one again.
        if (IsTiming && (Time.time - CountDown > 2))
        {
            //判定为2s后出现提示时，两次点击有效
            CountDown = 0;
            IsTiming = false;
        }
    }
}
