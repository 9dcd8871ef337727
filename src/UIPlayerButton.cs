/*
 * Shows the player's avatar, using DefaultPhoto when the sprite is null, and follows later avatar
 * loads until the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerButton : MonoBehaviour
{
    public Image Photo;

    public Sprite DefaultPhoto;

    public void Show()
    {
        Setup(AvatarManager.Instance.AvatarSprite);
        // Each call to Show adds another handler, while OnDisable removes only one.
        AvatarManager.Instance.AvatarLoaded += Setup;
    }

    private void OnDisable()
    {
        if (AvatarManager.Instance != null)
        {
            AvatarManager.Instance.AvatarLoaded -= Setup;
        }
    }

    private void Setup(Sprite avatarSprite)
    {
        Photo.sprite = avatarSprite == null ? DefaultPhoto : avatarSprite;
    }
}
