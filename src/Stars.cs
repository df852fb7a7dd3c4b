/*
 * Activates the first kolvo star objects, skips indexes past the array, and never deactivates any.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stars : MonoBehaviour
{
    public GameObject[] stars;

    public void setStars(int kolvo)
    {
        for (int i =0; i < kolvo; i++)
        {
            if(stars.Length > i)
                stars[i].SetActive(true);
        }
    }
}
