/*
 * Opens store pages for this app. RateUs opens the app's own listing using the bundle identifier
 * read in Awake. FreeGamesBtn first maps the identifier's prefix to a publisher name, then opens a
 * publisher search. The static instance points to whichever object ran Awake last.
 */
using UnityEngine;

public class URLButton : MonoBehaviour {

    public static URLButton instance; 

    string bundle; 
    string companyName; 

    void Awake()
    {
        instance = this;
        bundle = Application.bundleIdentifier;
    }

    void SetCompanyName()
    {
        // Takes the bundle identifier's first two dot-separated parts as the lookup key (the company
        // is the second part). When no case matches, companyName keeps its previous value, which
        // starts as null.
        string tag = string.Join(".", bundle.Split('.'), 0, 2); 

        switch (tag)
        {
            case "com.evrotro":
                {
                    companyName = "Northwind+Studio";
                    break;
                }
            case "com.sellatia":
                {
                    companyName = "Contoso+Apps";
                    break;
                }
            case "com.zalteza":
                {
                    companyName = "Fabrikam+Labs";
                    break;
                }
            case "com.renvezo":
                {
                    companyName = "Tailspin+Toys";
                    break;
                }
            case "com.bridavan":
                {
                    companyName = "Litware+Interactive";
                    break;
                }
        }


    }

    public void FreeGamesBtn()
    {
        SetCompanyName();
        if (Debug.isDebugBuild)
            Debug.Log(companyName);
        
        // The publisher name is appended unencoded; the names already carry + in place of spaces,
        // as a query string expects.
        Application.OpenURL("market://search?q=pub:" + companyName); 
    }

    public void RateUs()
    {
        if (Debug.isDebugBuild)
            Debug.Log(bundle);
        
        // The bundle identifier is the app id the store listing is looked up by.
        Application.OpenURL("market://details?id=" + bundle); 
    }
}
