using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the web-services test screens: the player id field, the info text that shows each answer
/// or error, and the user service that several screens call.
/// </summary>
public class WebServicesTestScreen : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI _infoText;
    [SerializeField]
    protected InputField _playerIdInput;

    protected UserServiceApiProvider UserApiProvider { get; private set; }

    protected virtual void Start()
    {
        UserApiProvider = WebServicesManager.Instance.UserService;
    }

    public virtual void OnClearAllFields()
    {
        _playerIdInput.text = null;
        _infoText.text = string.Empty;
    }

    protected void HandleError(string error)
    {
        _infoText.color = Color.red;
        _infoText.text = "Error:\n" + error;
    }

    protected void HandleSuccess()
    {
        _infoText.color = Color.green;
        _infoText.text = "Success";
    }

    protected void UpdateUserInfo(UserDTO user)
    {
        _infoText.color = Color.green;
        _infoText.text = "User info:\n" + user;
    }
}
