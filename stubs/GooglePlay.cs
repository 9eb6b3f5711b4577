// Stands in for the Google Play games plugin (sign-in, achievements, leaderboards): a plain local
// service that keeps the scores and achievements it is sent and answers from them. Events reach
// the listeners registered under their name at once. Every board the game keeps holds times, so
// a lower score ranks higher. The boards' scores are kept in a file beside the PlayerPrefs file
// (its path with ".leaderboards" added), as the real service keeps them from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { GLOBAL }

public class GPScore
{
	public string playerId;
	public long score;
	public int rank;
}

public class GPLeaderBoard
{
	internal List<GPScore> scores = new List<GPScore>();

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return scores.Find(entry => entry.playerId == GooglePlayManager.PlayerId);
	}

	// A player keeps only a best (lowest) score; equal scores share a rank.
	internal void Submit(string playerId, long score)
	{
		GPScore entry = scores.Find(s => s.playerId == playerId);
		if (entry == null)
			scores.Add(new GPScore { playerId = playerId, score = score });
		else if (score < entry.score)
			entry.score = score;
		else
			return;
		scores.Sort((a, b) => a.score.CompareTo(b.score));
		for (int i = 0; i < scores.Count; i++)
			scores[i].rank = i > 0 && scores[i].score == scores[i - 1].score ? scores[i - 1].rank : i + 1;
	}

	public override string ToString()
	{
		GPScore mine = GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
		return mine == null ? "no score of " + scores.Count : "rank " + mine.rank + " of " + scores.Count + " (" + mine.score + ")";
	}
}

public class GooglePlayEvents : MonoBehaviour
{
	Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	public void addEventListener(string eventName, Action listener)
	{
		Action known;
		listeners.TryGetValue(eventName, out known);
		listeners[eventName] = known + listener;
	}

	protected void dispatch(string eventName)
	{
		Action listener;
		if (listeners.TryGetValue(eventName, out listener) && listener != null)
			listener();
	}

	// The service lives on one object kept across scene loads, made when first asked for.
	protected static T Service<T>() where T : GooglePlayEvents
	{
		T found = FindObjectOfType<T>();
		if (found == null)
		{
			GameObject go = new GameObject(typeof(T).Name);
			DontDestroyOnLoad(go);
			found = go.AddComponent<T>();
		}
		return found;
	}
}

public class GooglePlayConnection : GooglePlayEvents
{
	GPConnectionState connectionState = GPConnectionState.STATE_DISCONNECTED;

	public static GooglePlayConnection instance
	{
		get { return Service<GooglePlayConnection>(); }
	}

	public static GPConnectionState state
	{
		get
		{
			GooglePlayConnection found = FindObjectOfType<GooglePlayConnection>();
			return found == null ? GPConnectionState.STATE_DISCONNECTED : found.connectionState;
		}
	}

	bool connecting;

	// Sign-in completes on the next frame, as a real service's answer comes later.
	public void connect()
	{
		connecting = connectionState != GPConnectionState.STATE_CONNECTED;
	}

	void Update()
	{
		if (!connecting)
			return;
		connecting = false;
		connectionState = GPConnectionState.STATE_CONNECTED;
		Debug.Log("GooglePlayConnection: player connected");
		dispatch("player_connected");
	}
}

public class GooglePlayManager : GooglePlayEvents
{
	public const string PlayerId = "player";
	// The event name SocialManager.Init listens for.
	const string LeaderboardsLoaded = "leaderboards_loeaded";

	Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
	HashSet<string> loadedBoards = new HashSet<string>();
	HashSet<string> unlockedAchievements = new HashSet<string>();
	Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	string boardsPath;

	public static GooglePlayManager instance
	{
		get { return Service<GooglePlayManager>(); }
	}

	// One line a score: board, player and score, tab-separated.
	void Awake()
	{
		boardsPath = PlayerPrefs.FilePath + ".leaderboards";
		if (!File.Exists(boardsPath))
			return;
		foreach (string line in File.ReadAllLines(boardsPath))
		{
			string[] field = line.Split('\t');
			Board(field[0]).Submit(field[1], long.Parse(field[2]));
		}
	}

	GPLeaderBoard Board(string leaderboardId)
	{
		GPLeaderBoard board;
		if (!boards.TryGetValue(leaderboardId, out board))
		{
			board = new GPLeaderBoard();
			boards[leaderboardId] = board;
		}
		return board;
	}

	public void submitScoreById(string leaderboardId, long score)
	{
		submitScoreOfPlayer(leaderboardId, PlayerId, score);
	}

	// Host entry: the scores of the other players the board holds.
	public void submitScoreOfPlayer(string leaderboardId, string playerId, long score)
	{
		Board(leaderboardId).Submit(playerId, score);
		File.WriteAllLines(boardsPath, boards.SelectMany(board => board.Value.scores.Select(entry => board.Key + "\t" + entry.playerId + "\t" + entry.score)));
	}

	public void reportAchievementById(string achievementId)
	{
		unlockedAchievements.Add(achievementId);
	}

	public void incrementAchievementById(string achievementId, int numSteps)
	{
		int steps;
		achievementSteps.TryGetValue(achievementId, out steps);
		achievementSteps[achievementId] = steps + numSteps;
	}

	public void loadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		Board(leaderboardId);
		loadedBoards.Add(leaderboardId);
		dispatch(LeaderboardsLoaded);
	}

	// Null until the board has been loaded.
	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return loadedBoards.Contains(leaderboardId) ? boards[leaderboardId] : null;
	}

	public void showAchievementsUI()
	{
		Debug.Log("GooglePlayManager: achievements unlocked: " + string.Join(", ", unlockedAchievements));
		foreach (KeyValuePair<string, int> steps in achievementSteps)
			Debug.Log("GooglePlayManager: " + steps.Key + " steps: " + steps.Value);
	}

	public void showLeaderBoardsUI()
	{
		foreach (KeyValuePair<string, GPLeaderBoard> board in boards)
			Debug.Log("GooglePlayManager: " + board.Key + ": " + board.Value);
	}
}
