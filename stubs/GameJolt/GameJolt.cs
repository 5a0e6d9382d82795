// Stand-in for the Game Jolt client: one in-memory service for one run; the setting GAMEJOLT_USER names the account that signs in.
using System;
using System.Collections.Generic;
using System.Linq;
using GameJolt.API.Core;
using GameJolt.API.Objects;
using UnityEngine;

namespace GameJolt.API.Core
{
    /// <summary>
    /// A plain class created with new on first use. The library's MonoSingleton is a MonoBehaviour
    /// that lives on a GameObject.
    /// </summary>
    public class MonoSingleton<T> where T : new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}

namespace GameJolt.API.Objects
{
    public class User
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }

        public void SignOut()
        {
            if (Manager.Instance.CurrentUser == this)
            {
                Manager.Instance.CurrentUser = null;
            }
        }
    }

    public class Score
    {
        public int Value { get; internal set; }
        public string PlayerName { get; internal set; }
        public int UserID { get; internal set; }
    }

    public class Trophy
    {
        public int ID { get; internal set; }
        public string Title { get; internal set; }
        public string Description { get; internal set; }
        public bool Unlocked { get; internal set; }
    }
}

namespace GameJolt.API
{
    public enum DataStoreOperation
    {
        ADD
    }

    public class Manager : MonoSingleton<Manager>
    {
        public User CurrentUser { get; internal set; }
    }

    /// <summary>What the service holds: accounts, scores, unlocked trophies and stored data.</summary>
    internal static class Service
    {
        internal static readonly Dictionary<string, User> Accounts = new Dictionary<string, User>();
        internal static readonly List<(int Table, Score Score)> Scores = new List<(int, Score)>();
        internal static readonly HashSet<(int User, int Trophy)> Unlocked = new HashSet<(int, int)>();
        internal static readonly Dictionary<(int Scope, string Key), string> Data = new Dictionary<(int, string), string>();

        internal static readonly Dictionary<int, (string Title, string Description)> TrophyTable = new Dictionary<int, (string, string)>
        {
            { 37244, ("Part Time Dumper", "Empty 500 bins in all.") },
            { 37245, ("Junior Dumper", "Empty 1000 bins in all.") },
            { 37246, ("Senior Dumper", "Empty 2000 bins in all.") },
            { 37247, ("Dumping Supervisor", "Empty 5000 bins in all.") },
            { 37248, ("Dumpster DejaVu", "Empty 5 bins in a row on one side.") },
            { 37249, ("Extreme Dumpster DejaVu", "Empty 10 bins in a row on one side.") },
            { 37250, ("Beginner Dumper", "Score 10 in one round.") },
            { 37251, ("Novice Dumper", "Score 50 in one round.") },
            { 37252, ("Advanced Dumper", "Score 100 in one round.") },
            { 37253, ("Master Dumper", "Score 200 in one round.") },
            { 37254, ("Nine Lives", "Run over Fluffy 50 times.") },
            { 37255, ("Rapid Dumper", "Keep up a very quick pace.") },
        };

        internal static User User
        {
            get { return Manager.Instance.CurrentUser; }
        }

        internal static void Reset()
        {
            Accounts.Clear();
            Scores.Clear();
            Unlocked.Clear();
            Data.Clear();
            Manager.Instance.CurrentUser = null;
        }

        /// <summary>The answer comes on a later frame, as a web request's does.</summary>
        internal static void Answer<T>(Action<T> callback, T value)
        {
            if (callback != null)
            {
                Engine.Later(() => callback(value));
            }
        }

        /// <summary>The signed-in user's ID for private data, 0 for global data, null when there is no user.</summary>
        internal static int? Scope(bool global)
        {
            return global ? 0 : User?.ID;
        }
    }

    public static class Scores
    {
        public static void Add(int value, string text, int table, string extra, Action<bool> callback)
        {
            if (Service.User != null)
            {
                Service.Scores.Add((table, new Score { Value = value, PlayerName = Service.User.Name, UserID = Service.User.ID }));
            }
            Service.Answer(callback, Service.User != null);
        }

        public static void Add(int value, string text, string guestName, int table, string extra, Action<bool> callback)
        {
            Service.Scores.Add((table, new Score { Value = value, PlayerName = guestName, UserID = 0 }));
            Service.Answer(callback, true);
        }

        public static void Get(Action<Score[]> callback, int table, int limit, bool userOnly)
        {
            Service.Answer(callback, Service.Scores
                .Where(s => s.Table == table && (!userOnly || Service.User != null && s.Score.UserID == Service.User.ID))
                .Select(s => s.Score).OrderByDescending(s => s.Value).Take(limit).ToArray());
        }
    }

    public static class Trophies
    {
        public static void Get(Action<Trophy[]> callback)
        {
            User user = Service.User;
            Service.Answer(callback, user == null ? null : Service.TrophyTable.Select(t => new Trophy
            {
                ID = t.Key,
                Title = t.Value.Title,
                Description = t.Value.Description,
                Unlocked = Service.Unlocked.Contains((user.ID, t.Key))
            }).ToArray());
        }

        public static void Unlock(int id, Action<bool> callback)
        {
            bool known = Service.User != null && Service.TrophyTable.ContainsKey(id);
            if (known)
            {
                Service.Unlocked.Add((Service.User.ID, id));
            }
            Service.Answer(callback, known);
        }
    }

    public static class DataStore
    {
        public static void Set(string key, string value, bool global, Action<bool> callback)
        {
            int? scope = Service.Scope(global);
            if (scope != null)
            {
                Service.Data[(scope.Value, key)] = value;
            }
            Service.Answer(callback, scope != null);
        }

        public static void Get(string key, bool global, Action<string> callback)
        {
            int? scope = Service.Scope(global);
            Service.Answer(callback, scope != null && Service.Data.TryGetValue((scope.Value, key), out string value) ? value : null);
        }

        public static void GetKeys(bool global, Action<string[]> callback)
        {
            int? scope = Service.Scope(global);
            Service.Answer(callback, scope == null ? null : Service.Data.Keys.Where(k => k.Scope == scope).Select(k => k.Key).ToArray());
        }

        /// <summary>ADD adds the value to the stored number (a missing key counts as 0) and answers the new value.</summary>
        public static void Update(string key, string value, DataStoreOperation operation, bool global, Action<string> callback)
        {
            int? scope = Service.Scope(global);
            string result = null;
            if (scope != null && int.TryParse(value, out int amount))
            {
                int.TryParse(Service.Data.TryGetValue((scope.Value, key), out string stored) ? stored : "0", out int number);
                result = Service.Data[(scope.Value, key)] = (number + amount).ToString();
            }
            Service.Answer(callback, result);
        }
    }
}

namespace GameJolt.UI
{
    public class Manager : MonoSingleton<Manager>
    {
        /// <summary>Signs in the account that GAMEJOLT_USER names, made on its first sign-in; fails with none.</summary>
        public void ShowSignIn(Action<bool> callback)
        {
            string name = Environment.GetEnvironmentVariable("GAMEJOLT_USER");
            Engine.Later(() =>
            {
                if (!string.IsNullOrEmpty(name))
                {
                    if (!API.Service.Accounts.ContainsKey(name))
                    {
                        API.Service.Accounts[name] = new User { ID = 1000 + API.Service.Accounts.Count, Name = name };
                    }
                    API.Manager.Instance.CurrentUser = API.Service.Accounts[name];
                }
                callback(!string.IsNullOrEmpty(name));
            });
        }
    }
}
