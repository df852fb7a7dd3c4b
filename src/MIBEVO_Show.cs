/*
 * Keeps one ad helper alive across scenes that can show a message panel with a close button and
 * counts down a timer toward ShowNow. Awake enforces the single instance, then finds the AdCanvas
 * child and its FakeMessageText and CloseButton children and hides the panel. PauseOn and PauseOff
 * freeze time and mute audio, remembering a pause that was already in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class MIBEVO_Show : MonoBehaviour
{
    public static event Action IncentivizedComplited;
    public static event Action IncentivizedIncomplited;

    private static bool first_time_shown = false;
    public bool show_on_first_run = false;

    public static MIBEVO_Show Instance;

    public bool show_on_timer = false;
    public float timer = 240f;
    private float timer_val;

    private bool isPause = false;
    private bool incentivized = false;
    
    private GameObject adCanvasGO;
    private Button fakeAdevertButton;
    private Text fakeAdevertText;

    public static bool IncentivizedAvailable { get { return !Instance.adCanvasGO.activeSelf; } }

    void Awake()
    {
        // A later copy destroys itself and returns before any setup, so only the first keeps the
        // panel wiring.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        InitializeInterstitial();
        InitializeIncentivized();
        
        timer_val = timer;

        if (EventSystem.current == null)
        {
            Debug.LogError("It seems that the scene doesn't have EventSystem.");
        }
        
        adCanvasGO = transform.FindChild("AdCanvas").gameObject;

        fakeAdevertText = adCanvasGO.transform.FindChild("FakeMessageText").GetComponent<Text>();
        fakeAdevertButton = adCanvasGO.transform.FindChild("CloseButton").GetComponent<Button>();
        fakeAdevertButton.onClick.AddListener(CloseFakeAd);
        // Hides the panel so it starts closed.
        CloseFakeAd();
    }

    private void ShowFakeAd(string message)
    {
        adCanvasGO.SetActive(true);
        fakeAdevertText.text = message;        
    }

    private void CloseFakeAd()
    {
        adCanvasGO.SetActive(false);
        PauseOff();
        // Only closing a rewarded showing pays, and once.
        if (incentivized && IncentivizedComplited != null) IncentivizedComplited();
        incentivized = false;
    }

    static void InitializeIncentivized()
    {
    }

    void InitializeInterstitial()
    {
    }

    void OnEnable()
    {
    }

    void PauseOn()
    {
        // Records that time was already frozen, other than by this panel itself, so PauseOff can
        // restore that pause; for example, a timeScale of 0 before PauseOn is still 0 after PauseOff.
        isPause = Time.timeScale == 0 && !adCanvasGO.activeSelf;

        Time.timeScale = 0;
        AudioListener.volume = 0;
    }

    void PauseOff()
    {
        Time.timeScale = 1;
        if (isPause)
        {
            Time.timeScale = 0;
            isPause = false;
        }

        AudioListener.volume = 1;
    }

    void Update()
    {
        if (!show_on_timer)
            return;

        // Counts down in scaled seconds, so a timeScale of zero halts the countdown.
        timer_val -= Time.deltaTime;

        if (timer_val <= 0)
            ShowNow();
    }

    public void ShowNow()
    {
        timer_val = timer;
        PauseOn();
        ShowFakeAd("Advertisement");
    }

    public void ShowIncentivized()
    {
        ShowNow();
        incentivized = true;
    }
}
