/*
 * Test screen for account actions. Each public button handler reads the input fields, checks the
 * required ones, and then either calls one UserApiProvider request or shows an error through
 * HandleError and stops. Results come back later through the provider's success and error events,
 * which Start wires to UpdateUserInfo and HandleError. The social dropdown's option texts serve
 * two roles: they are the network names passed to the provider, and they are the keys
 * OnGetSocialToken switches on. A fetched token is written into the token field so that later
 * create, login or bind calls can use it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AuthenticationTestScreen : WebServicesTestScreen
{
    [SerializeField]
    private InputField _referralKeyInput;
    [SerializeField]
    private Dropdown _socialDropdown;
    [SerializeField]
    private Image _avatarImage;
    [SerializeField]
    private InputField _tokenInput;

    private void Awake()
    {
        // The option texts must match the case labels in OnGetSocialToken exactly. Index 0 is
        // FACEBOOK, which is selected by default.
        _socialDropdown.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("FACEBOOK"), new Dropdown.OptionData("GOOGLE") };
        _socialDropdown.value = 0;
    }

    protected override void Start()
    {
        base.Start();
        UserApiProvider.AuthSuccessEvent += UpdateUserInfo;
        UserApiProvider.AuthErrorEvent += HandleError;
        UserApiProvider.SocialBindSuccessEvent += UpdateUserInfo;
        UserApiProvider.SocialBindErrorEvent += HandleError;
        UserApiProvider.SocialUnbindSuccessEvent += UpdateUserInfo;
        UserApiProvider.SocialUnbindErrorEvent += HandleError;
        // Shows whatever avatar is already loaded, then subscribes so that a later load replaces
        // it.
        SetAvatar(AvatarManager.Instance.AvatarSprite);
        AvatarManager.Instance.AvatarLoaded += SetAvatar;
    }

    private void SetAvatar(Sprite sprite)
    {
        _avatarImage.sprite = sprite;
    }

    public void OnCreateGuest()
    {
        // The referral key is sent even when it is empty; this is the only request on the screen
        // with no input check.
        UserApiProvider.CreateGuestAccount(_referralKeyInput.text);
    }

    public void OnCreateFromSocial()
    {
        var socialNetwork = _socialDropdown.options[_socialDropdown.value].text;
        var authToken = _tokenInput.text;

        if (string.IsNullOrEmpty(authToken))
        {
            // The token must be present here; OnGetSocialToken can fill the field first.
            HandleError("Authentication token from social network required");
            return;
        }       

        UserApiProvider.CreateAccountFromSocial(socialNetwork, authToken);
    }

    public void OnLoginWithId()
    {
        var playerId = _playerIdInput.text;

        if (string.IsNullOrEmpty(playerId))
        {
            HandleError("Player Id is required");
            return;
        }

        UserApiProvider.LoginWithId(playerId);
    }

    public void OnGetSocialToken()
    {
        var socialNetwork = _socialDropdown.options[_socialDropdown.value].text;

        switch (socialNetwork)
        {
            case "FACEBOOK":
                // If already logged in, the token is copied straight away. Otherwise a login is
                // started and the token arrives later in OnFacebookLogin.
                if (FacebookManager.Instance.IsLoggedIn)
                {
                    _tokenInput.text = FacebookManager.Instance.Token;
                    Debug.Log("Got Facebook token");
                }
                else
                {
                    // Removing before adding keeps a single subscription even if the button is
                    // pressed twice while a login is pending, so the handler runs once per login.
                    FacebookManager.OnLogined -= OnFacebookLogin;
                    FacebookManager.OnLogined += OnFacebookLogin;
                    FacebookManager.Instance.Login();
                }
                break;
            case "GOOGLE":
                if (GooglePlayGamesManager.Instance.IsLoggedIn)
                {
                    _tokenInput.text = GooglePlayGamesManager.Instance.Token;
                    Debug.Log("Got Google token");
                }
                else
                {
                    // Google login takes a callback directly, so there is no event subscription to
                    // undo.
                    GooglePlayGamesManager.Instance.Login(OnGoogleLogin);
                }
                break;
            // Any other option text does nothing; with the two options set in Awake this branch is
            // not reached.
            default: break;
        }
    }

    private void OnFacebookLogin(bool logined)
    {
        // Unsubscribes first so the handler fires only for the login it was attached for.
        FacebookManager.OnLogined -= OnFacebookLogin;
        if (logined)
        {
            _tokenInput.text = FacebookManager.Instance.Token;
            Debug.Log("Got Facebook token");
        }
        else
        {
            HandleError("Facebook login error");
        }
    }

    private void OnGoogleLogin(bool success, string error)
    {
        if (success)
        {
            _tokenInput.text = GooglePlayGamesManager.Instance.Token;
            Debug.Log("Got Google token");
        }
        else
        {
            // The error string from the callback is not shown, only this fixed message.
            HandleError("Google login error");
        }
    }

    public void OnLoginWithSocial()
    {
        // Checks run in order: player id, then token. The first missing one is reported and
        // nothing is sent.
        var playerId = _playerIdInput.text;

        if (string.IsNullOrEmpty(playerId))
        {
            HandleError("Player Id is required");
            return;
        }

        var socialNetwork = _socialDropdown.options[_socialDropdown.value].text;
        var authToken = _tokenInput.text;

        if (string.IsNullOrEmpty(authToken))
        {
            HandleError("Authentication token from social network is required");
            return;
        }

        UserApiProvider.LoginWithSocial(playerId, socialNetwork, authToken);
    }

    public void OnBindSocial()
    {
        var playerId = _playerIdInput.text;

        if (string.IsNullOrEmpty(playerId))
        {
            HandleError("Player Id is required");
            return;
        }

        var socialNetwork = _socialDropdown.options[_socialDropdown.value].text;
        var authToken = _tokenInput.text;

        if (string.IsNullOrEmpty(authToken))
        {
            HandleError("Authentication token from social network is required");
            return;
        }

        UserApiProvider.BindSocial(playerId, socialNetwork, authToken);
    }

    public void OnUnbindSocial()
    {
        var playerId = _playerIdInput.text;

        if (string.IsNullOrEmpty(playerId))
        {
            HandleError("Player Id is required");
            return;
        }

        UserApiProvider.UnbindSocial(playerId);
    }

    public override void OnClearAllFields()
    {
        base.OnClearAllFields();
        // Only this screen's own fields are reset here, after the base reset runs.
        _tokenInput.text = null;
        _referralKeyInput.text = null;
        _avatarImage.sprite = null;
    }
}
