// Stand-in for Unity's Social API (Game Center / Google Play Games sign-in and leaderboards): sign-in answers by
// the internet reachability, each leaderboard keeps the best score ReportScore gave it per user and ranks the
// local user among them, and the leaderboard UI is printed.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		/// LoadScores のあとの自分のスコア。スコアが無ければ rank は -1
		IScore localUserScore { get; }
		void LoadScores (Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// leaderboard id -> user id -> best score
		static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>> ();
		static LocalUser user = new LocalUser ();

		public static ILocalUser localUser { get { return user; } }

		public static ILeaderboard CreateLeaderboard ()
		{
			return new Leaderboard ();
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			bool ok = Online ();
			if (ok) {
				if (!boards.ContainsKey (board)) {
					boards [board] = new Dictionary<string, long> ();
				}
				long best;
				if (!boards [board].TryGetValue (user.id, out best) || score > best) {
					boards [board] [user.id] = score;
				}
			}
			if (callback != null) {
				callback (ok);
			}
		}

		/// <summary>
		/// Prints each stored board in score order instead of opening the platform's leaderboard
		/// screen.
		/// </summary>
		public static void ShowLeaderboardUI ()
		{
			if (!Online ()) {
				Engine.Print ("Leaderboard: not signed in or offline");
				return;
			}
			Engine.Print ("Leaderboard" + (boards.Count == 0 ? ": no scores" : ""));
			foreach (KeyValuePair<string, Dictionary<string, long>> board in boards) {
				Engine.Print ("[" + board.Key + "]");
				foreach (KeyValuePair<string, long> s in board.Value.OrderByDescending (s => s.Value)) {
					Engine.Print (Rank (board.Key, s.Key) + ". " + s.Key + " " + s.Value);
				}
			}
		}

		internal static void Reset ()
		{
			boards.Clear ();
			user = new LocalUser ();
		}

		static bool Online ()
		{
			return user.authenticated && Application.internetReachability != NetworkReachability.NotReachable;
		}

		// 1 + そのボードで自分より高いスコアの数。スコアが無ければ -1
		static int Rank (string board, string userID)
		{
			Dictionary<string, long> scores;
			long own;
			if (board == null || !boards.TryGetValue (board, out scores) || !scores.TryGetValue (userID, out own)) {
				return -1;
			}
			return 1 + scores.Values.Count (v => v > own);
		}

		class LocalUser : ILocalUser
		{
			public string id { get { return "LocalUser"; } }
			public bool authenticated { get; private set; }

			public void Authenticate (Action<bool> callback)
			{
				// Sign-in succeeds whenever the network is reachable, without contacting any game
				// service.
				authenticated = Application.internetReachability != NetworkReachability.NotReachable;
				if (callback != null) {
					callback (authenticated);
				}
			}
		}

		class Score : IScore
		{
			public string userID { get; set; }
			public long value { get; set; }
			public int rank { get; set; }
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore localUserScore { get; private set; }

			public void LoadScores (Action<bool> callback)
			{
				bool ok = Online ();
				if (ok) {
					Dictionary<string, long> scores;
					long own = 0;
					if (id != null && boards.TryGetValue (id, out scores)) {
						scores.TryGetValue (user.id, out own);
					}
					localUserScore = new Score { userID = user.id, value = own, rank = Rank (id, user.id) };
				}
				if (callback != null) {
					callback (ok);
				}
			}
		}
	}
}
