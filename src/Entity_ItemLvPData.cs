/*
 * ScriptableObject asset pairing each EN_ITEM_LVP pattern with a long array ItemLvupUse.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_ItemLvPData : ScriptableObject
{

	public List<Param> param = new List<Param>();
	[System.Serializable]
	public class Param
	{
		public EN_ITEM_LVP ItemLvPatarn;
		public long[] ItemLvupUse;
	}
}
