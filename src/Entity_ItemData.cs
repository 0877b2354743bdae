/*
 * ScriptableObject asset listing item rows, each tying an EN_ITEM_KIND to a passive kind, default
 * and up values, a level pattern, a maximum level and display text.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_ItemData : ScriptableObject
{

	public List<Param> param = new List<Param>();
	[System.Serializable]
	public class Param
	{
		public EN_ITEM_KIND ID;
		public string Name;
		public long RareNum;
        public EN_PASSIVE_KIND PassiveKind;
        public double DefaultNum;
        public double UpNum;
        /// <summary>
        /// Uses the same EN_ITEM_LVP type as Entity_ItemLvPData.ItemLvPatarn.
        /// </summary>
        public EN_ITEM_LVP UseItemNumPattern;
        public int MaxLv;
        public int BuyNum;
        public long Osusume;
        public string Setumei;
        public string IconName;
    }
}
