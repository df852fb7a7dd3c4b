/*
 * Shows the current mission level in a UI text once at start.
 */
using UnityEngine;
using UnityEngine.UI;




public class DebugTextlvl : MonoBehaviour
{

    public Text text;
    void Start()
    {
        text.text = PlayerData.missionLevel.ToString();

    }
    void Update()
    {

    }

}
