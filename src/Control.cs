/*
 * Central game-state hub shared through static members and the static control instance set in
 * Awake. It holds pause and jump flags, score, and clamped health and bazooka ammo. The health and
 * ammo setters raise HealthHasChanged and AmmoHasChanged to refresh the indicator and the ammo UI.
 * Health reaching zero calls GameOver, which pauses time, shows the lose menu and shows an ad two
 * real-time seconds later. Update drives the joystick only when no touch is on the right half of
 * the screen, and loads suburbScene once a fade finishes while Quit is set.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class Control : MonoBehaviour
{
    
    //Показывать джойстик
    public bool showJoyst = true;
    
    //Пауза
    public static bool Pause = false;
    //Прыжок
    public static bool Jump = false;
    //Очки
    public static int score = 0;
    
    private static bool block = true;
    /// <summary>
    /// Read once when the class's static fields initialize; the setters use PlayerData.maxHealth
    /// directly.
    /// </summary>
    public static int MAX_HEALTH = PlayerData.maxHealth;
    static int health = 100;

    
    public const int MAX_BAZOOKA_AMMO = 5;

    // Звуки 
    public AudioClip Butt;
    public AudioClip Toot;
    bool Quit = false;
    public ScreenFader screenFader;

    // Координаты кнопки 
    public static float x1;   // Координата по х кнопки
    public static float y1;   // Координата по у кнопки
    public float x11;         // Координата по х кнопки
    public float y11;         // Координата по у кнопки

    // Флаги
    bool in1 = false;
    // Объекты
    public GameObject LevelUp;                 // Объект взаимодействия с миссией и уровнем
    public UnityEngine.UI.Text coinsText = null;
    public GameObject bazookaButton;
    public GameObject bazooka;
    public Text ammoText;
    public GameObject tutorial;              // Туториал
    [Header("Sounds")]
    public string soundOnHit;
    public string soundOnAttack;
    public string soundOnJump;
    public GameObject LoseMenu;              // Меню проигрыша
    public GameObject LoseMenu2;              // Меню проигрыша
    public float dalayedGameOver;
    
    // Индикаторы: здоровья, сытости, энергии
    [SerializeField]
    private Indicator healthIndicator, satietyIndicator, energyIndicator;

    public static Control control;
    public Char_TP char_TP;

    private float timer;


    // HEALTH
    public static int Health
    {
        get
        {
            return health;
        }

        // Values above PlayerData.maxHealth clamp to it, and values at or below 0 become 0 and
        // call GameOver. For example, with a max of 100, setting 130 stores 100 and setting -5
        // stores 0. The change event fires in every case, so control must already be assigned.
        set
        {
            if (value > PlayerData.maxHealth)
            {
                health = PlayerData.maxHealth;
            }
            else if (value > 0)
            {   
                health = value;
            }
            else
            {
                health = 0;
                control.GameOver();
            }

            if (control.HealthHasChanged != null)
            {
                control.HealthHasChanged();
            }
        }
    }

    /// <summary>
    /// Negative amounts count as damage and play soundOnHit after the health change.
    /// </summary>
    public static void AddHP(int hp)
    {
        Health += hp;

        if (hp < 0)
        {
            AudioM.PlaySound(control.soundOnHit);
        }
    }

    // END HEALTH

    // BAZOOKA AMMO
    
    static int bazookaAmmo;
    public static int BazookaAmmo
    {
        get
        {
            return bazookaAmmo;
        }
        set
        {
            // Clamped to 0 through MAX_BAZOOKA_AMMO, e.g. 7 stores 5 and -1 stores 0.
            if (value > MAX_BAZOOKA_AMMO)
            {
                bazookaAmmo = MAX_BAZOOKA_AMMO;
            }
            else if (value > 0)
            {
                bazookaAmmo = value;
            }
            else
            {
                bazookaAmmo = 0;
            }

            if (control.AmmoHasChanged != null)
            {
                control.AmmoHasChanged();
            }
        }
    }
    public static void AddAmmo(int amount)
    {
        BazookaAmmo += amount;
    }

    private void LoseMessage()
    {
        SetPause(true);
        AudioM.PlaySound("game_over");
        LoseMenu.SetActive(true);
        // Setting this to 1 makes later GameOver calls do nothing, so the lose sequence runs once.
        dalayedGameOver = 1;
        StartCoroutine(DelayedAd());
    }
    IEnumerator DelayedAd()
    {
        float t = 0;

        // The wait counts unscaled time because SetPause has set timeScale to 0, and under that
        // WaitForSeconds would not finish.
        while (t < 2)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        Debug.Log("Ad");
            MIBEVO_Show.Instance.ShowNow();
    }
    public void GameOver()
    {
        if (dalayedGameOver == 0)
        {
            LoseMessage();
        }
    }

    /// <summary>
    /// Time-out ending that runs the same sequence as LoseMessage with LoseMenu2, without checking
    /// dalayedGameOver.
    /// </summary>
    public void GameOverTime()
    {
        SetPause(true);
        AudioM.PlaySound("game_over");
        LoseMenu2.SetActive(true);
        dalayedGameOver = 1;
        StartCoroutine(DelayedAd());
    }

    public System.Action HealthHasChanged;
    public System.Action AmmoHasChanged;
    public void Awake()
    {
        // control must be assigned before anything touches Health or BazookaAmmo, since their
        // setters dereference it.
        control = this;
        score = PlayerData.scores;
        health = PlayerData.maxHealth;
        control.healthIndicator.Value = health / (float)PlayerData.maxHealth;

        control.HealthHasChanged += ChangeHealthIndicator;
        control.AmmoHasChanged += ChangeAmmoText;

        // Setting ammo to 0 after subscribing runs ChangeAmmoText, which hides the bazooka button
        // and weapon at start.
        BazookaAmmo = 0;

        CheckTutorialCompletion();
    }

    private void ChangeAmmoText()
    {
        if (BazookaAmmo <= 0)
        {
            bazookaButton.SetActive(false);
            bazooka.SetActive(false);
        }
        else
        {
            bazookaButton.SetActive(true);
            bazooka.SetActive(true);
        }
        ammoText.text = BazookaAmmo + "/" + MAX_BAZOOKA_AMMO ;
    }


    void CheckTutorialCompletion()
    {
        // The Help preference reads 0 until it is set, so the tutorial appears only on the first
        // run.
        if (PlayerPrefs.GetInt("Help") == 0)
        {
            tutorial.SetActive(true);
            PlayerPrefs.SetInt("Help", 1);
        }
    }

    void ChangeHealthIndicator()
    {
        control.healthIndicator.Value = health / (float)PlayerData.maxHealth;
    }

    //Установка значений
    void Start()
    {
        Pause = false;
        Jump = false;
        Quit = false; 
    }

    void LateUpdate()
    {
        // x1 and y1 are zeroed after every frame unless in1 is true, and each unpaused Update
        // resets in1 to false.
        if (in1 == false)
        {
            x1 = 0; y1 = 0;
            
        }
    }

    void Update()
    {
        coinsText.text = score.ToString();
        if(!Pause)
        {
        	showJoyst = true;
		in1 = false;
		// Any touch still in progress on the right half of the screen hides the joystick for this
		// frame.
		foreach (Touch touch in Input.touches)
			{
				if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					if (touch.position.x > Screen.width/2)
					{
						showJoyst = false;
					}
				}

				
			}
		}
	

		// The scene change waits for the fader to report InEnd. Quit is cleared first so the load
		// is requested only once.
		if (screenFader.fadeState == ScreenFader.FadeState.InEnd && Quit == true)
		{
			Debug.Log("1234324545");
			Quit = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene("suburbScene");
		}
        //Джойстик двигается
        if (showJoyst == true)
        {
            JoystickTest.joy.UpdateC();
        }
    }
    public bool jumpNow = false;
    public void PlayerJump()
    {
        // Ignored while jumpNow is set; otherwise Char_TP picks up Jump on its next Update and
        // clears it.
        if (!jumpNow)
        {
            showJoyst = false;
            Jump = true;
        }
    }

    public void SetPause(bool pause)
    {
        if (pause == true)
        {
            showJoyst = false;
            Pause = true;
            screenFader.fadeState = ScreenFader.FadeState.Pause;
            // timeScale 0 freezes physics and scaled time. The player's audio is muted here and
            // restored to full volume on resume.
            Time.timeScale = 0;
            char_TP.audioSource.volume = 0;
        }
        else
        {
            showJoyst = false;
            Pause = false;
            Time.timeScale = 1;
            screenFader.fadeState = ScreenFader.FadeState.Out;
            char_TP.audioSource.volume = 1;
        }
    }

    //добавить очков игроку
	public static void AddScore(int amount)
    {
        score += amount;
        control.coinsText.text = score.ToString();
        // Saves after every score change. The first score while mission and player level are both
        // 0 raises the player level to 1 and saves again.
        PlayerData.instance.SaveData();
        if (PlayerData.missionLevel == 0 && PlayerData.playerLevel == 0)
        {
            PlayerData.playerLevel++;
            PlayerData.instance.SaveData();
        }
    }
    /// <summary>
    /// Instance wrapper around the static AddScore; the parameter hides the static score field.
    /// </summary>
    public void AddScores(int score)
    {
        AddScore(score);
    }
}
