/*
 * ScriptableObject asset holding area rows, each with AreaNo, AreaName, AreaThumnail and a
 * PickUpItems array of item kinds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_AreaData : ScriptableObject
{

	public List<Param> param = new List<Param>();
	[System.Serializable]
	public class Param
	{
		public string AreaNo;
        public EN_ITEM_KIND[] PickUpItems;
        public string AreaName;
        public string AreaThumnail;
    }
}
