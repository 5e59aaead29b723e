// Stand-in for the Android plug-in's Play Games services (sign-in and leaderboards, a service
// that can't be had here): connecting signs in the account a test gives (none: it fails), and
// the leaderboards hold the scores submitted to them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class GooglePlayerTemplate
{
	public string playerId, name, iconImageUrl, hiResImageUrl;
	public bool hasIconImage, hasHiResImage;
	// The pictures; none are loaded here.
	public Texture2D icon, image;
	public GooglePlayerTemplate(string pId, string pName, string iconUrl, string imageUrl, string pHasIconImage, string pHasHiResImage)
	{
		playerId = pId; name = pName; iconImageUrl = iconUrl; hiResImageUrl = imageUrl;
		hasIconImage = pHasIconImage == "true"; hasHiResImage = pHasHiResImage == "true";
	}
}

public class GPScore
{
	public string playerId;
	public long score;
	public DateTime time = DateTime.Now;
	public GPScore(string id, long s) { playerId = id; score = s; }
}

public class GPLeaderBoard
{
	public string id;
	public List<GPScore> scores = new List<GPScore>();
	public GPLeaderBoard(string id) { this.id = id; }

	/// <summary>Each player's best in the span and collection, highest first.</summary>
	List<GPScore> ranked(GPBoardTimeSpan span, GPCollectionType coll)
	{
		GooglePlayManager gp = SA_Singleton<GooglePlayManager>.instance;
		DateTime from = span == GPBoardTimeSpan.ALL_TIME ? DateTime.MinValue : span == GPBoardTimeSpan.WEEK ? DateTime.Now.AddDays(-7) : DateTime.Today;
		List<GPScore> r = new List<GPScore>();
		foreach (GPScore s in scores)
		{
			if (s.time < from || (coll == GPCollectionType.FRIENDS && !gp.friends.Contains(s.playerId) && s.playerId != gp.player.playerId)) continue;
			int i = r.FindIndex(o => o.playerId == s.playerId);
			if (i < 0) r.Add(s); else if (s.score > r[i].score) r[i] = s;
		}
		r.Sort((a, b) => b.score.CompareTo(a.score));
		return r;
	}
	/// <summary>The signed-in player's best; a score of 0 when there is none.</summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType coll)
	{
		string me = SA_Singleton<GooglePlayManager>.instance.player.playerId;
		return ranked(span, coll).Find(s => s.playerId == me) ?? new GPScore(me, 0);
	}
	/// <summary>The score at rank (from 1), or null past the last.</summary>
	public GPScore GetScore(int rank, GPBoardTimeSpan span, GPCollectionType coll)
	{
		List<GPScore> r = ranked(span, coll);
		return rank >= 1 && rank <= r.Count ? r[rank - 1] : null;
	}
}

public class GooglePlayManager : EventDispatcher<GooglePlayManager>
{
	public const string LEADERBOARDS_LOADED = "leaderboards_loaded";

	// The signed-in player, or null.
	public GooglePlayerTemplate player;
	// The players the service knows (the signed-in one and those a test puts on the boards).
	public List<GooglePlayerTemplate> players = new List<GooglePlayerTemplate>();
	public List<string> friends = new List<string>();
	public Dictionary<string, GPLeaderBoard> leaderboards = new Dictionary<string, GPLeaderBoard>();

	public GooglePlayerTemplate GetPlayerById(string id) { return players.Find(p => p.playerId == id); }
	/// <summary>The board with that id; null while no one is signed in.</summary>
	public GPLeaderBoard GetLeaderBoard(string id)
	{
		if (player == null) return null;
		GPLeaderBoard b;
		if (!leaderboards.TryGetValue(id, out b)) leaderboards[id] = b = new GPLeaderBoard(id);
		return b;
	}
	/// <summary>Kept on the board for the signed-in player; dropped when no one is signed in.</summary>
	public void SubmitScoreById(string id, long score)
	{
		GPLeaderBoard b = GetLeaderBoard(id);
		if (b != null) b.scores.Add(new GPScore(player.playerId, score));
	}
	/// <summary>Reports the board loaded (the board itself, every span and collection), or null when signed out.</summary>
	public void LoadTopScores(string id, GPBoardTimeSpan span, GPCollectionType coll, int max) { dispatchEvent(LEADERBOARDS_LOADED, GetLeaderBoard(id)); }
}

public class GooglePlayConnection : EventDispatcher<GooglePlayConnection>
{
	public const string PLAYER_CONNECTED = "player_connected";
	public const string PLAYER_DISCONNECTED = "player_disconnected";

	// The account that signs in when asked; none unless a test gives one.
	public GooglePlayerTemplate account;
	public GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void connect()
	{
		GooglePlayManager gp = SA_Singleton<GooglePlayManager>.instance;
		gp.player = account;
		if (account != null && !gp.players.Contains(account)) gp.players.Add(account);
		state = account != null ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
		dispatchEvent(account != null ? PLAYER_CONNECTED : PLAYER_DISCONNECTED, null);
	}
}
