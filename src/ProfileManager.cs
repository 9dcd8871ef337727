/*
 * Links the local profile to a Google or Facebook account through a user web service and keeps
 * saved progress in step with the server. Once Facebook initializes, it logs in again with
 * whichever network the profile records, then either creates an account from the social token or
 * logs in by the stored ID. Binding a network stores the returned ID, region and date, loads the
 * avatar, raises a static bind event and then runs SaveOrLoadProfile. That method asks the server
 * for its progress timestamp and either uploads the local profile or, after a dialog, loads the
 * server copy. Each asynchronous step subscribes its handlers before the request, and whichever
 * handler fires removes both the success and the error handler.
 */
using System;
using System.Globalization;
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
	/// <summary>
	/// Raised with an error message and a null user on failure, or with a null error and the user
	/// on success.
	/// </summary>
	public static Action<string, UserDTO> BindGoogleEvent = null;
	public static Action<string, UserDTO> BindFacebookEvent = null;
	public static ProfileManager Instance { get; private set; }
	private static UserDTO _User;
	/// <summary>
	/// Holds the callback of the running SaveOrLoadProfile. CallCallback clears it after one call,
	/// so it fires at most once per run.
	/// </summary>
	private Action<bool> _Callback = null;
	/// <summary>
	/// When true, the timestamp comparison is bypassed and progress is loaded from the server.
	/// </summary>
	private bool _NewAccount = false;
	/// <summary>
	/// Caches the service so the save and load handlers subscribe to and unsubscribe from the same
	/// object.
	/// </summary>
	private UserServiceApiProvider _Service;

	private void Awake ()
	{
		Instance = this;
	}

	private void Start ()
	{
		// Subscribing in Start and removing in OnDestroy ties the handler to this object's
		// lifetime.
		FacebookManager.OnInitialized += OnFacebookInitialized;
	}

	private void OnDestroy ()
	{
		FacebookManager.OnInitialized -= OnFacebookInitialized;
	}

	/// <summary>
	/// The automatic re-login waits for Facebook to initialize, even when the profile uses Google.
	/// </summary>
	private void OnFacebookInitialized ()
	{
		Login();
	}

	public void BindGoogle ()
	{
		GooglePlayGamesManager.Instance.Login(GoogleLoginCallback);
	}

	/// <summary>
	/// A successful Google login without a token counts as a failure, because the account request
	/// needs that token. The session is logged out and the bind event reports the error.
	/// </summary>
	private void GoogleLoginCallback (bool result, string error)
	{
		if (result) {
			if (string.IsNullOrEmpty(GooglePlayGamesManager.Instance.Token)) {
				if (GooglePlayGamesManager.Instance.IsLoggedIn) {
					GooglePlayGamesManager.Instance.Logout();
				}
				Debug.LogError("Can't get Google auth token");
				if (BindGoogleEvent != null) {
					BindGoogleEvent("Can't get Google auth token", null);
				}
				return;
			}
		
			WebServicesManager.Instance.UserService.AuthSuccessEvent += OnGoogleBindSuccess;
			WebServicesManager.Instance.UserService.AuthErrorEvent += OnGoogleBindError;
			WebServicesManager.Instance.UserService.CreateAccountFromSocial("GOOGLE", GooglePlayGamesManager.Instance.Token);
		}
		else {
			Debug.LogError("Can't login: " + error);
			if (BindGoogleEvent != null) {
				BindGoogleEvent(error, null);
			}
		}
	}

	private void OnGoogleBindSuccess (UserDTO user)
	{
		_User = user;
		// The nickname always comes from Play Games, but the image only does when the server
		// returned none.
		_User.nickname = GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName();
		if (string.IsNullOrEmpty(_User.image)) {
			_User.image = GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();
		}
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnGoogleBindSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnGoogleBindError;

		// This comparison runs before PlayerID is overwritten. For example, a local "guest" and a
		// server ID "abc" give true, which makes SaveOrLoadProfile load from the server instead of
		// comparing timestamps.
		bool isNewAccount = Profile.Data.PlayerID != user.id;

		Profile.Data.PlayerID = user.id;
		Profile.Data.SocialNetworkType = SocialNetworkType.Google;
		Profile.Data.Region = user.region;
		// This invariant MM/dd/yyyy format must match the one IsProfileOutdated parses, or the
		// stored date will not parse.
		Profile.Data.LastUpdated = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

		AvatarManager.Instance.Load(_User.image);
	
		if (BindGoogleEvent != null) {
			BindGoogleEvent(null, user);
		}

		// Passes true for ignoreLocalIntervalTime so the sync runs at once instead of waiting out
		// the minimum interval.
		SaveOrLoadProfile(isNewAccount, true);
	}

	private void OnGoogleBindError (string error)
	{
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnGoogleBindSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnGoogleBindError;
		Debug.LogWarning("Google Auth Error: " + error);
		if (BindGoogleEvent != null) {
			BindGoogleEvent(error, null);
		}
	}

	public void BindFacebook ()
	{
		// The handler is subscribed for each attempt and removes itself first thing, so each Login
		// call is handled once.
		FacebookManager.OnLogined += FacebookBindHandler;
		FacebookManager.Instance.Login();
	}

	private void FacebookBindHandler (bool logined)
	{
		FacebookManager.OnLogined -= FacebookBindHandler;

		if (logined) {
			if (string.IsNullOrEmpty(FacebookManager.Instance.Token)) {
				if (FacebookManager.Instance.IsLoggedIn) {
					FacebookManager.Instance.Logout();
				}
				if (BindFacebookEvent != null) {
					BindFacebookEvent("Can't get Facebook auth token", null);
				}
				return;
			}
		
			WebServicesManager.Instance.UserService.AuthSuccessEvent += OnFacebookBindSuccess;
			WebServicesManager.Instance.UserService.AuthErrorEvent += OnFacebookBindError;
			WebServicesManager.Instance.UserService.CreateAccountFromSocial("FACEBOOK", FacebookManager.Instance.Token);
		} else {
			if (BindFacebookEvent != null) {
				// A failed or cancelled Facebook login reports a localized message rather than a
				// raw error.
				BindFacebookEvent(Localization.Get(StringName.FacebookMessage), null);
			}
		}
	}

	private void OnFacebookBindSuccess (UserDTO user)
	{
		// Unlike the Google path, the nickname and image are kept exactly as the server returned
		// them.
		_User = user;
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnFacebookBindSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnFacebookBindError;

		bool isNewAccount = Profile.Data.PlayerID != user.id;

		Profile.Data.PlayerID = user.id;
		Profile.Data.SocialNetworkType = SocialNetworkType.Facebook;
		Profile.Data.Region = user.region;
		Profile.Data.LastUpdated = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
	
		AvatarManager.Instance.Load(user.image);

		if (BindFacebookEvent != null) {
			BindFacebookEvent(null, user);
		}
		
		SaveOrLoadProfile(isNewAccount, true);
	}

	private void OnFacebookBindError (string error)
	{
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnFacebookBindSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnFacebookBindError;
		Debug.LogWarning("Facebook Auth Error: " + error);
		if (BindFacebookEvent != null) {
			BindFacebookEvent(error, null);
		}
	}

	/// <summary>
	/// Resets the profile to the guest ID and no network, which makes SaveOrLoadProfile return
	/// early from then on. Only one network session is ended, and Facebook takes priority.
	/// </summary>
	public void Logout ()
	{
		Profile.Data.PlayerID = "guest";
		Profile.Data.SocialNetworkType = SocialNetworkType.None;
		AvatarManager.Instance.Logout();
		_User = null;
		
		if (FacebookManager.Instance.IsLoggedIn) {
			FacebookManager.Instance.Logout();	
		}
		else if (GooglePlayGamesManager.Instance.IsLoggedIn) {
			GooglePlayGamesManager.Instance.Logout();
		}
	}

	/// <summary>
	/// Reflects the live Facebook session, not the network type stored in the profile.
	/// </summary>
	public bool IsFacebookBound {
		get {
			return FacebookManager.Instance.IsLoggedIn;
		}
	}

	public bool IsGoogleBound {
		get {
			return GooglePlayGamesManager.Instance.IsLoggedIn;
		}
	}

	/// <summary>
	/// Does nothing when the profile has no network. A failed Google login is dropped silently, and
	/// a failed Facebook login only unsubscribes the handler.
	/// </summary>
	private void Login ()
	{
		if (Profile.Data.SocialNetworkType == SocialNetworkType.Google) {
			if (!GooglePlayGamesManager.Instance.IsLoggedIn) {
				GooglePlayGamesManager.Instance.Login((result, error) => {
					if (!result) {
						return;
					}
					LoadProfileWithGoogle();
				});
			} else {
				LoadProfileWithGoogle();
			}
		}
		else if (Profile.Data.SocialNetworkType == SocialNetworkType.Facebook) {
			if (!FacebookManager.Instance.IsLoggedIn) {
				FacebookManager.OnLogined += FacebookLoginHandler;
				FacebookManager.Instance.Login();
			}
			else {
				LoadProfileWithFacebook();
			}
		}
	}

	/// <summary>
	/// A session that is logged in but has no token is logged out instead of loaded.
	/// </summary>
	private void LoadProfileWithGoogle ()
	{
		if (!GooglePlayGamesManager.Instance.IsLoggedIn) {
			return;
		}
		
		if (string.IsNullOrEmpty(GooglePlayGamesManager.Instance.Token)) {
			GooglePlayGamesManager.Instance.Logout();
		} else {
			LoadProfile("GOOGLE", GooglePlayGamesManager.Instance.Token);		
		}
	}

	private void FacebookLoginHandler (bool logined)
	{
		FacebookManager.OnLogined -= FacebookLoginHandler;
		if (logined) {
			LoadProfileWithFacebook();
		}
	}

	private void LoadProfileWithFacebook ()
	{
		if (!FacebookManager.Instance.IsLoggedIn) {
			return;
		}
		
		if (string.IsNullOrEmpty(FacebookManager.Instance.Token)) {
			FacebookManager.Instance.Logout();
		} else {
			LoadProfile("FACEBOOK", FacebookManager.Instance.Token);
		}
	}

	/// <summary>
	/// Sends the social token when no player ID is stored or the last refresh was more than a day
	/// ago; otherwise it logs in with the stored ID alone.
	/// </summary>
	private void LoadProfile (string provider, string token)
	{
		WebServicesManager.Instance.UserService.AuthSuccessEvent += OnAuthSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent += OnAuthError;
		if (Profile.PlayerID == null || IsProfileOutdated()) {
			WebServicesManager.Instance.UserService.CreateAccountFromSocial(provider, token);
		}
		else {
			WebServicesManager.Instance.UserService.LoginWithId(Profile.PlayerID);
		}
	}

	/// <summary>
	/// Unlike the bind handlers, this neither changes the network type nor starts a progress sync.
	/// It only refreshes the ID, region, date and avatar.
	/// </summary>
	private void OnAuthSuccess (UserDTO user)
	{
		_User = user;
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnAuthSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnAuthError;
		
		Profile.Data.PlayerID = user.id;
		Profile.Data.Region = user.region;
		Profile.Data.LastUpdated = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

		AvatarManager.Instance.Load(user.image);
	}

	public static UserDTO User {
		get {
			return _User;
		}
	}

	/// <summary>
	/// Replaces the cached user without touching the profile data.
	/// </summary>
	public static void SetUser (UserDTO user)
	{
		_User = user;
	}

	private void OnAuthError (string error)
	{
		WebServicesManager.Instance.UserService.AuthSuccessEvent -= OnAuthSuccess;
		WebServicesManager.Instance.UserService.AuthErrorEvent -= OnAuthError;
		Debug.LogError("Auth error: " + error);
	}

	/// <summary>
	/// A missing or unparsable date leaves DateTime.MinValue, which is earlier than any cutoff, so
	/// the profile counts as outdated. A date stored two days ago is outdated, while one stored
	/// yesterday is not.
	/// </summary>
	private static bool IsProfileOutdated ()
	{
		DateTime lastUpdated;
		DateTime.TryParseExact(Profile.Data.LastUpdated, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastUpdated);
		// Последнее обновление не более 1 раза за день. Если больше, то создаем учетку, чтобы обновить данные юзера в БД
		return lastUpdated < DateTime.Today.AddDays(-1);
	}

	private void ShowLoadProfileDialog ()
	{
		// Parses the server copy that UserProgressLoadedHandler left in ProfileLoader, so this
		// must run after that handler.
		ProfileData data = Profile.GetProfileData(ProfileLoader.Version, ProfileLoader.Buffer);

		// Both progress lines use the same localized format: an empty first argument, the level,
		// then the coin and gem amounts, each preceded by its sprite tag.
		string serverProgress = string.Format(Localization.Get(StringName.UserProgess), 
			                        string.Empty, 
			                        data.Level, 
			                        UITags.Coin, 
			                        data.GetResourceAmount(JourneyResourceName.Coin), 
			                        UITags.Gem, 
			                        data.GetResourceAmount(JourneyResourceName.Gem));

		string localProgress = string.Format(Localization.Get(StringName.UserProgess), 
			                       string.Empty, 
			                       Profile.Data.Level, 
			                       UITags.Coin, 
			                       Profile.Coins,
			                       UITags.Gem, 
			                       Profile.Gems);

		// The local line closes the red color and reopens it afterward, because it is inserted
		// into text that is itself wrapped in red tags.
		string plainLocalProgress = "\n" + UIOptions.ColorEndTag + localProgress + UIOptions.ColorRedTag + "\n";

		string message = Localization.Get(StringName.SavedVersionDescription1) + "\n" + serverProgress + "\n\n" + UIOptions.ColorRedTag + string.Format(Localization.Get(StringName.SavedVersionDescription2), plainLocalProgress) + UIOptions.ColorEndTag + "\n\n" + Localization.Get(StringName.LoadGameTitle);

		MessageBoxDialog.Instance.Show(Localization.Get(StringName.Attention), Localization.Get(StringName.LoadGameButton), message, ShowLoadProfileCallback, false, null, false, 30, false, false, true, Localization.Get(StringName.CancelButton));
	}

	/// <summary>
	/// Choosing the server copy reports true to the caller before loading. Declining blocks input
	/// again and uploads the local profile, and the save handlers later unblock it.
	/// </summary>
	private void ShowLoadProfileCallback (bool result)
	{
		if (result) {
			CallCallback(true);
			// When a fade dialog exists, the load waits until the dialog has finished showing;
			// otherwise it loads at once.
			if (BlackDialog.Instance != null) {
				BlackDialog.Instance.Show(false, LoadProfileHandler);
			} else {
				ProfileLoader.Load();
			}
		} else {
			UIManager.Instance.Block(true);
			SaveToServer();
		}
	}

	private void LoadProfileHandler ()
	{
		BlackDialog.Instance.Hide(false);
		ProfileLoader.Load();
	}

	/// <summary>
	/// Clears the callback after invoking it, so later handlers in the same run cannot call it
	/// twice.
	/// </summary>
	private void CallCallback (bool loadProfile)
	{
		if (_Callback != null) {
			_Callback(loadProfile);
			_Callback = null;
		}
	}

	/// <summary>
	/// Save/load user progress. Load if server version is greater and ask user what profile to use.
	/// </summary>
	/// <param name="ignoreLocalIntervalTime">If <c>true</c> request without interval (success AuthRequest) otherwise request by timer.</param>
	/// <param name="callback">Action callback is true if profile loaded.</param>
	public void SaveOrLoadProfile (bool newAccount, bool ignoreLocalIntervalTime, Action<bool> callback = null)
	{
		_NewAccount = newAccount;
		_Callback = callback;

		// Guests, profiles without an ID and offline devices skip the sync and report false at
		// once.
		if (Profile.Data.SocialNetworkType == SocialNetworkType.None || Profile.PlayerID == null || Application.internetReachability == NetworkReachability.NotReachable) {
			CallCallback(false);
			return;
		}

		_Service = WebServicesManager.Instance.UserService;

		// Throttles timed syncs. For example, with a minimum interval of 60 and 45 seconds
		// elapsed, the call returns false and leaves the stored timestamp unchanged.
		if (!ignoreLocalIntervalTime) {
			float localTimestamp = Globals.GetGlobalTime();
			float secondsElapsed = localTimestamp - Profile.Data.TimestampLocal;
			if (secondsElapsed < DataBase.MetagameConfig.MinLoadSaveInterval) {
				CallCallback(false);
				return;
			}
		
			Profile.Data.TimestampLocal = localTimestamp;
		}
	
		// Every path through the handler chain below ends in one Unblock that matches this Block.
		UIManager.Instance.Block(true);
	
		_Service.UserProgressTimestampReceivedEvent += UserProgressTimestampReceivedHandler;
		_Service.UserProgressTimestampErrorEvent += UserProgressTimestampErrorHandler;
		_Service.GetUserProgressTimestamp(Profile.PlayerID);
	}

	private void UserProgressTimestampReceivedHandler (long time)
	{
		Debug.Log("UserProgressTimestampReceivedHandler");

		_Service.UserProgressTimestampReceivedEvent -= UserProgressTimestampReceivedHandler;
		_Service.UserProgressTimestampErrorEvent -= UserProgressTimestampErrorHandler;
	
		// Если новый аккаунт или версия сохраненного профиля новее
		if (_NewAccount || time > Profile.Data.TimestampServer) {
			LoadFromServer();		
		} else {		
			// Otherwise the local copy is at least as new, so it is uploaded. For example, a
			// server value of 500 and a local value of 500 lead to a save.
			SaveToServer();
		}
	}

	private void LoadFromServer ()
	{
		_Service.UserProgressLoadedEvent += UserProgressLoadedHandler;
		_Service.UserProgressLoadErrorEvent += UserProgressLoadErrorHandler;
		_Service.LoadUserProgress(Profile.PlayerID);
	}

	private void SaveToServer ()
	{
		_Service.UserProgressSavedEvent += UserProgressSavedHandler;
		_Service.UserProgressSaveErrorEvent += UserProgressSaveErrorHandler;
		// Sends the profile as a compressed string with version 1. The local server timestamp is
		// updated only once the save succeeds.
		string profile = Profile.SaveToCompressedString(true);
		_Service.SaveUserProgress(Profile.PlayerID, 1, profile);
	}

	private void UserProgressTimestampErrorHandler (string error)
	{
		_Service.UserProgressTimestampReceivedEvent -= UserProgressTimestampReceivedHandler;
		_Service.UserProgressTimestampErrorEvent -= UserProgressTimestampErrorHandler;
		Debug.LogError(error);
		UIManager.Instance.Unblock();
		CallCallback(false);		
	}

	private void UserProgressLoadedHandler (long time, int version, string str)
	{
		Debug.Log("UserProgressLoadedHandler");

		_Service.UserProgressLoadedEvent -= UserProgressLoadedHandler;
		_Service.UserProgressLoadErrorEvent -= UserProgressLoadErrorHandler;
	
		// Stores the server copy in ProfileLoader so both the dialog and ProfileLoader.Load can
		// read it.
		ProfileLoader.Version = version;
		ProfileLoader.Buffer = str;
		ProfileLoader.TimestampServer = time;
	
		// Unblocks input before the dialog opens so the player can answer it.
		UIManager.Instance.Unblock();
	
		ShowLoadProfileDialog();
	}

	private void UserProgressLoadErrorHandler (string error)
	{
		_Service.UserProgressLoadedEvent -= UserProgressLoadedHandler;
		_Service.UserProgressLoadErrorEvent -= UserProgressLoadErrorHandler;
		Debug.LogError(error);
		UIManager.Instance.Unblock();
		CallCallback(false);
	}

	private void UserProgressSavedHandler (long time)
	{
		Debug.Log("UserProgressSavedHandler");

		_Service.UserProgressSavedEvent -= UserProgressSavedHandler;
		_Service.UserProgressSaveErrorEvent -= UserProgressSaveErrorHandler;

		// Storing the server's timestamp makes the next comparison treat this save as current, and
		// Profile.Save writes it locally.
		Profile.Data.TimestampServer = time;
		Profile.Save(true);

		UIManager.Instance.Unblock();
		// Reports false because the local profile was kept rather than replaced.
		CallCallback(false);
	}

	private void UserProgressSaveErrorHandler (string error)
	{
		_Service.UserProgressSavedEvent -= UserProgressSavedHandler;
		_Service.UserProgressSaveErrorEvent -= UserProgressSaveErrorHandler;
		Debug.LogError(error);
		UIManager.Instance.Unblock();
		CallCallback(false);
	}
}
