/*
 * Runs the upgrade shop, where coins in Control.score buy health and attack levels stored in
 * PlayerData. Each purchase checks the price, deducts it, raises the level, saves, and then
 * refreshes the prices, stars and coin text. A rewarded ad grants 150 coins through an event the
 * panel listens to only while enabled, and the Earn button is enabled only when an ad is
 * available.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour
{
    public Button Earn;
    public GameObject healthGoldButton;
    public GameObject Attak1GoldButton;
    public GameObject Attak2GoldButton;
    public Text healthGold;
    public Text Attak1;
    public Text Attak2;
    public Text coinText;
    public Stars star1;
    public Stars star2;
    public Stars star3;

    public GameObject attackbutton2;

    // Use this for initialization
    void Start()
    {

        // Prices and stars are filled once on start; after that, only purchases refresh them.
        SetGoldsText();
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable credits rewards only while the shop is
        // open and never attaches GiveReward twice.
        MIBEVO_Show.IncentivizedComplited += GiveReward;
    }

    void GiveReward()
    {
        Control.score += 150;
        PlayerData.instance.SaveData();
        coinText.text = Control.score.ToString();
    }

    void OnDisable() {
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    void Update()
    {
        // Polled every frame, because ad availability can change at any time.
        Earn.interactable = MIBEVO_Show.IncentivizedAvailable;
    }

    public void EarnButton()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    public void SetGoldsText()
    {
        // The data is saved before it is loaded, and every purchase path has already saved before
        // calling this.
        PlayerData.instance.SaveData();
        PlayerData.instance.LoadData();
        // Health price grows by 30 per level: at lvlHealth 2 it is 200 + 60 = 260.
        healthGold.text = (200 + PlayerData.lvlHealth * 30).ToString();
        healthGoldButton.gameObject.SetActive(true);
        star1.setStars(PlayerData.lvlHealth);
        Attak1.text = (250 + PlayerData.attak1lvl * 50).ToString();
        // setStars lights nothing for zero or negative counts, so attack stars show one fewer than
        // the stored level.
        star2.setStars(PlayerData.attak1lvl-1);
        if (PlayerData.attak2lvl <= 0)
        { Attak2.text = (500).ToString(); }
        else { attackbutton2.SetActive(true); Attak2.text = (PlayerData.attak2lvl <= 1 ? 500 : 500 + PlayerData.attak2lvl * 70).ToString(); }
        star3.setStars(PlayerData.attak2lvl - 1);
        coinText.text = Control.score.ToString(); 
    }

    public void UpHealth()
    {
        // Each health level adds 10 to maxHealth.
        if (Control.score >= 200 + PlayerData.lvlHealth * 30)
        {
            Control.score -= (200 + PlayerData.lvlHealth * 30); PlayerData.maxHealth += 10; PlayerData.lvlHealth++;
            PlayerData.instance.SaveData();
            SetGoldsText();
        }
    }

    public void UpAttak1()
    {
        if(Control.score >= 250 + PlayerData.attak1lvl * 50)
        {
            Control.score -= (250 + PlayerData.attak1lvl * 50); PlayerData.attak1lvl++;
            PlayerData.instance.SaveData();
            SetGoldsText();
        }
    }

    public void UpAttak2()
    {
        // The first two levels cost a flat 500. After that the price is 500 + level × 70, so at
        // attak2lvl 2 it is 640.
        if(PlayerData.attak2lvl <= 1)
        {
            if (Control.score >= 500)
            {
                Control.score -= 500;
                PlayerData.attak2lvl++;
                PlayerData.instance.SaveData();
                SetGoldsText();

            }
        }
        else
        {
            if (Control.score >= 500 + PlayerData.attak2lvl * 70)
            {
                Control.score -= (500 + PlayerData.attak2lvl * 70); PlayerData.attak2lvl++;
                PlayerData.instance.SaveData();
                SetGoldsText();
            }
        }
    }

    public void UpAttak3()
    {
        // The first two levels cost a flat 700. After that the price is 400 + level × 100, so at
        // attak3lvl 3 it is 700.
        if (PlayerData.attak3lvl <= 1)
        {
            if (Control.score >= 700)
            {
                Control.score -= 700;
                PlayerData.attak3lvl++;
                PlayerData.instance.SaveData();
                SetGoldsText();

            }
        }
        else
        {
            if (Control.score >= 400 + PlayerData.attak3lvl * 100)
            {
                Control.score -= (400 + PlayerData.attak3lvl * 100); PlayerData.attak3lvl++;
                PlayerData.instance.SaveData();
                SetGoldsText();
            }
        }
    }

}
