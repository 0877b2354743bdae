using System.Collections;
using UnityEngine;

/// <summary>
/// 時間関係の便利メソッド
/// </summary>
public static class TimeUtilsScript
{
	// Time.timeScale に関係なく, 実時間で time 秒待つ ( スローやポーズ中でも進む )
	public static IEnumerator WaitForSecondsIgnoreTimeScale(float time)
	{
		float ct = 0.0f;
		while (ct < time)
		{
			yield return null;
			ct += Time.unscaledDeltaTime;
		}
	}
}
