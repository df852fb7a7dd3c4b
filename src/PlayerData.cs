/*
 * Holds player progress in static fields and keeps them in PlayerPrefs. Awake keeps the first
 * instance alive across scene loads and loads data once; any later copy destroys itself. A missing
 * "GoldCurrent" key is treated as a first run: defaults are set and saved at once. The key strings
 * must match exactly between LoadData and SaveData. missionLevel is never saved.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;
    public static int scores;
    public static int playerLevel; //maybe useless for this game
    public static int missionLevel;
    public static int highestLevel;
    public static int maxHealth;
    public static int lvlHealth;
    public static int attak1lvl;
    public static int attak2lvl;
    public static int attak3lvl;

    void Awake()
    {
        Debug.Log("LoadDefault");
        // Only the first instance loads data; later scene copies are destroyed before they can
        // overwrite the static fields.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            LoadData();
        }
        else if (instance != this) // if not uniquie
            Destroy(gameObject);
    }

    public void LoadData()
    {
        // Only "GoldCurrent" is checked, so the other keys are assumed to exist whenever it does.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
            return;
        }
        // GetInt returns 0 for any of these keys that is absent.
        scores = PlayerPrefs.GetInt("GoldCurrent");
        playerLevel = PlayerPrefs.GetInt("PlayerLevel");
        highestLevel = PlayerPrefs.GetInt("HigestLevel");
        maxHealth = PlayerPrefs.GetInt("MaxHealth");
        attak1lvl = PlayerPrefs.GetInt("Attak1lvl");
        attak2lvl = PlayerPrefs.GetInt("Attak2lvl");
        attak3lvl = PlayerPrefs.GetInt("Attak3lvl");
        lvlHealth = PlayerPrefs.GetInt("LvlHealth");
    }

    private void LoadDefault()
    {
        scores = 0;
        playerLevel = 1;
        highestLevel = 1;
        Debug.Log("LoadDefault");
        maxHealth = 100;
        lvlHealth = 0;
        attak1lvl = 1;
        attak2lvl = 1;
        attak3lvl = 1;
        // Saving right away means the next launch takes the LoadData path.
        SaveData();
    }

    public void SaveData()
    {
        // Gold always comes from Control.score, so the 0 assigned in LoadDefault is replaced by
        // Control.score before saving.
        scores = Control.score;
        PlayerPrefs.SetInt("GoldCurrent", Control.score);
        PlayerPrefs.SetInt("PlayerLevel", playerLevel);
        PlayerPrefs.SetInt("HigestLevel", highestLevel);
        PlayerPrefs.SetInt("MaxHealth", maxHealth);
        PlayerPrefs.SetInt("Attak1lvl", attak1lvl);
        PlayerPrefs.SetInt("Attak2lvl", attak2lvl);
        PlayerPrefs.SetInt("Attak3lvl", attak3lvl);
        PlayerPrefs.SetInt("LvlHealth", lvlHealth);
        // Save writes the changes to disk instead of leaving them to application exit.
        PlayerPrefs.Save();
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        // All keys are removed, so the next LoadData on a fresh instance falls back to the
        // defaults.
        PlayerPrefs.DeleteAll();
    }
}
