/*
 * Shows the current task's progress and special name in two text fields once a mission level is
 * set, and otherwise hides its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MissionProgText : MonoBehaviour {

    public Text text1;
    public Text mission;

    void Start () {
        if(PlayerData.missionLevel == 0)
            this.gameObject.SetActive(false);
        else {
            text1.text = MainConroller.Instance.taskController.progress.ToString();
            mission.text = MainConroller.Instance.taskController.currentTask.special_name; 
        }
    }
}
