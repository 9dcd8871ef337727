// The game server stand-in's memory: users with their progress, social binding, referrals, segment,
// OneSignal id, claimed news and rewarded action uses; leaderboard entries; and the seed data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    // Serialised as the game's UserDTO; the [JsonIgnore] members stay on the server.
    public class User
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Region { get; set; }
        public string Image { get; set; }
        public string Nickname { get; set; }
        public bool Test { get; set; }
        public bool LogEnabled { get; set; }
        public bool SubscriptionVIP { get; set; }
        public bool SubscriptionEnergy { get; set; }
        public bool Purchaser { get; set; }
        public bool DisableLeaderboard { get; set; }
        public int Level { get; set; }
        public int AvatarIndex { get; set; }

        [JsonIgnore] public string Social;      // "PROVIDER:socialUserId", or null
        [JsonIgnore] public string Segment;
        [JsonIgnore] public string ReferralKey;
        [JsonIgnore] public List<string> Invited = new List<string>();
        [JsonIgnore] public string OneSignalId;
        [JsonIgnore] public string Progress;
        [JsonIgnore] public int Version;
        [JsonIgnore] public long UpdatedAt;     // of the last progress save, Unix ms; 0 = none
        [JsonIgnore] public HashSet<string> ClaimedNews = new HashSet<string>();
        [JsonIgnore] public Dictionary<string, long> ActionUses = new Dictionary<string, long>();
    }

    public class LeaderboardEntry
    {
        public string PlayerId;
        public string Region;
        public long Score;
        public DateTimeOffset UpdatedAt;
    }

    public class Store
    {
        public readonly JsonObject Seed;
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        // by metric id, then player id
        public readonly Dictionary<string, Dictionary<string, LeaderboardEntry>> Leaderboards = new Dictionary<string, Dictionary<string, LeaderboardEntry>>();

        public Store()
        {
            using Stream seed = typeof(Store).Assembly.GetManifestResourceStream("seed.json");
            Seed = JsonNode.Parse(seed).AsObject();
        }

        public User CreateUser(string social)
        {
            // The game keeps a player id only when it is a GUID (Utils.IsGuid).
            string id = Guid.NewGuid().ToString("N");
            // Segments alternate by sign-up order, so the two test groups fill evenly.
            var user = new User { Id = id, Social = social, Segment = Users.Count % 2 == 0 ? "a" : "b", ReferralKey = "ref-" + id };
            Users[id] = user;
            return user;
        }

        public User FindBySocial(string social)
        {
            foreach (User user in Users.Values)
                if (user.Social == social) return user;
            return null;
        }

        public User FindByReferralKey(string key)
        {
            foreach (User user in Users.Values)
                if (user.ReferralKey == key) return user;
            return null;
        }

        // The seed entry of that id in the named list, or null.
        public JsonObject SeedItem(string list, string id)
        {
            foreach (JsonNode item in Seed[list].AsArray())
                if ((string)item["id"] == id) return item.AsObject();
            return null;
        }
    }
}
