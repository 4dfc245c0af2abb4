/*
 * Keeps a persistent object that makes Google Play Games the active social platform and opens its
 * leaderboard on request, signing the user in first when needed and storing each sign-in result as
 * a boolean preference.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using Pi;

public class SocialControl : MonoBehaviour 
{
	private void Start() 
	{
		DontDestroyOnLoad (gameObject);

		// After activation, Social.Active is the Play Games platform, so every later Social call
		// here goes through it.
		PlayGamesPlatform.Activate();
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
		
	public void HandleLeaderBoardClick() 
	{
		// With no connection the click does nothing, not even the analytics log.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return; // can't activity this because not connnected.
		}

		if (G.Setting.EnableAnalytics) {
			GoogleAnalyticsV3.instance.LogScreen("view LB");
		}

		if (Social.Active.localUser.authenticated) 
		{
			ShowLB ();
		} 
		else 
		{
			LoginThenShowLB ();
		}
	}

	private void Login()
	{
		if (Social.Active.localUser.authenticated)
			return;
		
		Social.Active.localUser.Authenticate(AuthenticateCallback);
	}

	private void LoginThenShowLB()
	{
		Social.Active.localUser.Authenticate(AuthenticateCallbackShowLB);
	}

	private void ShowLB()
	{
		Social.Active.ShowLeaderboardUI();
	}

	private void OnUserDenyLogin()
	{
		G.Preference.SetBool ("UserIdentified", false);
	}

	private void AuthenticateCallback(bool success)
	{
		if (success) 
		{
			Debug.Log("Authenticated");
			G.Preference.SetBool ("UserIdentified", true);
		}
		else
		{
			OnUserDenyLogin ();
		}
	}

	private void AuthenticateCallbackShowLB(bool success)
	{
		// Records the sign-in result through the shared callback first, then shows the leaderboard
		// only on success.
		AuthenticateCallback (success);
		if (success) 
		{
			ShowLB ();
		}
	}
}
