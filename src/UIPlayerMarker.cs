/*
 * Places the player's avatar marker on the lobby button for Profile.Data.Level, with the same
 * avatar fallback and subscription as the player button. When GameOptions.MovePlayerMarker is set,
 * the marker clears the flag, blocks UI input and starts at the previous level's button. After 30
 * frames it tweens to the current button over two seconds, and input is unblocked when the tween
 * completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerMarker : MonoBehaviour
{
    public Image Photo;

    public Sprite DefaultPhoto;

    public void Show()
    {
        Setup(AvatarManager.Instance.AvatarSprite);
        AvatarManager.Instance.AvatarLoaded += Setup;
        // LevelButtons is indexed by the saved level, so that level must lie within the lobby's
        // button list.
        transform.position = LobbyDialog.Instance.LevelButtons[Profile.Data.Level].transform.position;

        if (GameOptions.MovePlayerMarker)
        {
            GameOptions.MovePlayerMarker = false;
            UIManager.Instance.Block(false);
            // Using Level - 1 requires the level to be at least 1 whenever the move flag is set.
            transform.position = LobbyDialog.Instance.LevelButtons[Profile.Data.Level - 1].transform.position;
            StartCoroutine(Animate());
        }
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

    private IEnumerator Animate()
    {
        // The wait is counted in frames, not seconds.
        for (int i = 0; i < 30; i++)
        {
            yield return null;
        }
        // The target is read after the wait, so it uses the button's position at that moment.
        Vector3 targetPos = LobbyDialog.Instance.LevelButtons[Profile.Data.Level].transform.position;
        // Stops any tween already running on this object, so only the new one drives the position.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", transform.position,
                                               "to", targetPos,
                                               "onupdatetarget", gameObject,
                                               "onupdate", "UpdatePositionCallback",
                                               "time", 2f,
                                               "easetype", iTween.EaseType.easeInOutSine,
                                               "oncomplete", "CompleteCallback"));
    }

    /// <summary>
    /// iTween calls this by name through the "onupdate" string, so renaming it breaks the movement;
    /// the same applies to CompleteCallback.
    /// </summary>
    private void UpdatePositionCallback(Vector3 pos)
    {
        transform.position = pos;
    }

    private void CompleteCallback()
    {
        UIManager.Instance.Unblock();
    }
}
