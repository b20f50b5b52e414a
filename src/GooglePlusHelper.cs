 /*
  * Bridges Google Play Games sign-in, achievement unlocks and credit purchases into GameData.
  * Awake subscribes to the GPGManager events. The first successful sign-in while social play is
  * off submits the best score, enables social play, saves and raises OnFirstLogin; a failed
  * sign-in turns social play off again. setBuyedCredit adds credits by product id and raises
  * OnInAppBilling.
  */
 using UnityEngine;
using System;

public class GooglePlusHelper : MonoBehaviour {

    public delegate void GoogleLoginAction(bool success);
    public delegate void GoogleInAppBillingAction();

    public static event GoogleLoginAction OnFirstLogin;
    public static event GoogleInAppBillingAction OnInAppBilling;

    public const string LEADERBOARD = "YOUR_LEADERBOARD_ID";
    public const string ARCH_WELCOME = "YOUR_ACHIEVEMENT_WELCOME_ID";
    public const string ARCH_ZOMBIEGAMER = "YOUR_ACHIEVEMENT_ZOMBIEGAMER_ID";
    public const string ARCH_ZOMBIEKILLER = "YOUR_ACHIEVEMENT_ZOMBIEKILLER_ID";
    public const string ARCH_SURVIVOR = "YOUR_ACHIEVEMENT_SURVIVOR_ID";                  
    public const string ARCH_BLOODYAXE = "YOUR_ACHIEVEMENT_BLOODYAXE_ID";
    public const string ARCH_MINIGUN = "YOUR_ACHIEVEMENT_MINIGUN_ID";


	void Awake () {
        GPGManager.authenticationSucceededEvent += OnLoginSuccess;
        GPGManager.authenticationFailedEvent += OnLoginFailed;
        GPGManager.unlockAchievementSucceededEvent += onUnlockAchievementSucceeded;
	}

    public static void Login() { 
        PlayGameServices.authenticate();
    }

    public static void Logout() {
        PlayGameServices.signOut();
    }

    public static void LoginSilent() {
        // Uses the same interactive authenticate call as Login.
        Login();
    }

    void OnLoginSuccess(string param)
    {
        Debug.Log("GooglePlus Login success :"+param);
        GameData.isSocialLogin = true;
        // The score submit, event tracking and OnFirstLogin happen only on the first success after
        // social play was off, not on every sign-in.
        if (!GameData.isSocialEnabled)
        {
            PlayGameServices.submitScore(LEADERBOARD, GameData.bestScore);
            GameData.isSocialEnabled = true;
            GameData.save();
            if (OnFirstLogin != null) OnFirstLogin(true);
            GameData.trackEvent("GooglePlus","login","",1);
        }
    }

    void OnLoginFailed(string param)
    {
        Debug.Log("GooglePlus Login fail :" + param);
        GameData.isSocialLogin = false;
        if (GameData.isSocialEnabled) {
            GameData.isSocialEnabled = false;
            GameData.save();
        }
    }

    public void onUnlockAchievementSucceeded(string id,bool isnew) {
        Debug.Log("NEW Achievement unlocked :" + id);
        // Credits are granted only when the unlock is new, so re-reported achievements earn
        // nothing.
        if (isnew)
        {
            GameData.earnedCredit += 500;
            GameData.save();
        }
    }

    void setBuyedCredit(string param) {
        // Unknown product ids add no credit but still save and raise OnInAppBilling.
        if (param.Equals("credit_1")) {
            GameData.buyedCredit += 10000;
        }
        else if(param.Equals("credit_2")){
            GameData.buyedCredit += 25000;
        }
        else if(param.Equals("credit_3")){
            GameData.buyedCredit += 60000;
        }

        GameData.save();

        if (OnInAppBilling != null) {
            OnInAppBilling();
        }

    }

    public static void buyFromStore(string item) {
        GameData.CallAndroidMethodCurrentActivity("buyCoin", item);
    }
}
