/*
 * ScriptableObject asset of stage rows, each holding StageNo, an EN_ITEM_KIND array DropItems and
 * a float array DropKaku.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_StageTakaraData : ScriptableObject
{

	public List<Param> param = new List<Param>();
	[System.Serializable]
	public class Param
	{
		public string StageNo;
        public EN_ITEM_KIND[] DropItems;
        public float[] DropKaku;
    }
}
