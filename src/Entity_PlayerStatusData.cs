/*
 * ScriptableObject asset of player status rows: Level as a string, NextExp and AtkNum as doubles,
 * AtkKeisuu as an int.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_PlayerStatusData : ScriptableObject
{

	public List<Param> param = new List<Param>();
	[System.Serializable]
	public class Param
	{
		public string Level;
		public double NextExp;
        public double AtkNum;
        public int AtkKeisuu;
    }
}
