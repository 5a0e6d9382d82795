/*
 * Connects the game's menus to the Game Jolt API. Off Android, and after each successful sign-in
 * dialog, it switches on the online buttons, takes the player name from the account and hands
 * AchievementController a dictionary of achievement counters. It fetches scores and trophies and
 * builds UI rows from prefabs. It submits scores either as the signed-in user or under the name
 * held by ConfigurePlayerName, and it reads and writes counters in the data store. Every API call
 * reports back through a callback, which may run after the calling method has returned.
 */
using UnityEngine;
using GameJolt.API;
using GameJolt.API.Core;
using GameJolt.API.Objects;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Profile;

public class GameJoltController : MonoBehaviour {

	private GameManager _gameManager;
	/// <summary>
	/// Left at its default of false and passed as the global-scope flag to every DataStore call
	/// here.
	/// </summary>
	private bool _globalData;
	
	public GameObject ScorePrefab;
	public GameObject ScoreList;
	public Text[] LeaderboardText;
	public GameObject AchievementDisabledPrefab;
	public GameObject AchievementEnabledPrefab;
	public GameObject AchievementList;
	public GameObject AchievementNotification;
	public bool SignedIn;

	void Start () {
		_gameManager = GameObject.Find ("Main Camera").GetComponent<GameManager> ();

		// On Android the session check is skipped, so SignedIn stays false until SignIn succeeds.
		if (Application.platform != RuntimePlatform.Android) {				
			if (Manager.Instance.CurrentUser != null)
				SignedInHandler ();

			SignedIn = Manager.Instance.CurrentUser != null;
		}
	}

	public void SignIn() {
		_gameManager.Audio_UIClick.Play ();

		// Any existing session is ended first, so the dialog starts with no current user.
		if (Manager.Instance.CurrentUser != null)
			SignOut ();

		GameJolt.UI.Manager.Instance.ShowSignIn ((bool success) => {
			if (success) {
				SignedInHandler ();
			}

			// A cancelled dialog leaves SignedIn false, even though the earlier session was
			// already ended.
			this.SignedIn = success;
		});
	}

	public void SignedInHandler() {
		_gameManager.ToggleGameJoltButtons (true);

		// If the name-entry window is open, the main menu is shown instead, because the name is
		// taken from the account below.
		if (_gameManager.MainMenuButtons.Find (x => x.name == "Window_SetPlayerName").activeSelf) {
			_gameManager.ToggleMainMenu (true);
		}

		// GetAllAchivementData may return before its callback fills the dictionary, so the
		// controller keeps that same object and sees it filled in place.
		FindObjectOfType<AchievementController>().GameJoltAchievements = GetAllAchivementData();
		FindObjectOfType<ConfigurePlayerName> ().SetPlayerName (Manager.Instance.CurrentUser.Name);

		GameObject.Find ("GameJolt_Achievements").SetActive (true);
	}

	public void SignOut() {
		_gameManager.ToggleGameJoltButtons (false);

		if (Manager.Instance.CurrentUser != null)
			Manager.Instance.CurrentUser.SignOut ();
		this.SignedIn = false;
	}

	public void PopulateLeadboard(int tableId = 0) {	
		// The trailing arguments request table 0, a limit of 15 scores, and not only the current
		// user's.
		Scores.Get ((Score[] scores) => {
			// The three top texts are reset to the normal colour so that an earlier highlight does
			// not carry over.
			LeaderboardText[0].color = new Color(0.44f, 0.4f, 0.32f, 1f);
			LeaderboardText[1].color = new Color(0.44f, 0.4f, 0.32f, 1f);
			LeaderboardText[2].color = new Color(0.44f, 0.4f, 0.32f, 1f);

			if (scores != null) {
				// Comparing y to x sorts in descending order: 900 comes before 500.
				System.Array.Sort(scores,(Score x, Score y) => y.Value.CompareTo(x.Value));

				// Indices 0–2 fill the fixed texts, and the rest (at most 12 under the limit of
				// 15) become scroll rows.
				for (int i = 0; i < scores.Length; i++) {
					if (i < 3) {
						//First 3 are shown in the leaderboard texts
						LeaderboardText[i].text = string.Format ("{0} \n {1}", scores[i].PlayerName, scores[i].Value.ToString ());

						if (Check_IsScorePlayers(scores[i]))
							LeaderboardText[i].color = new Color(0.89f, 0.26f, 0.21f, 1f);
					} else {
						//Instantiate object and populate leaderboard scroll view
						GameObject newScoreObj = Object.Instantiate (ScorePrefab);

						newScoreObj.transform.FindChild ("Name").GetComponent<Text>().text = scores[i].PlayerName;
						newScoreObj.transform.FindChild ("Score").GetComponent<Text>().text = scores[i].Value.ToString ();
						newScoreObj.transform.SetParent (ScoreList.transform);
						// Scale is reset after parenting so that rows keep unit scale inside the
						// list.
						newScoreObj.transform.localScale = new Vector3(1, 1, 1);

						if (Check_IsScorePlayers(scores[i])) {
							newScoreObj.transform.FindChild ("Name").GetComponent<Text>().color = new Color(0.89f, 0.26f, 0.21f, 1f);
							newScoreObj.transform.FindChild ("Score").GetComponent<Text>().color = new Color(0.89f, 0.26f, 0.21f, 1f);
						}
					}
				}
			}
		}, 0, 15, false);
	}

