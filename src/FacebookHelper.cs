/*
 * Initializes the Facebook SDK on Awake and posts a score feed story, logging in first when
 * needed. When the user is logged out, ScoreFeed stores the score and sets a pending flag. The
 * login callback then calls ScoreFeed again after a successful login, so the post follows the
 * login.
 */
using UnityEngine;
using Facebook;

public class FacebookHelper : MonoBehaviour {

    private bool isFeedInvoked = false;
    private int score;

	void Awake () 
    {
        FB.Init(OnInitComplete, OnHideUnity,null);
            
		
	}

    private void OnInitComplete() {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        // The PlayerPrefs flag makes FB.ActivateApp run only on the first completed init for this
        // install.
        if (PlayerPrefs.GetInt("IsFbPublishSend", 0) == 0) {
            FB.ActivateApp();
            PlayerPrefs.SetInt("IsFbPublishSend", 1);
            PlayerPrefs.Save();
        }
    }
    private void OnHideUnity(bool isGameShown) {
        Debug.Log("Is game showing? " + isGameShown);
    }

    public void login() {
        CallFBLogin();
    }

    public void ScoreFeed(int score)
    {
        if (!FB.IsLoggedIn)
        {
            // Kept so LoginCallback can resume the post with the same score; a failed or cancelled
            // login leaves the flag set, so a later successful login still posts it.
            isFeedInvoked = true;
            this.score = score;
            CallFBLogin();
            return;
        }

        string link = "https://play.google.com/store/apps/details?id=com.lanlevo.deadland";

        string message = link;
        FB.Feed( 
            link: message,
            linkName: "Dead Land",
            linkCaption: "my new high score",
            linkDescription: "score :" + score,
            picture: "http://203.0.113.10/deadland/deadlandIcon256.png",
            callback: response => { if (response.Error == null) { } }
        );
    }

    void CallFBLogin() {
        if (!FB.IsLoggedIn)
        {
            FB.Login("public_profile,email,user_friends", LoginCallback);
        }
    }

    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
        }
        else
        {
            if(isFeedInvoked){
                Debug.Log("Login was successful!");
                isFeedInvoked = false;
                this.ScoreFeed(score);
            }
        }
    }

}
