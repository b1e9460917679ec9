/*
 * Runs the settings screen. While enabled, it listens for Facebook connection changes, stops the
 * globe from rotating and keeps the sound and music icons in step with the audio manager. Once the
 * show animation finishes, it sets the Facebook login button and the Google Play buttons from
 * their current login state. The button handlers toggle audio, open confirmation dialogs, web
 * pages or other UIs and send analytics events. The Facebook button's click handlers are rewired
 * each time the login state changes, so one button serves as both connect and disconnect.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class UISettings : UIBase
{
    /// <summary>
    /// Re-fetched by each icon refresh, so the mute handlers use the manager from the last refresh;
    /// when it is null the toggles do nothing.
    /// </summary>
    private AudioMgr audioMgr;
	/// <summary>
	/// Shown through UIMgr.ShowDialog by OnResetData and OnFBDisconnect.
	/// </summary>
	public DataDialog confirmResetDataDialog = new DataDialog();
	public DataDialog confirmLogoutDialog = new DataDialog();
	public GameObject sfxOnIcon;
    public GameObject sfxOffIcon;
    public GameObject musicOnIcon;
    public GameObject musicOffIcon;
	public UIButton btnSendFeedback;
	public UIButton btnGPAchievements;
	public string feedbackURL = "http://feedback.example/";
	public UILabel loginLabel;
	public UIButton loginBtn;
	
	public UILabel likeLabel;
	public UIButton likeBtn;
	public string facebookLikeURL = "https://www.facebook.com/examplegame";
	
	public GlobeController globeCont;

	/// <summary>
	/// Localization keys that are passed to Util.GetLoc when button labels are set.
	/// </summary>
	public string googlePlayLocLogout = "UIPauseSettings/GP_Logout";
	public string googlePlayLocLogin = "UIPauseSettings/GP_Connect";
	public string googlePlayLocTrophies = "UIPauseSettings/Button_Trophies";
	public string facebookLocLogout = "Facebook/Button_Logout";
	public string facebookLocLogin = "Facebook/Button_Connect";
	public UIButton googlePlayBtn;

	/// <summary>
	/// Each listener added here is removed in OnDisable, so enabling and disabling repeatedly never
	/// registers the same handler twice.
	/// </summary>
	void OnEnable()
	{	
		NotifyMgr nm = GetNotifyMgr();
		if(nm != null)
		{
			nm.AddListener(NotifyType.FBConnectStatusChange, OnFBConnectionChange);
		}
		
		// Globe rotation stays off while settings are open; OnDisable turns it back on.
		if( globeCont != null )
			globeCont.EnableRotation(false);

		audioMgr = GetAudioMgr();
		RefreshSFXBtn();
		RefreshMusicBtn();
		
		if(btnSendFeedback != null)
		{
			UILabel label = btnSendFeedback.GetComponentInChildren<UILabel>();
			if(label != null)
				label.text = Util.GetLoc("UIWorldMap/Button_Feedback");
		}
	}

	void OnDisable()
	{	
		NotifyMgr nm = GetNotifyMgr();
		if(nm != null)
		{
			nm.RemoveListener(NotifyType.FBConnectStatusChange, OnFBConnectionChange);
		}
		if( globeCont != null )
			globeCont.EnableRotation(true);
	}

	/// <summary>
	/// Login labels are applied after the show finishes. Facebook state comes from the user data
	/// manager and Google state from GPHelper.
	/// </summary>
	public override void OnFinishedShow()
	{
		base.OnFinishedShow ();
		
		
		if(GetUserDataMgr() != null)
			SwitchFBLoginBtn(GetUserDataMgr().IsFBLoggedIn());
		
		ToggleGoogleBtns(GPHelper.IsLoggedIn());
	}
	
	public void OnMusicMute()
	{
		if(audioMgr == null)
			return;
		
		// Flips the current setting, then refreshes the icons so that the on icon is active
		// exactly when music is enabled and the off icon otherwise.
		audioMgr.SetEnableBGMusic(!audioMgr.IsBGMusicEnabled());
		RefreshMusicBtn();
	}
	
    public void OnSfxMute()
	{
		if(audioMgr == null)
			return;
		
		audioMgr.SetEnableSfx(!audioMgr.IsSfxEnabled());
		RefreshSFXBtn();
	}
	
	private void RefreshSFXBtn()
	{
		audioMgr = GetAudioMgr();
		
		if(audioMgr == null)
			return;
		
		if(sfxOnIcon != null)
			sfxOnIcon.SetActive(audioMgr.IsSfxEnabled());            
        if(sfxOffIcon != null)
			sfxOffIcon.SetActive(!audioMgr.IsSfxEnabled());
	}
	
	private void RefreshMusicBtn()
	{
		audioMgr = GetAudioMgr();
		if(audioMgr == null)
			return;
		
		if(musicOnIcon != null)
			musicOnIcon.SetActive(audioMgr.IsBGMusicEnabled());            
        if(musicOffIcon != null)
			musicOffIcon.SetActive(!audioMgr.IsBGMusicEnabled());
	}
	

	public void OnCredits()
	{
		if(GetUIMgr() == null)
			return;
		
		GetUIMgr().ShowUI("UICredits");
	}

	public void OnFBConnect()
	{
		FBHelper.Instance.FBLoginCalled();
	}

	/// <summary>
	/// Does not log out by itself; it only shows the confirmation dialog, and the analytics event
	/// is sent as soon as that dialog appears.
	/// </summary>
	public void OnFBDisconnect()
	{
		if(GetUIMgr() == null)
			return;
		GetUIMgr().ShowDialog(confirmLogoutDialog);
		Analytics.EventDataBegin();
		Analytics.EventSetName("complete.facebook.logout.settings");
		Analytics.EventDataEnd();
	}
	
	public void OnResetData()
	{
		if(GetUIMgr() == null)
			return;
		GetUIMgr().ShowDialog(confirmResetDataDialog);
	}

	public void OnFBLike()
	{
		Application.OpenURL(facebookLikeURL);							// Opens FB site with the like link.
		// The like state is stored as soon as the page is opened; nothing here checks what the
		// user did on the page.
		GameMgr.GetUDM().SetInt("FacebookLikeState", 1);				// Setting this a successful liking of the fb page.
		Analytics.EventDataBegin();
		Analytics.EventSetName("complete.facebook.like");
		Analytics.EventDataEnd();
	}
	
	public void OnFeedback()
	{
		Application.OpenURL(feedbackURL);
		UserDataMgr.RateFeedback();
		Analytics.EventDataBegin();
		Analytics.EventSetName("complete.feedback.settings");
		Analytics.EventDataEnd();
	}
	
	public void OnRestorePurchases()
	{
	}
	
	/// <summary>
	/// Does nothing if either manager is missing. Otherwise it logs out of Facebook before wiping
	/// save data, then restarts music and hides the screen.
	/// </summary>
	public void ResetData()
	{
		if(GetUserDataMgr() == null || GetGameStateMgr() == null)
			return;

		FBLogout();
		
		GetUserDataMgr().ResetSaveData();
		
		audioMgr.RestartBGMusic();
		
		Hide();
	}

	/// <summary>
	/// Any exception from the Facebook helper is logged and swallowed, so ResetData still goes on
	/// to reset the save data.
	/// </summary>
	public void FBLogout()
	{
		try
		{
			FBHelper.Instance.FBLogoutCalled();
		}
		catch(System.Exception e)
		{
			Util.LogError(e.ToString());
		}
	}

	/// <summary>
	/// The payload must hold a "loggedin" key whose value is a bool; a value of another type makes
	/// the cast throw.
	/// </summary>
	public void OnFBConnectionChange(Notify n)
	{
		if(loginBtn == null || loginLabel == null || n == null || n.data == null || !n.data.ContainsKey("loggedin"))
			return;

		SwitchFBLoginBtn((bool)n.data["loggedin"]);
	}
	
	/// <summary>
	/// Clearing onClick first keeps handlers from piling up across switches. When logged in, the
	/// button has one handler, OnFBDisconnect. When logged out, it has two, added in order:
	/// OnFBConnect, then FBHelper's OnSettingsLoginCalled.
	/// </summary>
	void SwitchFBLoginBtn(bool loggedIn)
	{
		if(loginBtn == null || loginLabel == null)
			return;
		
		Util.Log ("SwitchFBLoginBtn(" + loggedIn + ")");
		
		if(loggedIn)
		{
			loginLabel.text = Util.GetLoc(facebookLocLogout);
			loginBtn.onClick.Clear();
			loginBtn.onClick.Add(new EventDelegate(OnFBDisconnect));
		}
		else
		{			
			loginLabel.text = Util.GetLoc(facebookLocLogin);
			loginBtn.onClick.Clear();
			loginBtn.onClick.Add(new EventDelegate(OnFBConnect));
			loginBtn.onClick.Add(new EventDelegate(FBHelper.Instance.OnSettingsLoginCalled));
		}
		
	}

	public void OnTOCHyperlink()
	{
		if(GetUIMgr() != null)
	    {
			// The web view receives its address through the "url" key of this table.
			Hashtable ht = new Hashtable();
			ht.Add("url", "http://terms.example/LORVINEX/termsandconditions.html");
	 		GetUIMgr().ShowUI("UIWebView", ht);
	 	}
	}

	public void FacebookUpdateBtn()
	{
	}
	
	public void GooglePlayLogin()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
			(bool success) => {
				Util.Log ("Google play authenticate = " + success);
				// Buttons are refreshed from GPHelper.IsLoggedIn rather than from the callback's
				// success flag.
				ToggleGoogleBtns(GPHelper.IsLoggedIn());
			}
		);
	}
	
	public void GooglePlayLogout()
	{
		GPHelper.LogOut();
		ToggleGoogleBtns(GPHelper.IsLoggedIn());
	}
	
	/// <summary>
	/// Only one Google button is active at a time: login when logged out, achievements when logged
	/// in. Only the visible button's label is updated.
	/// </summary>
	void ToggleGoogleBtns(bool loggedIn)
	{
		if(googlePlayBtn == null || btnGPAchievements == null)
			return;
		
		googlePlayBtn.gameObject.SetActive(!loggedIn);
		btnGPAchievements.gameObject.SetActive(loggedIn);
		
		UILabel login = googlePlayBtn.GetComponentInChildren<UILabel>();
		UILabel trophies = btnGPAchievements.GetComponentInChildren<UILabel>();
		
		if(loggedIn)
		{
			trophies.text = Util.GetLoc (googlePlayLocTrophies);
		}
		else
		{
			login.text = Util.GetLoc (googlePlayLocLogin);
		}
	}

	public void OnGooglePlayBtn()
	{
		Util.Log("picked login");
		GooglePlayLogin();
	}
	public void OnGooglePlayAchievements()
	{
		bool loggedIn = GPHelper.IsLoggedIn();
	
		if(loggedIn){
			GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
		}else{	
			// When not logged in, this starts authentication instead, so the achievements screen
			// needs another tap afterwards.
			OnGooglePlayBtn();
		}
	}
}
}
