/*
 * Bridges the game to Android native classes through one persistent component. CreateInstance
 * builds it, reads a flag from a native class into ads_ctr, looks up the SDK class (and the ad
 * class only if off_ctr is already true), then asks the SDK to run patchOrder. Purchase calls send
 * an item id along with its price and label from the lookup tables below, and payment and ad
 * callbacks turn item ids into toast messages. Most state is static. The ad and SDK wrappers stay
 * null when they are not set up, and their callers then do nothing.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Internal/AMenu")]
public class AMenu : MonoBehaviour
{
	public static AMenu mInstance;

	public static bool mRayDebug;

	public static Rect windowRect;

	public static bool XGQIsOk;

	public static bool XGQIsShow;

	public static Texture2D Bg3DM;

	/// <summary>
	/// Starts loading the image from the streaming assets folder as soon as the class is
	/// initialised.
	/// </summary>
	public static WWW BgwqWww = new WWW(Application.streamingAssetsPath + "/reward_btn.png");

	public static GUIStyle Bg3DMsy = new GUIStyle();

	public static string[] Bg3DMText;

	public static float[] Bg3DMA;

	public static float Bg3DMEndTime = 20f;

	public static float sttime;

	public static bool showLibao;

	public static int current_ID;

	public static bool donotHidePanelOnYes = false;

	public static int current_reward_type = 0;

	public static bool ads_ctr = false;

	public static bool exit_ctr = false;

	public static bool off_ctr = false;

	public static bool iap_ctr;

	private AndroidJavaClass jc_ad;

	private AndroidJavaClass jc_sdk;

	public static bool isFirstRun;

	public static bool isFirst = true;

	public Texture libaoTexture;

	public static bool holdToAmmoFill = true;

	/// <summary>
	/// Sets up the shared label style once, before any static member is used.
	/// </summary>
	static AMenu()
	{
		AMenu.Bg3DMsy.fontSize = 18;
		AMenu.Bg3DMsy.normal.textColor = Color.white;
		AMenu.Bg3DMsy.alignment = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Runs its setup only while no instance exists, so repeated calls keep one object, and
	/// DontDestroyOnLoad keeps that object across scene loads.
	/// </summary>
	public static void CreateInstance()
	{
		if (AMenu.mInstance == null)
		{
			GameObject menuObject = new GameObject("AMenu");
			AMenu.mInstance = menuObject.AddComponent<AMenu>();
			UnityEngine.Object.DontDestroyOnLoad(menuObject);

			sttime = Time.realtimeSinceStartup;
			if (new AndroidJavaClass("com.lanvaVia.decode").CallStatic<int>("getNumber", new object[0]) == 0)
			{
				ads_ctr = true;
			}
			else
			{
				ads_ctr = false;
			}
			// off_ctr starts false, so jc_ad stays null unless that flag is set beforehand, and
			// every ad method then returns without calling Java.
			if (off_ctr)
			{
				AMenu.mInstance.jc_ad = new AndroidJavaClass("com.ads.ADApplication").GetStatic<AndroidJavaClass>("AdMangerClazz");
			}
			AMenu.mInstance.jc_sdk = new AndroidJavaClass("com.ads.ADApplication").GetStatic<AndroidJavaClass>("SDKManagerClazz");
			AMenu.exit_ctr = true;
			AMenu.iap_ctr = true;
			// Must come after the jc_sdk assignment, because patchOrder does nothing while jc_sdk
			// is null.
			AMenu.mInstance.patchOrder();
		}
	}

	public static void LogString(string text)
	{
		Debug.Log(text);
		// Also writes the text to the Android log at error level under a fixed tag.
		new AndroidJavaClass("android.util.Log").CallStatic<int>("e", new object[]
		{
			"hawk",
			text
		});
	}

	public void Start()
	{
	}

	public void Update()
	{
	}

	public void OnGUI()
	{
		this.DrawTranslator();
		this.DrawXGQ();
	}

	public void DrawTranslator()
	{
	}

	public void DrawXGQ()
	{
	}

	public void showDialogRevive()
	{
	}

	public void showDialogAddAmmo()
	{
	}

	public void showDialogNotEnoughAmmo()
	{
	}

	public void showDialogFreeGem()
	{
	}

	public void onRewardFailed()
	{
	}

	public void onRewardHodePannelOnly()
	{
	}

	/// <summary>
	/// Hands the id, price and label to the native pay call; for example, com.iap.money400 sends 12
	/// and its 2500 label, while an unknown id sends the default price 6 and a null label.
	/// </summary>
	public void showDialogBuyGem(string itemId)
	{
		if (this.jc_sdk != null)
		{
			this.jc_sdk.CallStatic("pay", new object[]
			{
				itemId,
				this.getPrice(itemId),
				this.getHint(itemId)
			});
		}
	}

	public string getHint(string itemId)
	{
		if (itemId.Equals("com.iap.money100"))
		{
			return "5点技能点";
		}
		if (itemId.Equals("com.iap.free25"))
		{
			return "300钻石";
		}
		if (itemId.Equals("com.iap.money200"))
		{
			return "1000钻石";
		}
		if (itemId.Equals("com.iap.money400"))
		{
			return "2500钻石";
		}
		if (itemId.Equals("com.iap.money800"))
		{
			return "5500钻石";
		}
		if (itemId.Equals("com.iap.money1600"))
		{
			return "20000钻石";
		}
		return null;
	}

	public bool getRateResult()
	{
		return false;
	}

	public bool getRatePause()
	{
		return false;
	}

	public bool getRateBuy()
	{
		return false;
	}

	public void showDialogReviveVoppo()
	{
	}

	public bool isReview()
	{
		return AMenu.ads_ctr;
	}

	public void showExit()
	{
		if (this.jc_sdk != null)
		{
			this.jc_sdk.CallStatic("exit", new object[0]);
		}
	}

	/// <summary>
	/// With an id that getHint does not know, the label is null and the toast shows only the
	/// prefix.
	/// </summary>
	public void onRewardSuccess(string itemId)
	{
		AMenu.showToast("获得" + this.getHint(itemId));
	}

	/// <summary>
	/// Ids not listed here, including com.iap.money100 and com.iap.free25, fall through to 6.
	/// </summary>
	public int getPrice(string itemId)
	{
		if (itemId.Equals("com.iap.money200"))
		{
			return 6;
		}
		if (itemId.Equals("com.iap.money400"))
		{
			return 12;
		}
		if (itemId.Equals("com.iap.money800"))
		{
			return 30;
		}
		if (itemId.Equals("com.iap.money1600"))
		{
			return 98;
		}
		return 6;
	}

	public void showDialogAdsGem(string itemId)
	{
	}

	/// <summary>
	/// Allows five uses per day. When the stored date matches today, it compares the stored count
	/// with 5; otherwise it resets the count to 0 and returns true without writing a new date.
	/// </summary>
	public static bool IsFreeGemAevalible()
	{
		if (PlayerPrefs.GetString("free_gem_25_date", "").Equals(AMenu.getTodayDate()))
		{
			return PlayerPrefs.GetInt("free_gem_25", 0) < 5;
		}
		PlayerPrefs.SetInt("free_gem_25", 0);
		return true;
	}

	public string getPriceStr(string itemId)
	{
		return this.getPrice(itemId) + "元";
	}

	public int getGemNum(string itemId)
	{
		if (itemId.Equals("com.iap.money200"))
		{
			return 1000;
		}
		if (itemId.Equals("com.iap.money400"))
		{
			return 2500;
		}
		if (itemId.Equals("com.iap.money800"))
		{
			return 5500;
		}
		if (itemId.Equals("com.iap.money1600"))
		{
			return 20000;
		}
		// Unlisted ids, com.iap.money100 among them, get 300.
		return 300;
	}

	public void onPaySuccess(string itemId)
	{
		this.onRewardSuccess(itemId);
	}

	public void onPayFailed(string itemId)
	{
	}

	public void onPayCancelled(string itemId)
	{
	}

	/// <summary>
	/// Expects at least three comma-separated fields, or the indexing throws. Only the second field
	/// is used, so 3,10,0 grants the com.iap.free25 reward and 3,11,0 the com.iap.money100 one; a
	/// field that fails to parse becomes 0.
	/// </summary>
	public void onAdReward(string strParams)
	{
		string[] parts = strParams.Split(new char[]
		{
			','
		});
		int first = -1;
		int second = -1;
		int third = -1;
		int.TryParse(parts[0], out first);
		int.TryParse(parts[1], out second);
		int.TryParse(parts[2], out third);
		if (second == 10)
		{
			this.onRewardSuccess("com.iap.free25");
		}
		if (second == 11)
		{
			this.onRewardSuccess("com.iap.money100");
		}
	}

	public void showInterstitial(int adfrom, int adindex)
	{
		if (this.jc_ad != null)
		{
			this.jc_ad.CallStatic("showIAd", new object[]
			{
				adfrom,
				adindex
			});
		}
	}

	public void showVideo(int adfrom, int adindex)
	{
		if (this.jc_ad != null)
		{
			this.jc_ad.CallStatic("showVideoAd", new object[]
			{
				adfrom,
				adindex
			});
		}
	}

	public void showBanner(int arg0, int arg1)
	{
		if (this.jc_ad != null)
		{
			this.jc_ad.CallStatic("initBanner", new object[]
			{
				arg0,
				arg1
			});
		}
	}

	public void addListener()
	{
	}

	public void patchOrder()
	{
		if (this.jc_sdk != null)
		{
			this.jc_sdk.CallStatic("patchOrder", new object[0]);
		}
	}

	public static bool debugRaycast
	{
		get
		{
			return AMenu.mRayDebug;
		}
		set
		{
			AMenu.mRayDebug = value;
			// Setting it true during play creates the singleton; setting it false leaves an
			// existing one in place.
			if (value && Application.isPlaying)
			{
				AMenu.CreateInstance();
			}
		}
	}

	public static void showToast(object str)
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext", new object[0]);
		// Android toasts must be created on the UI thread, so the work is queued with
		// runOnUiThread, and the closure captures the context and the Toast class.
		activity.Call("runOnUiThread", new object[]
		{
			new AndroidJavaRunnable(delegate()
			{
				AndroidJavaObject text = new AndroidJavaObject("java.lang.String", new object[]
				{
					str.ToString()
				});
				Toast.CallStatic<AndroidJavaObject>("makeText", new object[]
				{
					context,
					text,
					Toast.GetStatic<int>("LENGTH_SHORT")
				}).Call("show", new object[0]);
			})
		});
	}

	public static string getTodayDate()
	{
		// Local date as eight digits, the form the daily counters compare against.
		return DateTime.Today.ToString("yyyyMMdd");
	}

	public void hideBanner()
	{
		if (this.jc_ad != null)
		{
			this.jc_ad.CallStatic("hideBanner", new object[0]);
		}
	}

	/// <summary>
	/// Same daily rule as IsFreeGemAevalible, using its own keys.
	/// </summary>
	public static bool IsFreeSPAevalible()
	{
		if (PlayerPrefs.GetString("free_sp_date", "").Equals(AMenu.getTodayDate()))
		{
			return PlayerPrefs.GetInt("free_sp", 0) < 5;
		}
		PlayerPrefs.SetInt("free_sp", 0);
		return true;
	}
}
