/*
 * Hides the second attack button on start unless the saved PlayerData.attak2lvl is at least 1.
 */
using UnityEngine;

public class AttackButton : MonoBehaviour
{
    public GameObject but2;

    void Start()
    {
        PlayerData.instance.LoadData();
        if (PlayerData.attak2lvl < 1)
        {
            but2.SetActive(false);
        }
    }

    void Update()
    {
        
    }
}