	bool Check_IsScorePlayers(Score score)
	{
		// A UserID of 0 never matches, so scores submitted without an account are not highlighted.
		return score.UserID != 0 && Manager.Instance.CurrentUser != null && Manager.Instance.CurrentUser.ID == score.UserID;
	}

	public void ToggleLeaderboard(GameObject leaderboard) {
		_gameManager.Audio_UIClick.Play ();

		leaderboard.SetActive (!leaderboard.activeSelf);

		if (leaderboard.activeSelf) {
			PopulateLeadboard ();
			leaderboard.GetComponent<Animation>().Play ();
			_gameManager.WindowMainMenu.SetActive (false);

			if (_gameManager.WindowGameOverDialogue.activeSelf) {
				_gameManager.HandleGameRestart (true, true);
			}

			_gameManager.ButtonMenu.SetActive (false);
		} else {
			// Rows are destroyed on close, so the next open does not show them twice.
			foreach(Transform child in ScoreList.transform) {
				Destroy(child.gameObject);
			}

			_gameManager.WindowMainMenu.SetActive (true);
			_gameManager.WindowMainMenu.GetComponent<Animation>().Play ();

			if (_gameManager.GameRunning) {
				_gameManager.ButtonMenu.SetActive (true);
			}
		}
	}

	public void SubmitScore (int amount) {
		if (this.SignedIn) {
			// Signed in, the score goes to the current user. Otherwise the overload sends the name
			// from ConfigurePlayerName. In both cases the score's text is the number itself.
			Scores.Add (amount, amount.ToString(), 0, string.Empty, (bool success) => {});
		} else {
			Scores.Add (amount, amount.ToString (), FindObjectOfType<ConfigurePlayerName>().GetPlayerName(), 0, string.Empty, (bool success) => {});
		}
	}

	public void PopulateAchievements() {
		// Locked trophies are numbered from 1 in sorted order.
		int lockedCount = 1;

		Trophies.Get((Trophy[] trophies) => {
			if (trophies != null) {
				// For bool, false sorts before true, so swapping x and y puts unlocked trophies
				// first. For [locked, unlocked, locked], the unlocked one is listed first and the
				// two locked ones are labelled 1 and 2.
				System.Array.Sort(trophies,(Trophy x, Trophy y) => y.Unlocked.CompareTo(x.Unlocked));

				foreach(Trophy trophy in trophies) {
					GameObject toInstantiate = trophy.Unlocked ? AchievementEnabledPrefab : AchievementDisabledPrefab; 
					GameObject newTrophyObj = Object.Instantiate (toInstantiate);

					if (!trophy.Unlocked) {
						newTrophyObj.transform.FindChild ("Image/Text").GetComponent<Text> ().text = lockedCount.ToString ();
						lockedCount++;
					}

					newTrophyObj.transform.FindChild ("Information/Name").GetComponent<Text>().text = trophy.Title;
					newTrophyObj.transform.FindChild ("Information/Description").GetComponent<Text>().text = trophy.Description;
					newTrophyObj.transform.SetParent (AchievementList.transform);
					newTrophyObj.transform.localScale = new Vector3(1, 1, 1);
				}
			}
		});
	}

	public void UnlockAchievement(int id, string name) {
		Trophies.Unlock (id, (bool success) => {
			if (success) {
				AchievementNotification.GetComponentInChildren<Text>().text = string.Format("{0} Achievement Unlocked!", name);
				AchievementNotification.GetComponent<Animator>().SetTrigger("ShowAchievement");
			}
		});
	}

	public void SetAchievementData(string name, int amount) {
		DataStore.Set (name, amount.ToString (), this._globalData, (bool success) => {});
	}

	public void UpdateAchievementData(string name, int amount) {
		// ADD increases the stored value rather than replacing it: a stored 3 plus 2 gives 5.
		DataStore.Update(name, amount.ToString(), DataStoreOperation.ADD, this._globalData, null);
	}

	public int GetAchievementData(string name) {
		int score = 0;

		DataStore.Get (name, this._globalData, (string value) => {
			if (value != null) {
				int.TryParse (value, out score);

				// The dictionary entry is overwritten only when the stored value differs, so
				// AchievementController gets the value even if this method has already returned.
				if (FindObjectOfType<AchievementController> ().GameJoltAchievements.First (x=> x.Key == name).Value != score) {
					FindObjectOfType<AchievementController> ().GameJoltAchievements [name] = score;
				}
			}
		});

		// If the callback has not yet run, this returns 0.
		return score;
	}

	public Dictionary<string, int> GetAllAchivementData() {
		Dictionary<string, int> achievementInfo = new Dictionary<string, int>();

		DataStore.GetKeys (this._globalData, (string[] keys) => {
			// When no keys exist yet, both counters are created as 0, both remotely and in the
			// dictionary.
			if (keys.Length == 0) {
				SetAchievementData("_lifeTimeDumpsters", 0);
				SetAchievementData ("_nineLives", 0);

				achievementInfo.Add("_lifeTimeDumpsters", 0);
				achievementInfo.Add("_nineLives", 0);
			} else {
				// The values added here may be 0 at first and are corrected later through the
				// dictionary write in GetAchievementData.
				achievementInfo.Add("_lifeTimeDumpsters", GetAchievementData("_lifeTimeDumpsters"));
				achievementInfo.Add("_nineLives", GetAchievementData("_nineLives"));
			}
		});

		return achievementInfo;
	}
}
