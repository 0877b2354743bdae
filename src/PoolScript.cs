using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One prefab's object pool: copies are made inactive up front, GetInstance hands out an inactive
/// one made active (or a new one while under the maximum, else null), and a copy goes back by
/// being deactivated.
/// </summary>
public class PoolScript : MonoBehaviour
{
	// 元のプレハブ
	GameObject PreObj;
	// 作れる最大数
	int MaxCount;
	// 初めに作っておく数
	int PrepareCount;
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
}
