/*
 * Asks the Android activity whether an ad video is available and plays it. A result of "1" passed
 * to isVungleVideoWatched grants 500 credits, saves and raises OnVideoWatched.
 */
using UnityEngine;

public class VungleHelper : MonoBehaviour {

    public delegate void VungleAction();
    public static event VungleAction OnVideoWatched;

	void Awake () {
        
	}

    public static bool isAdAvailable()
    {
        // Any native result other than 1 counts as unavailable.
        return (GameData.CallAndroidMethodCurrentActivity("isVungleAdVideoAvailable",string.Empty) == 1 ? true : false);
    }

    void isVungleVideoWatched(string res) {
        if (res.Equals("1"))
        {
            GameData.earnedCredit += 500;
            GameData.save();
            if (OnVideoWatched != null) OnVideoWatched();
            Debug.Log("Vungle Video Watched");
        }
        else {
            Debug.Log("Vungle Video Dismissed");
        }
    }
    public static void playAd() {
        GameData.CallAndroidMethodCurrentActivity("showVungleAdVideo", string.Empty);
    }

}
