/*
 * Shows the win panel and counts the displayed reward up from zero. Show pauses play, plays a
 * sound, stores the reward and prints the full amount at once. AE_ShowMoney then starts the
 * count-up, which restarts the text from 0 and ends on the exact reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WinScreen : MonoBehaviour 
{
    public Text money;
    public Animator anim;

    int reward;

    float money_anim_time = 1.0f;

    [ContextMenu("Show")]
	public void Show(int reward)
    {
        MainConroller.Instance.Pause();
        
        gameObject.SetActive(true);

        AudioM.PlayA("event");
        this.reward = reward;
        money.text = reward.ToString();
    }

    public void AE_ShowMoney()
    {
        StartCoroutine("cr_MoneyTick");
    }

    IEnumerator cr_MoneyTick()
    {
        float time = 0;
        int displayed_money = 0;

        while(time < money_anim_time)
        {   
            float t = time / money_anim_time;

            // For a reward of 500 at 0.4 s of a 1 s animation, t is 0.4 and the text shows 200.
            displayed_money = (int)(reward * t);
            money.text = displayed_money.ToString();

            // Unscaled time keeps the count moving even when Time.timeScale is 0.
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        // The loop stops before t reaches 1, so the exact value is written here.
        money.text = reward.ToString();
    }
}
