/*
 * Fills the stats panel on Start and on each Show call. Show activates the panel, writes
 * Control.Health and the current task's special_name, and recolors b2 once attak2lvl is above
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticBox : MonoBehaviour
{
    public Text level;
    public Text health;
    public Text energy;
    public Text hunger;
    public Text mission;
    
    public Image b2;

    void Start()
    {
        Show();
    }

    public void Show()
    {
        if (PlayerData.attak2lvl > 0)
        {
            b2.color = new Color(255, 255, 255);
        }
        gameObject.SetActive(true);
        health.text = Control.Health.ToString();
        mission.text = MainConroller.Instance.taskController.currentTask.special_name;
    }
}
