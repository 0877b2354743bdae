/*
 * Wraps Unity's Social API for sign-in, leaderboard display, score reporting and reading the local
 * player's rank. Each call returns at once and its result arrives later in a callback.
 * GetMyRanking's callback writes the rank into PlayerDataManagerScript's game data and flags. Auth
 * and ReportScore log success or failure when no callback is passed.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class iOSRankingUtility
{
    /// <summary>
    /// サインインを行います
    /// </summary>
    /// <param name="callBack"></param>
    public static void Auth(System.Action<bool> callBack = null)
    {
        if (callBack == null)
        {
            callBack = (bool success) => {
                Debug.Log(success ? "認証成功" : "認証失敗");
            };
        }
        Social.localUser.Authenticate(callBack);
    }
    /// <summary>
    /// 自身のランキングを取得し、ローカル変数に格納する
    /// </summary>
    public static void GetMyRanking(string leaderboardID)
    {
        int rankNumber = -1;
        ILeaderboard LocalLeaderboard;
        LocalLeaderboard = Social.CreateLeaderboard();
        LocalLeaderboard.id = leaderboardID;
        // LoadScores runs asynchronously, and the lambda only sets rankNumber when loading
        // succeeds.
        LocalLeaderboard.LoadScores(result =>
        {
            if (result)
            {
                rankNumber = LocalLeaderboard.localUserScore.rank;
                // A rank of -1 is ignored, which leaves Ranking, BestRankingNum and both flags
                // unchanged.
                if (rankNumber != -1)
                {
                    // A smaller number is a better place. With a best of 12, a new rank of 7 sets
                    // RankUpFlg and makes 7 the best; a new rank of 15 clears RankUpFlg and keeps
                    // 12 as the best. Ranking is set to the new rank in both cases.
                    if (rankNumber < PlayerDataManagerScript.Instance.GameData.BestRankingNum)
                    {
                        //順位が上がってたらランクアップフラグを立てる
                        PlayerDataManagerScript.Instance.RankUpFlg = true;
                        //順位が上がってたら、最高を更新する
                        PlayerDataManagerScript.Instance.GameData.BestRankingNum = rankNumber;
                    }
                    else
                    {
                        PlayerDataManagerScript.Instance.RankUpFlg = false;
                    }
                    PlayerDataManagerScript.Instance.GameData.Ranking = rankNumber;
                    // RankingKousin is set for every accepted rank, whether or not it improved.
                    PlayerDataManagerScript.Instance.RankingKousin = true;
                }
            }
        });
    }
    /// <summary>
    /// UnityのランキングUIを表示します
    /// </summary>
    public static void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
    /// <summary>
    /// スコア報告用のコールバックを用意する
    /// </summary>
    /// <param name="leaderboardID"></param>
    /// <param name="score"></param>
    /// <param name="callBack"></param>
    public static void ReportScore(string leaderboardID, long score, System.Action<bool> callBack = null)
    {
        if (callBack == null)
        {
            callBack = (bool success) => {
                Debug.Log(success ? "スコア送信成功" : "スコア送信失敗");
            };
        }
        // Social.ReportScore takes the score first and the board ID second, the reverse of this
        // method's parameter order.
        Social.ReportScore(score, leaderboardID, callBack);
    }
}
