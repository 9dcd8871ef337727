// The stand-in of the game's web services (user, lobby, shop, statistic, admin): every path that the
// five service providers in src/ call, on 127.0.0.1 only, kept in memory (Store). Each request must
// carry its service's API key in x-api-key; errors answer with a status code and {"message": ...}.
// Start: dotnet run --project stubs/GameServer [-- --port N]  (or GAME_SERVER_PORT; default 5080).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public record AuthBody(string Id, string Token, string Provider, string ReferralKey);
    public record SocialBody(string Token, string Provider);
    public record EditBody(string Nickname, string Image, bool? SubscriptionVIP, int? Level, int? AvatarIndex);
    public record ProgressBody(string Progress, int Version);
    public record OneSignalBody(string OneSignalId);
    public record TestBody(bool Test);
    public record LogBody(bool LogEnabled);
    public record ClaimBody(string NewsId);
    public record ActionBody(string UserId, string ActionId);
    public record ScoreBody(string Id, string PlayerId, string Region, long Score);
    public record ReceiptBody(string Id, string Receipt, string Provider, string ProductId, string ProductType, string OfferId);

    public static class Server
    {
        // Set only by a test's own call: the shop service then accepts every receipt. Off, it accepts none.
        internal static bool AcceptsReceipts;

        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            string port = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080";
            Build(int.Parse(port)).Run();
        }

        /// <summary>The server on http://127.0.0.1:port (0 = a free port, see app.Urls once started).</summary>
        public static WebApplication Build(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            var store = new Store();

            app.Use(async (context, next) =>
            {
                string service = context.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                if (service == "picture") { await next(context); return; }
                string key = service == null ? null : (string)store.Seed["apiKeys"][service];
                if (key == null || context.Request.Headers["x-api-key"] != key)
                    await Error(key == null ? 404 : 401, key == null ? "Unknown service" : "Invalid API key").ExecuteAsync(context);
                else
                    await next(context);
            });
            MapUser(app, store);
            MapLobby(app, store);
            MapShop(app, store);
            MapStatistic(app, store);
            // A social account's profile picture, as the social network serves it: a blank placeholder.
            var picture = new MemoryStream();
            typeof(Server).Assembly.GetManifestResourceStream("picture.png").CopyTo(picture);
            app.MapGet("/picture/{name}", (string name) => Results.File(picture.ToArray(), "image/png"));
            app.MapGet("/admin/version", () => Results.Ok(new { supportedClientVersions = store.Seed["supportedClientVersions"] }));
            return app;
        }

        static IResult Error(int status, string message)
        {
            return Results.Json(new { message }, statusCode: status);
        }

        // Runs answer with the user of that id, or answers 404.
        static Func<Func<User, IResult>, IResult> Find(Store store, string id)
        {
            return answer => store.Users.TryGetValue(id ?? "", out User user) ? answer(user) : Error(404, "User " + id + " not found");
        }

        // "PROVIDER:socialUserId" for a sign-in token of the vendor stand-ins ("local-facebook:ID" for
        // FACEBOOK, "local-google:ID" for GOOGLE), else null.
        static string Social(string provider, string token)
        {
            string prefix = provider == "FACEBOOK" ? "local-facebook:" : provider == "GOOGLE" ? "local-google:" : null;
            return prefix != null && token != null && token.StartsWith(prefix) && token.Length > prefix.Length
                ? provider + ":" + token.Substring(prefix.Length) : null;
        }

        // The user's social account, with the address of its picture on this server.
        static User Bind(User u, string social, HttpRequest r)
        {
            u.Social = social;
            u.Image = r.Scheme + "://" + r.Host + "/picture/" + social.Replace(':', '-') + ".png";
            return u;
        }

        static void MapUser(WebApplication app, Store store)
        {
            app.MapPost("/user/auth", (AuthBody b, HttpRequest r) =>
            {
                if (b.Id == null && b.Token == null)
                {
                    User referrer = b.ReferralKey == null ? null : store.FindByReferralKey(b.ReferralKey);
                    if (b.ReferralKey != null && referrer == null) return Error(404, "Referral key " + b.ReferralKey + " not found");
                    User guest = store.CreateUser(null);
                    referrer?.Invited.Add(guest.Id);
                    return Results.Ok(guest);
                }
                if (b.Token == null) return Find(store, b.Id)(u => Results.Ok(u));
                string social = Social(b.Provider, b.Token);
                if (social == null) return Error(401, "Invalid " + b.Provider + " token");
                if (b.Id == null) return Results.Ok(store.FindBySocial(social) ?? Bind(store.CreateUser(social), social, r));
                return Find(store, b.Id)(u => u.Social == social ? Results.Ok(u) : Error(403, "The " + b.Provider + " account is not bound to user " + b.Id));
            });
            app.MapGet("/user/{id}", (string id) => Find(store, id)(u => Results.Ok(u)));
            app.MapPost("/user/{id}/social", (string id, SocialBody b, HttpRequest r) => Find(store, id)(u =>
            {
                string social = Social(b.Provider, b.Token);
                if (social == null) return Error(401, "Invalid " + b.Provider + " token");
                User owner = store.FindBySocial(social);
                if (owner != null && owner != u) return Error(409, "The " + b.Provider + " account is bound to user " + owner.Id);
                return Results.Ok(Bind(u, social, r));
            }));
            app.MapDelete("/user/{id}/social", (string id) => Find(store, id)(u =>
            {
                if (u.Social == null) return Error(400, "User " + id + " has no social account bound");
                u.Social = null;
                return Results.Ok(u);
            }));
            app.MapPost("/user/{id}/edit", (string id, EditBody b) => Find(store, id)(u =>
            {
                u.Nickname = b.Nickname ?? u.Nickname;
                u.Image = b.Image ?? u.Image;
                u.SubscriptionVIP = b.SubscriptionVIP ?? u.SubscriptionVIP;
                u.Level = b.Level ?? u.Level;
                u.AvatarIndex = b.AvatarIndex ?? u.AvatarIndex;
                return Results.Ok(u);
            }));
            app.MapPost("/user/{id}/progress", (string id, ProgressBody b) => Find(store, id)(u =>
            {
                u.Progress = b.Progress;
                u.Version = b.Version;
                u.UpdatedAt = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), u.UpdatedAt + 1);
                return Results.Ok(new { updatedAt = u.UpdatedAt });
            }));
            app.MapGet("/user/{id}/progress", (string id, bool? onlyUpdatedAt) => Find(store, id)(u =>
                u.UpdatedAt == 0 ? Error(404, "No progress saved for user " + id)
                : onlyUpdatedAt == true ? Results.Ok(new { updatedAt = u.UpdatedAt })
                : Results.Ok(new { id, progress = u.Progress, updatedAt = u.UpdatedAt, version = u.Version })));
            app.MapGet("/user/{id}/referral", (string id) => Find(store, id)(u => Results.Ok(new { referralKey = u.ReferralKey, invited = u.Invited })));
            app.MapPost("/user/{id}/onesignal", (string id, OneSignalBody b) => Find(store, id)(u =>
            {
                u.OneSignalId = b.OneSignalId;
                return Results.Ok();
            }));
            app.MapGet("/user/{id}/onesignal", (string id) => Find(store, id)(u =>
                u.OneSignalId == null ? Error(404, "No OneSignal id for user " + id) : Results.Ok(new { oneSignalId = u.OneSignalId })));
            app.MapPost("/user/{id}/test", (string id, TestBody b) => Find(store, id)(u =>
            {
                u.Test = b.Test;
                return Results.Ok(u);
            }));
            app.MapPost("/user/{id}/logEnabled", (string id, LogBody b) => Find(store, id)(u =>
            {
                u.LogEnabled = b.LogEnabled;
                return Results.Ok(u);
            }));
            app.MapGet("/user/{id}/segment", (string id) => Find(store, id)(u => Results.Ok(new { segment = u.Segment })));
        }

        static void MapLobby(WebApplication app, Store store)
        {
            // A news entry as the user sees it: displayed once its reward is claimed.
            JsonNode Entry(JsonNode seed, User u)
            {
                JsonObject entry = seed.DeepClone().AsObject();
                entry["displayed"] = u.ClaimedNews.Contains((string)entry["id"]);
                return entry;
            }
            app.MapGet("/lobby/user/{id}/news", (string id, int level) => Find(store, id)(u =>
                Results.Ok(new JsonArray(store.Seed["news"].AsArray().Where(n => (int)n["minLevel"] <= level).Select(n => Entry(n, u)).ToArray()))));
            app.MapPost("/lobby/user/{id}/news", (string id, ClaimBody b) => Find(store, id)(u =>
            {
                JsonObject news = store.SeedItem("news", b.NewsId);
                if (news == null) return Error(404, "News entry " + b.NewsId + " not found");
                if (!u.ClaimedNews.Add(b.NewsId)) return Error(409, "The reward of " + b.NewsId + " is already claimed");
                return Results.Ok(Entry(news, u));
            }));
            app.MapGet("/lobby/initial_user_values", () => Results.Ok(store.Seed["initialUserValues"]));
            app.MapGet("/lobby/rewarded_video", () => Results.Ok(store.Seed["rewardedVideo"]));
            app.MapGet("/lobby/available_features", () => Results.Ok(new { availableFeatures = store.Seed["availableFeatures"] }));
        }

        static void MapShop(WebApplication app, Store store)
        {
            app.MapGet("/shop/items", () => Results.Ok(store.Seed["shopItems"]));
            app.MapGet("/shop/offers", () => Results.Ok(store.Seed["offers"]));
            app.MapGet("/shop/user/{id}/offers", (string id, int level) => Find(store, id)(u =>
                Results.Ok(store.Seed["offers"].AsArray().Where(o => (int)o["minLevel"] <= level)
                    .Select(o => new { id = (string)o["id"], expires = DateTimeOffset.Parse((string)o["endTime"]).ToUnixTimeMilliseconds() }))));
            // No store stand-in issues a receipt that this server could verify, so none passes unless a
            // test has set AcceptsReceipts.
            app.MapPost("/shop/iap/validate", (ReceiptBody b) => Results.Ok(new { status = AcceptsReceipts }));
            app.MapGet("/shop/rewardedactions", (string userId, string actionId) =>
            {
                if (userId == null && actionId == null) return Results.Ok(new { rewardedActions = store.Seed["rewardedActions"] });
                return Find(store, userId)(u =>
                {
                    JsonObject action = store.SeedItem("rewardedActions", actionId);
                    if (action == null) return Error(404, "Rewarded action " + actionId + " not found");
                    return Results.Ok(new { rewardedAction = action, usedCount = u.ActionUses.GetValueOrDefault(actionId) });
                });
            });
            app.MapPost("/shop/rewardedactions", (ActionBody b) => Find(store, b.UserId)(u =>
            {
                JsonObject action = store.SeedItem("rewardedActions", b.ActionId);
                if (action == null) return Error(404, "Rewarded action " + b.ActionId + " not found");
                long used = u.ActionUses.GetValueOrDefault(b.ActionId);
                bool success = used < (int)action["maxRepeat"];
                if (success) u.ActionUses[b.ActionId] = ++used;
                return Results.Ok(new { success, rewardedAction = action, usedCount = used });
            }));
        }

        static void MapStatistic(WebApplication app, Store store)
        {
            var ranges = new Dictionary<string, TimeSpan> { { "ALL", TimeSpan.MaxValue }, { "WEEK", TimeSpan.FromDays(7) }, { "DAY", TimeSpan.FromDays(1) } };
            Dictionary<string, LeaderboardEntry> Board(string metric)
            {
                if (store.SeedItem("metrics", metric) == null) return null;
                if (!store.Leaderboards.ContainsKey(metric)) store.Leaderboards[metric] = new Dictionary<string, LeaderboardEntry>();
                return store.Leaderboards[metric];
            }
            app.MapGet("/statistic/leaderboard/metrics", () => Results.Ok(store.Seed["metrics"]));
            app.MapGet("/statistic/leaderboard", (string id, int top, string region, string playerId, string range) => Find(store, playerId)(u =>
            {
                Dictionary<string, LeaderboardEntry> board = Board(id);
                if (board == null) return Error(404, "Metric " + id + " not found");
                if (!ranges.TryGetValue(range ?? "", out TimeSpan age)) return Error(400, "Unknown range " + range);
                List<LeaderboardEntry> ranked = board.Values
                    .Where(e => (string.IsNullOrEmpty(region) || e.Region == region) && (age == TimeSpan.MaxValue || DateTimeOffset.UtcNow - e.UpdatedAt <= age))
                    .OrderByDescending(e => e.Score).ThenBy(e => e.UpdatedAt).ToList();
                int place = ranked.FindIndex(e => e.PlayerId == playerId);
                return Results.Ok(new
                {
                    top = ranked.Take(top).Select(e => new { user = new { id = e.PlayerId, name = store.Users[e.PlayerId].Nickname ?? store.Users[e.PlayerId].Name ?? e.PlayerId }, score = e.Score }),
                    currentUserPlace = place,
                    currentUserScore = place < 0 ? 0 : ranked[place].Score,
                });
            }));
            app.MapPost("/statistic/leaderboard", (ScoreBody b) => Find(store, b.PlayerId)(u =>
            {
                Dictionary<string, LeaderboardEntry> board = Board(b.Id);
                if (board == null) return Error(404, "Metric " + b.Id + " not found");
                board[u.Id] = new LeaderboardEntry { PlayerId = u.Id, Region = b.Region, Score = b.Score, UpdatedAt = DateTimeOffset.UtcNow };
                return Results.Ok();
            }));
            app.MapDelete("/statistic/leaderboard", (string id, string playerId, string region) =>
            {
                Dictionary<string, LeaderboardEntry> board = Board(id);
                if (board == null) return Error(404, "Metric " + id + " not found");
                bool listed = board.TryGetValue(playerId ?? "", out LeaderboardEntry entry) && (string.IsNullOrEmpty(region) || entry.Region == region);
                return listed && board.Remove(playerId) ? Results.Ok() : Error(404, "Player " + playerId + " is not on the " + id + " leaderboard");
            });
            app.MapDelete("/statistic/leaderboard/all", () =>
            {
                store.Leaderboards.Clear();
                return Results.Ok();
            });
        }
    }
}
