using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One prefab's object pool: copies are made inactive up front, GetInstance hands out an inactive
/// one made active (or a new one while under the maximum, else null), and a copy goes back by
/// being deactivated. Every interval seconds, idle copies beyond the up-front number are destroyed.
/// </summary>
public class PoolScript : MonoBehaviour
{
	// 元のプレハブ
	GameObject PreObj;
	// 作れる最大数
	int MaxCount;
	// 初めに作っておく数 ( 減らす時もこの数は残す )
	int PrepareCount;
	// 余った物を減らす間隔 ( 秒 )
	float Interval;
	float IntervalCt;
	// プールしている物
	List<GameObject> PoolList;

	// プールを作る
	public static PoolScript GetObjectPool(GameObject obj, int max_count, int prepare_count, int interval)
	{
		// プールの親 ( シーンに無ければ作る )
		GameObject parent_obj = GameObject.FindWithTag(Tag.ObjectPoolTag);
		if (parent_obj == null)
		{
			parent_obj = new GameObject("ObjectPool");
			parent_obj.tag = Tag.ObjectPoolTag;
		}

		GameObject go = new GameObject(obj.name + "Pool");
		go.transform.parent = parent_obj.transform;

		PoolScript sc = go.AddComponent<PoolScript>();
		sc.PreObj = obj;
		sc.MaxCount = max_count;
		sc.PrepareCount = prepare_count;
		sc.Interval = interval;
		sc.IntervalCt = 0.0f;
		sc.PoolList = new List<GameObject>();

		// 初めの分を作っておく
		for (int i = 0; i < prepare_count; i++)
		{
			sc.CreateObj();
		}
		return sc;
	}

	// 使っていない物をアクティブにして渡す 足りない時は null
	public GameObject GetInstance()
	{
		// 親ごと破棄された物はリストから外す
		PoolList.RemoveAll(o => o == null);

		for (int i = 0; i < PoolList.Count; i++)
		{
			if (!PoolList[i].activeSelf)
			{
				PoolList[i].SetActive(true);
				return PoolList[i];
			}
		}

		// 全部使用中なら, 最大数までは新しく作る
		if (PoolList.Count < MaxCount)
		{
			GameObject go = CreateObj();
			go.SetActive(true);
			return go;
		}
		return null;
	}

	// 非アクティブのコピーを作ってリストに入れる
	GameObject CreateObj()
	{
		GameObject go = Instantiate(PreObj, transform);
		go.SetActive(false);
		PoolList.Add(go);
		return go;
	}

	void Update()
	{
		IntervalCt += Time.unscaledDeltaTime;
		if (IntervalCt < Interval) return;
		IntervalCt = 0.0f;

		// 使っていない物を, 初めに作った数まで減らす
		PoolList.RemoveAll(o => o == null);
		for (int i = PoolList.Count - 1; i >= 0 && PoolList.Count > PrepareCount; i--)
		{
			if (!PoolList[i].activeSelf)
			{
				Destroy(PoolList[i]);
				PoolList.RemoveAt(i);
			}
		}
	}
}
