// Stand-in for the Adfurikun SDK's AdfurikunMovieRewardUtility component: a reward video that is
// prepared when the network is reachable; playing it reports each status to the registered
// object's MovieRewardCallback (SendMessage with an ArrayList: status number, title, message),
// ending in FINISH and CLOSE, after which the next video is prepared.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public enum ADF_MovieStatus
	{
		NONE,
		PLAYING,
		PLAY_END,
		FINISH,
		ERROR,
		CLOSE
	}

	private GameObject srcObject;
	private bool prepared;

	// Prepares a video when the network is reachable (the engine calls it once; callers may again).
	public void Start()
	{
		prepared = Application.internetReachability != NetworkReachability.NotReachable;
		Engine.Print("Adfurikun reward video: " + (prepared ? "prepared" : "not prepared (network not reachable)"));
	}

	public void setMovieRewardSrcObject(GameObject obj)
	{
		srcObject = obj;
	}

	public bool isPreparedMovieReward()
	{
		return prepared;
	}

	public void playMovieReward()
	{
		if (!prepared)
		{
			Report(ADF_MovieStatus.NONE);
			return;
		}
		prepared = false;
		Engine.Print("Adfurikun reward video: playing full screen");
		Report(ADF_MovieStatus.PLAYING);
		Report(ADF_MovieStatus.FINISH);
		Report(ADF_MovieStatus.CLOSE);
		Start();
	}

	private void Report(ADF_MovieStatus status)
	{
		if (srcObject == null)
		{
			return;
		}
		ArrayList vars = new ArrayList();
		vars.Add((int)status);
		vars.Add(gameObject.name);
		vars.Add(status.ToString());
		srcObject.SendMessage("MovieRewardCallback", vars);
	}
}
