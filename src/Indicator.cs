/*
 * Maps a value onto a UI Image's fill amount and raises a Panic flag when that value drops below
 * 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    public Image fill;

    float value;
    public float Value 
    {
        get 
        {
            return value; 
        }
        set
        {
            fill.fillAmount = value;
            this.value = value;

            // For example, 0.05 sets Panic to true, while 0.1 and above clear it.
            if (value < .1f)
                Panic = true;
            else
                Panic = false;
        }
    }

    bool panic;
    public bool Panic
    {
        get
        {
            return panic;
        }
        set
        {
            // An unchanged value returns early, so repeated sets are no-ops.
            if (panic == value)
                return;

            panic = value;
        }
    }
}
