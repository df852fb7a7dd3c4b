/*
 * Shows a message in a UI Text, fades it out over nine seconds and then hides it; alpha is the
 * remaining fraction, so 4.5 s in it is 0.5.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
	[SerializeField]
	private Text textMessage;

	private void Start()
	{
		textMessage.gameObject.SetActive(false);
	}

	public void ShowText(string text)
	{
		textMessage.text = text;
		StartCoroutine(ShowTextFading(textMessage, Color.white, 9f));
	}

	public void ShowText(string text, Text textContainer)
	{
		textContainer.text = text;
		StartCoroutine(ShowTextFading(textContainer, Color.white, 9f));
	}

	private IEnumerator ShowTextFading(Text text, Color textColor, float fadeDuration)
	{
		text.gameObject.SetActive(true);
		text.color = textColor;
		float totalDuration = fadeDuration;
		while (fadeDuration > 0f)
		{
			yield return null;
			// Reactivated each frame so that a message shown before Start, which hides the text,
			// still appears.
			text.gameObject.SetActive(true);
			fadeDuration -= Time.deltaTime;
			textColor.a = fadeDuration / totalDuration;
			text.color = textColor;
		}
		text.gameObject.SetActive(false);
	}
}
