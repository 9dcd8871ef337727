// Stands in for the Facebook SDK (Facebook.Unity): Init and log-in answer on the next frame. Log-in
// signs in the local user FB.UserId with the token "local-facebook:" + user id, which the game
// server stand-in accepts. App events are recorded in FB.Events and written to the log.
using System.Collections.Generic;
using StubVendor;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { }

    public interface ILoginResult : IResult { }

    class LoginResult : ILoginResult { }

    public class AccessToken
    {
        internal AccessToken(string tokenString) { TokenString = tokenString; }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
    }

    public static class FB
    {
        internal static string UserId = "local-user";
        internal static readonly List<string> Events = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete)
        {
            NextFrame.Run(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            NextFrame.Run(() =>
            {
                AccessToken.CurrentAccessToken = new AccessToken("local-facebook:" + UserId);
                callback?.Invoke(new LoginResult());
            });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
            => EventLog.Record(Events, "Facebook", valueToSum == null ? logEvent : logEvent + " " + valueToSum, parameters);
    }
}
