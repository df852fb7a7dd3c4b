/*
 * Full-screen fade over the game, on the Image beside it: In moves its alpha to opaque and then
 * reports InEnd, Out moves it back to clear, and Pause holds it at a dim overlay. It runs on
 * unscaled time, because the pause sets timeScale to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{
    public enum FadeState { In, InEnd, Out, Pause }

    public FadeState fadeState = FadeState.Out;
    public float fadeSpeed = 2f;
    public float pauseAlpha = 0.5f;
    private Image fadeImage;

    void Awake()
    {
        fadeImage = GetComponent<Image>();
    }

    void Update()
    {
        Color color = fadeImage.color;
        float step = fadeSpeed * Time.unscaledDeltaTime;
        switch (fadeState)
        {
            case FadeState.In:
                color.a = Mathf.MoveTowards(color.a, 1f, step);
                if (color.a >= 1f) fadeState = FadeState.InEnd;
                break;
            case FadeState.Out:
                color.a = Mathf.MoveTowards(color.a, 0f, step);
                break;
            case FadeState.Pause:
                color.a = Mathf.MoveTowards(color.a, pauseAlpha, step);
                break;
        }
        fadeImage.color = color;
    }
}
