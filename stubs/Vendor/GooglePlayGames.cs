// Stands in for Google Play Games (GooglePlayGames): Authenticate signs in the local user
// PlayGamesPlatform.UserId on the next frame. Its id token is "local-google:" + user id, which the
// game server stand-in accepts; the user has no picture.
using System;
using StubVendor;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        internal static string UserId = "local-user";
        string _SignedIn;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void Authenticate(Action<bool, string> callback)
        {
            NextFrame.Run(() =>
            {
                _SignedIn = UserId;
                callback?.Invoke(true, null);
            });
        }

        public bool IsAuthenticated() => _SignedIn != null;

        public void SignOut() { _SignedIn = null; }

        public string GetIdToken() => _SignedIn == null ? null : "local-google:" + _SignedIn;

        public string GetUserDisplayName() => _SignedIn ?? string.Empty;

        public string GetUserImageUrl() => null;
    }
}
