using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CrossPromoBanner : MonoBehaviour
{
    public bool showOnStart;
    public float delay;
    public bool removeThisApp;
    public string bannerServerURL;
    protected string bannerAppURL;
    public Image uiBannerImg;
    public List<CrossGame> tempBase = new List<CrossGame>();

    protected Canvas CanvasBanner
    {
        get { return GetComponentInParent<Canvas>(); }
    }

    void Start()
    {
        if (showOnStart)
        {
            Show();
        }
        else
        {
            delay = -1;
        }
    }
    public void Show()
    {
        if (AMenu.off_ctr)
        {
            StartCoroutine("ShowBanner");
        }
    }
    IEnumerator ShowBanner()
    {
        string GameType = "Default";
#if UNITY_EDITOR
        GameType = "android";
#elif UNITY_IOS
            GameType = "ios";
#elif UNITY_ANDROID
        GameType = "android";
#endif
        yield return new WaitForSeconds(delay > 0 ? delay : 0.15f);

        string bannerServerURLFull = string.Empty;
        bannerServerURLFull += string.Format(bannerServerURL, GetCompanyName(), GameType);
        WWW wBanners = new WWW(bannerServerURLFull);
        yield return wBanners;
        if (!string.Equals(wBanners.text, string.Empty))
        {
            Init(wBanners.text);
            if (tempBase.Count == 0) yield break;
            int index = UnityEngine.Random.Range(0, tempBase.Count);
            WWW wBannerImg = new WWW(tempBase[index].img);
            yield return wBannerImg;
            uiBannerImg.sprite = Sprite.Create(wBannerImg.texture, new Rect(0.0f,0.0f, wBannerImg.texture.width, wBannerImg.texture.height), new Vector2(wBannerImg.texture.width / 2, wBannerImg.texture.height / 2));
            CanvasBanner.enabled = true;
            bannerAppURL = tempBase[index].GetUrl();           
        }
    }
    public void BtnBanner()
    {
        Debug.Log("OPEN " + bannerAppURL);
        Application.OpenURL(bannerAppURL);
        CanvasBanner.enabled = false;
    }

    void Init(string _txtFile)
    {
        tempBase = new List<CrossGame>();
        var cross = _txtFile.Split('\r', '\n');

        for (int i = 0; i < cross.Length; i++)
        {
            if (cross[i] != string.Empty)
            {
                var iCross = cross[i].Split(';', ',');
                tempBase.Add(new CrossGame(iCross[0], iCross[1], iCross.Length <= 2 ? string.Empty : iCross[2]));
            }
        }
        RemoveThis();
    }
    void RemoveThis()
    {
        if (removeThisApp)
        {
            string bundleId = Application.bundleIdentifier.ToLower();
            for (int i = 0; i < tempBase.Count; i++)
            {
                if (tempBase[i].bundle.Equals(bundleId))
                {
                    tempBase.Remove(tempBase[i]);
                    break;
                }
            }
        }
    }
    public struct CrossGame
    {
        public string img;
        public string bundle;
        public string iosId;
        public CrossGame(string _img, string _bundle, string _iosId = "")
        {
            img = _img;
            bundle = _bundle;
            iosId = _iosId;
        }
        public string GetUrl()
        {
            string url = string.Empty;
#if !UNITY_EDITOR && UNITY_IOS
            url = string.Format("itms-apps://itunes.apple.com/app/id{0}", iosId);
#else
            url = string.Format("market://details?id={0}", bundle);
#endif
            return url;
        }
    }
    public string GetCompanyName()
    {
        return Application.bundleIdentifier.Split('.')[1];
    }
}
