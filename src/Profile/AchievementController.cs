/*
 * Reports player progress to whichever achievement service the player is signed into: Google Play
 * when the game manager says so, otherwise GameJolt, otherwise nothing. Start builds a fixed
 * catalogue, and the reporting handlers look entries up by display name, so a renamed entry makes
 * Find return null and the handler throws. On Google Play, progress goes out as increments or as
 * 100 percent reports. On GameJolt, the code keeps running counters in GameJoltAchievements,
 * compares them to thresholds itself, and checks the trophy list before unlocking.
 */
namespace Profile
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;
    using GooglePlayGames;
    using UnityEngine.SocialPlatforms;
    using GameJolt.API;
    using GameJolt.API.Core;
    using GameJolt.API.Objects;

    public class AchievementController : MonoBehaviour
    {
        /// <summary>
        /// Filled in Start and null until then, so handlers called earlier throw.
        /// </summary>
        private List<Achievement> _achievements;
        private GameJoltController _gameJoltController;
        private GameManager _gameManager;

        /// <summary>
        /// GameJolt progress counters keyed by names such as "_lifeTimeDumpsters" and "_nineLives";
        /// the handlers read them with First, which throws if the key has not been loaded.
        /// </summary>
        public Dictionary<string, int> GameJoltAchievements = new Dictionary<string, int>();

        public bool SignedIn_Android = false;

        // Use this for initialization
        void Start()
        {
            _achievements = new List<Achievement>
            {
                new Achievement { Name = "Part Time Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_PART_TIME_DUMPER", GameJoltId = 37244, PlayerPrefId = "achievement_PartTimeDumper" },
                new Achievement { Name = "Junior Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_JUNIOR_DUMPER", GameJoltId = 37245, PlayerPrefId="achievement_JuniorDumper" },
                new Achievement { Name = "Senior Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_SENIOR_DUMPER", GameJoltId = 37246, PlayerPrefId="achievement_SeniorDumper" },
                new Achievement { Name = "Dumping Supervisor", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_DUMPING_SUPERVISOR", GameJoltId = 37247, PlayerPrefId="achievement_DumpingSupervisor" },
                new Achievement { Name = "Dumpster DejaVu", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_DUMPSTER_DEJAVU", GameJoltId = 37248, PlayerPrefId="achievement_DumpsterDejaVu" },
                new Achievement { Name = "Extreme Dumpster DejaVu", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_EXTREME_DUMPSTER_DEJAVU", GameJoltId = 37249, PlayerPrefId="achievement_ExtremeDumpsterDejaVu" },
                new Achievement { Name = "Beginner Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_BEGINNER_DUMPER", GameJoltId = 37250, PlayerPrefId="achievement_BeginnerDumper" },
                new Achievement { Name = "Novice Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_NOVICE_DUMPER", GameJoltId = 37251, PlayerPrefId="achievement_NoviceDumper" },
                new Achievement { Name = "Advanced Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_ADVANCED_DUMPER", GameJoltId = 37252, PlayerPrefId="achievement_AdvancedDumper" },
                new Achievement { Name = "Expert Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_EXPERT_DUMPER", GameJoltId = 0, PlayerPrefId="achievement_ExpertDumper" },
                new Achievement { Name = "Master Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_MASTER_DUMPER", GameJoltId = 37253, PlayerPrefId="achievement_MasterDumper" },
                new Achievement { Name = "Nine Lives", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_NINE_LIVES", GameJoltId = 37254, PlayerPrefId="achievement_NineLives" },
                new Achievement { Name = "Rapid Dumper", GooglePlayId = "GOOGLE_PLAY_ACHIEVEMENT_ID_RAPID_DUMPER", GameJoltId = 37255, PlayerPrefId="achievement_RapidDumper" },
            };

            _gameJoltController = FindObjectOfType<GameJoltController>();
            _gameManager = FindObjectOfType<GameManager>();
        }

        /// <summary>
        /// Asks the GameJoltController to populate achievements, then shows this object's panel and
        /// plays its opening animation.
        /// </summary>
        public void ShowAllAchievements_Click()
        {
            // populate the achievements from the online database
            FindObjectOfType<GameJoltController>().PopulateAchievements();

            gameObject.SetActive(true);
            gameObject.GetComponent<Animation>().Play();
        }

        /// <summary>
        /// Adds a finished game's score toward four lifetime tiers at once, which on GameJolt sit
        /// at 500, 1000, 2000 and 5000.
        /// </summary>
        public void IncreaseLifetimeAchievement(int score)
        {
            // Google Play gets the raw score as an increment on each of the four lifetime
            // achievements; no threshold checks happen on this side.
            if (_gameManager.SignedIn_GP)
            {
                // increment the result of every achievement by amount
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievements.Find(x => x.Name == "Part Time Dumper").GooglePlayId, score, (bool success) => { });
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievements.Find(x => x.Name == "Junior Dumper").GooglePlayId, score, (bool success) => { });
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievements.Find(x => x.Name == "Senior Dumper").GooglePlayId, score, (bool success) => { });
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievements.Find(x => x.Name == "Dumping Supervisor").GooglePlayId, score, (bool success) => { });
            }
            else if (_gameJoltController.SignedIn)
            {
                // retrieve current dumpsters achievement amount
                int lifetimeDumpsters = GameJoltAchievements.First(x => x.Key == "_lifeTimeDumpsters").Value;

                // update dumpsters achievement amount
                UpdateAchievement("_lifeTimeDumpsters", score);

                // check trophies
                if (lifetimeDumpsters < 500 && lifetimeDumpsters + score >= 500)
                {
                    // lifetimeDumpsters was read before UpdateAchievement, so a tier unlocks only
                    // when this score carries the old total across its threshold. With 480 stored
                    // and a score of 30, 480 < 500 and 510 >= 500 unlock Part Time Dumper, while
                    // 1000 is not reached; a total already past a threshold never unlocks it
                    // again.
                    _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Part Time Dumper").GameJoltId, "Part Time Dumper");
                }
                if (lifetimeDumpsters < 1000 && lifetimeDumpsters + score >= 1000)
                {
                    _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Junior Dumper").GameJoltId, "Junior Dumper");
                }
                if (lifetimeDumpsters < 2000 && lifetimeDumpsters + score >= 2000)
                {
                    _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Senior Dumper").GameJoltId, "Senior Dumper");
                }
                if (lifetimeDumpsters < 5000 && lifetimeDumpsters + score >= 5000)
                {
                    _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Dumping Supervisor").GameJoltId, "Dumping Supervisor");
                }
            }
        }

        /// <summary>
        /// Adds one to the Nine Lives counter: Google Play gets an increment of 1, while GameJolt
        /// gets its local and online counter raised by 1 and an unlock check.
        /// </summary>
        public void HandleFluffyAchievement()
        {
            Achievement fluffyAchievement = _achievements.Find(x => x.Name == "Nine Lives");

            if (_gameManager.SignedIn_GP)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(fluffyAchievement.GooglePlayId, 1, (bool success) => { });
            }
            else if (_gameJoltController.SignedIn)
            {
                // retrieve current fluffyDeaths amount
                int currenFluffyDeaths = GameJoltAchievements.First(x => x.Key == "_nineLives").Value;

                // update fluffyDeaths amount
                UpdateAchievement("_nineLives", 1);

                Debug.Log(currenFluffyDeaths);

                // is the combination of current achievement progress and new = 50? and its nt unlocke already?
                Trophies.Get(trophies =>
                {
                    // Unlocks only on the call that makes the count exactly 50 (49 stored before,
                    // plus 1), and only if the trophy list still shows it locked; counts beyond 50
                    // never trigger it.
                    if((currenFluffyDeaths + 1) == 50 && !trophies.First(y => y.ID == fluffyAchievement.GameJoltId).Unlocked)
                    {
                        _gameJoltController.UnlockAchievement(fluffyAchievement.GameJoltId, fluffyAchievement.Name);
                    }
                });
            }
        }

        /// <summary>
        /// Handles per-game score milestones, and only exact scores count: on Google Play a score
        /// of 10, 50, 100, 150 or 200 reports that tier complete, while a call with 51 reports
        /// nothing.
        /// </summary>
        public void HandleSingleGameAchievements(int score)
        {
            if (_gameManager.SignedIn_GP)
            {
                if (score == 10)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Beginner Dumper").GooglePlayId, 100, success => { });
                }
                else if (score == 50)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Novice Dumper").GooglePlayId, 100, success => { });
                }
                else if (score == 100)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Advanced Dumper").GooglePlayId, 100, success => { });
                }
                else if (score == 150)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Expert Dumper").GooglePlayId, 100, success => { });
                }
                else if (score == 200)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Master Dumper").GooglePlayId, 100, success => { });
                }
            }
            else if (_gameJoltController.SignedIn)
            {
                // Set inside the asynchronous Trophies.Get callback; the checks that use it run
                // later in the same callback.
                int highestTrophyUnlocked = 0;

                Trophies.Get(trophies => {

                    // The checks run lowest tier first, so each later unlocked tier overwrites the
                    // value, leaving the highest unlocked tier among 10, 50, 100 and 200.
                    if (trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Beginner Dumper").GameJoltId).Unlocked)
                    {
                        highestTrophyUnlocked = 10;
                    }
                    if (trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Novice Dumper").GameJoltId).Unlocked)
                    {
                        highestTrophyUnlocked = 50;
                    }
                    if (trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Advanced Dumper").GameJoltId).Unlocked)
                    {
                        highestTrophyUnlocked = 100;
                    }
                    if (trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Master Dumper").GameJoltId).Unlocked)
                    {
                        highestTrophyUnlocked = 200;
                    }

                    // A tier unlocks only if no equal or higher tier is unlocked: with Novice (50)
                    // already unlocked, a score of 10 leaves Beginner locked.
                    if (score == 10 && highestTrophyUnlocked < 10)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Beginner Dumper").GameJoltId, "Beginner Dumper");
                    }
                    else if (score == 50 && highestTrophyUnlocked < 50)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Novice Dumper").GameJoltId, "Novice Dumper");
                    }
                    else if (score == 100 && highestTrophyUnlocked < 100)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Advanced Dumper").GameJoltId, "Advanced Dumper");
                    }
                    else if (score == 200 && highestTrophyUnlocked < 200)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Master Dumper").GameJoltId, "Master Dumper");
                    }
                });
            }
        }

        /// <summary>
        /// Reports the DejaVu tiers when counter is exactly 5 or 10; other values do nothing.
        /// </summary>
        public void HandleDejaVuAchievements(int counter)
        {
            if (_gameManager.SignedIn_GP)
            {
                if (counter == 5)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Dumpster DejaVu").GooglePlayId, 100, success => { });
                }
                else if (counter == 10)
                {
                    Social.ReportProgress(_achievements.Find(x => x.Name == "Extreme Dumpster DejaVu").GooglePlayId, 100, success => { });
                }
            }
            else if (_gameJoltController.SignedIn)
            {
                // The trophy list arrives in a callback, so the unlock decisions run after this
                // method has returned.
                Trophies.Get(trophies => {

                    Debug.Log("Entered Trophies for DejaVu");
                    Debug.Log("Trophy 5: " + trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Dumpster DejaVu").GameJoltId).Unlocked);
                    Debug.Log("Trophy 10: " + trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Extreme Dumpster DejaVu").GameJoltId).Unlocked);

                    // Each tier is unlocked only while the trophy list still shows it locked, so a
                    // trophy already unlocked is skipped.
                    if (counter == 5 && !trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Dumpster DejaVu").GameJoltId).Unlocked)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Dumpster DejaVu").GameJoltId, "Dumpster DejaVu");
                    }
                    else if (counter == 10 && !trophies.First(x => x.ID == _achievements.Find(y => y.Name == "Extreme Dumpster DejaVu").GameJoltId).Unlocked)
                    {
                        _gameJoltController.UnlockAchievement(_achievements.Find(x => x.Name == "Extreme Dumpster DejaVu").GameJoltId, "Extreme Dumpster DejaVu");
                    }
                });      
            }
        }

        /// <summary>
        /// Adds amount to the local counter and passes the same amount, the increment rather than
        /// the new total, to UpdateAchievementData. The name must already be a key, since First
        /// throws on a missing one.
        /// </summary>
        private void UpdateAchievement(string name, int amount)
        {
            GameJoltAchievements[name] = GameJoltAchievements.First(x => x.Key == name).Value + amount;

            // online storage
            _gameJoltController.UpdateAchievementData(name, amount);
        }
    }
}
