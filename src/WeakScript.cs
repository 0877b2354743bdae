/*
 * On each enable, pops the object from zero to 1.5 scale in 0.1 s, settles it to 1 in 0.05 s, then
 * after 0.4 s shrinks it back to zero over 0.1 s.
 */
using UnityEngine;
using DG.Tweening;

public class WeakScript : MonoBehaviour
{
	private static TweenCallback fc;


	//ノックバック時の拡大縮小
	private void OnEnable ()
	{
		transform.localScale = Vector3.zero;
		transform.DOScale (Vector3.one * 1.5f, 0.1f).SetEase(Ease.Linear)
			.OnComplete(() => {
				transform.DOScale (Vector3.one, 0.05f).SetEase(Ease.Linear)
					.OnComplete(() => {
						transform.DOScale (Vector3.zero, 0.1f).SetEase(Ease.Linear).SetDelay (0.4f);
						return;
					});
				return;
			});
	}
}
