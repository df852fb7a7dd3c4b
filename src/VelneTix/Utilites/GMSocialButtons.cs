/*
 * Wires the privacy-policy button and two share buttons so that each opens a web page when
 * pressed. Start reads the app's bundle identifier first, and all three URL builders depend on it.
 * The privacy page is chosen from a fixed set by the bundle's company part. Both share
 * links point at the app's store page, built from that same bundle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VelneTix.Utilites
{
    public class GMSocialButtons : MonoBehaviour
    {
        private const string IOS_URL_CONSTANT_PART = "https://itunes.apple.com/ru/app/id";
        private const string ANDROID_URL_CONSTANT_PART = "https://play.google.com/store/apps/details?id=";

        [Tooltip("Ссылка на приложение для iOS")]
        public string ios_identifier;
        [Tooltip("Заголовок приложения")]
        public string title;
        [Tooltip("Описание приложения")]
        public string description;

        [Header("Button refs")]
        public Button facebookButton;
        public Button vkButton;
        public Button privacyButton;

        private string bundle;
        private string privacyButtonURL;

        void Start()
        {
            // This must run before any of the URL builders, since all three read bundle.
            bundle = Application.bundleIdentifier;

            SetUpButton(privacyButton, GetPrivacyURL());

            SetUpButton(facebookButton, GetFacebookURL());

            SetUpButton(vkButton, GetVkURL());
        }

        /// <summary>
        /// The url is captured by the listener here, so later edits to title or description don't
        /// change a button that is already set up.
        /// </summary>
        private void SetUpButton(Button button, string url)
        {
            
            button.onClick.AddListener(delegate
            {
                Application.OpenURL(url);
            });
        }

        private string GetVkURL()
        {
            // Optional parts are appended only when non-empty; with title "Zebra" and no
            // description, the result ends in "&title=Zebra".
            string temp = "http://vkontakte.ru/share.php?";
            temp += "url=" + ANDROID_URL_CONSTANT_PART + bundle;
            if (!string.IsNullOrEmpty(title))
            {
                temp += "&title=" + Uri.EscapeDataString(title);
            }
            if (!string.IsNullOrEmpty(description))
            {
                temp += "&description=" + Uri.EscapeDataString(description);
            }
            return temp;
        }

        private string GetFacebookURL()
        {
            string temp = "http://m.facebook.com/sharer.php?u=";
            temp += ANDROID_URL_CONSTANT_PART + bundle;
            return temp;
        }

        private string GetPrivacyURL()
        {
            // The bundle's first two parts (the company), to at most 15 characters, pick the page;
            // an unknown company logs an error and the button is wired to an empty string.
            string company = string.Join(".", bundle.Split('.'), 0, 2);
            switch (company.Substring(0, Math.Min(company.Length, 15)))
            {
                case "com.gamemaveric": 
                    return "http://studio-main.example/privacy/";
                case "com.wildanimals": 
                    return "http://studio-alpha.example/privacy/";
                case "com.blockygames": 
                    return "http://studio-beta.example/privacy/";
                case "com.renvezo":
                    return "http://studio-gamma.example/privacy/";
                case "com.jackpotgame":
                    return "http://studio-delta.example/privacy/";
                default:
                    Debug.LogError("VelneTix.Utilites.GMSocialButtons: Unknown account");
                    return String.Empty;
            }
        }
    }
}
