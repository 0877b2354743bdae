/*
 * Gives each subclass a static Instance that finds the first loaded object of type T on first
 * access and caches it. If none exists, it logs an error and returns null, and searches again on
 * the next access.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	/****** メンバー *****/
	private static T instance;

	/****** プロパティ *****/
	public static T Instance
	{
		get {

			// シーン内からアタッチされているクラスを探す
			 if( instance == null)
			{
				instance = (T) FindObjectOfType(typeof(T));

				if( instance == null )
				{
					// nullが返された場合はログ出力をする
					//勝手な error に書き換え
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			// クラスを返す
			return instance;
		}
	}
}
