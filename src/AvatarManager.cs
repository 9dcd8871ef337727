/*
 * Downloads an avatar image from a URL in a coroutine, turns it into a sprite and announces the
 * result through AvatarLoaded; Logout clears the sprite and announces null.
 */
using UnityEngine;
using System.Collections;

public class AvatarManager : MonoBehaviour
{
    public static AvatarManager Instance
    {
        get { return _Instance; }
    }
    public Sprite AvatarSprite;

    public System.Action<Sprite> AvatarLoaded;

    bool _LoadingAvatar = false;
    public static AvatarManager _Instance;

    void Awake()
    {
        _Instance = this;
    }

    void OnDestroy()
    {
        _Instance = null;
    }

    public void Logout()
    {
        AvatarSprite = null;
        
        if (AvatarLoaded != null)
        {
            AvatarLoaded(null);
        }
    }

    public void Load( string url )
    {
        Debug.Log("Load user avatar: <" + url + ">");

        // While a download is running, further Load calls are dropped rather than queued, so the
        // first URL wins.
        if(_LoadingAvatar || string.IsNullOrEmpty( url ) )
            return;

        _LoadingAvatar = true;
        StartCoroutine(LoadAvatarCoroutine(url) );
    }

    IEnumerator LoadAvatarCoroutine( string url )
    {
        WWW request = new WWW(url);
        // Each read of request.texture makes a new texture, so it is read once.
        Texture2D texture;

        yield return request;

        // A failed or empty download only logs a warning; AvatarLoaded is not raised, so listeners
        // hear nothing.
        if (request.bytesDownloaded == 0 || !string.IsNullOrEmpty(request.error))
        {
            Debug.LogWarning("Avatar error load request");
            _LoadingAvatar = false;
        }
        else if((texture = request.texture) != null)
        {
            Debug.Log("Avatar loaded <" + texture.width + ">");

            // The sprite covers the whole texture and has a centred pivot.
            AvatarSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            if (AvatarLoaded != null)
                AvatarLoaded(AvatarSprite);
        }
        else
        {
            Debug.LogWarning("Avatar not loaded");

            if (AvatarLoaded != null)
                AvatarLoaded(null);
        }

        // The flag is cleared on every path so that the next Load can start.
        _LoadingAvatar = false;
        request.Dispose();
    }
}
