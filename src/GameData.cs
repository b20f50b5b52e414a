/*
 * Keeps player settings, score and credit in static fields that any script can read. Awake marks
 * the holding object to survive scene loads and calls load, which fills these fields from
 * PlayerPrefs. save writes them back and flushes PlayerPrefs to disk. Gun ownership is rebuilt
 * from separate keys, one per gun. The Android helpers call methods on the current Unity activity
 * and return 0 or an empty string on other platforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		load();
	}
	
	
	public static bool isFirstStart=false;
	public static bool isSound = true;
	public static bool isMusic = true;	
		
	public static int bestScore = 0;
	public static int earnedCredit = 0;
	public static int buyedCredit = 0;
	public static int usedCredit = 0;
	
	public static bool isSocialEnabled=false;
	public static bool isSocialLogin=false;
	
	public static ControlType controlType = ControlType.TILT;
	
	/// <summary>
	/// Computed once, when the class is first used: 1.6 divided by the screen aspect, so 1920x1080
	/// (aspect about 1.78) gives 0.9 and a 1.6 aspect gives exactly 1.
	/// </summary>
	public static float aspectCorrection = 1.6f/((float)Screen.width/(float)Screen.height);
	
	public static List<int> buyedGunList = new List<int>();
	public static int currentGunId=0;
	
	public static void load()
	{
		isSocialEnabled = (PlayerPrefs.GetInt("isSocialEnabled", 0) == 1) ? true : false;
		
		// Stored as the enum's integer value, and read as 0 when the key is absent.
		controlType = (ControlType)PlayerPrefs.GetInt("controlType", 0);
		// Sound and music count as on when their key is missing, and any stored value other than 0
		// also counts as on.
		isSound = (PlayerPrefs.GetInt("isSound", 1)==0)?false:true;
		isMusic = (PlayerPrefs.GetInt("isMusic", 1)==0)?false:true;
		
		bestScore = PlayerPrefs.GetInt("bestScore", 0);
		earnedCredit = PlayerPrefs.GetInt("earnedCredit", 0);
		buyedCredit = PlayerPrefs.GetInt("buyedCredit", 0);
		usedCredit = PlayerPrefs.GetInt("usedCredit", 0);
		
		loadBuyedGunList();
	}
	
	public static void save()
	{
		PlayerPrefs.SetInt("isSocialEnabled", isSocialEnabled?1:0);
		PlayerPrefs.SetInt("controlType", (int)controlType);
		PlayerPrefs.SetInt("isSound", isSound?1:0);
		PlayerPrefs.SetInt("isMusic", isMusic?1:0);
		
		PlayerPrefs.SetInt("bestScore", bestScore);
		PlayerPrefs.SetInt("earnedCredit", earnedCredit);
		PlayerPrefs.SetInt("buyedCredit", buyedCredit);
		PlayerPrefs.SetInt("usedCredit", usedCredit);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The balance is derived and never stored: earned 100 plus bought 50 minus used 30 gives 120.
	/// </summary>
	public static int getCredit()
	{
		return earnedCredit + buyedCredit - usedCredit;
	}
	
	public static void loadBuyedGunList()
	{
		buyedGunList.Clear();
		// Gun ids run from 0 to 5. Id 0 is always owned, and the others only when their
		// isGun{i}Buyed key is 1, such as isGun3Buyed for id 3. The list is cleared first, so
		// calling this again adds no duplicates.
		for(int i=0; i<6; i++)
		{
			if(i==0)
			{
				buyedGunList.Add(i);
			}
			else if(PlayerPrefs.GetInt("isGun" + i + "Buyed", 0)==1)
			{
				buyedGunList.Add(i);
			}
		}
	}
	
	public static int CallAndroidMethodCurrentActivity(string methodName, string param)
	{
		if(Application.platform==RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
			    // Reaches the running activity through Unity's player class and calls the named
			    // Java method with one string argument; the using blocks release both Java
			    // references afterwards.
			    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			    {
			        return jo.Call<int>(methodName, param);
			    }
			}
		}
		return 0;
	}
	
	public static string CallAndroidStringMethodCurrentActivity(string methodName, string param)
	{
		if(Application.platform==RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
			    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			    {
			        return jo.Call<string>(methodName, param);
			    }
			}
		}
		return string.Empty;
	}
	
	public static void trackEvent(string category, string action, string label, long value)
	{
		// Joins the four parts with '>', so ("ui", "tap", "play", 1) becomes "ui>tap>play>1"; the
		// int result is ignored, and off Android nothing is sent.
		GameData.CallAndroidMethodCurrentActivity("trackEvent", category+">"+action+">"+label+">"+value);
	}
}
