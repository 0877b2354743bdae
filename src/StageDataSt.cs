/*
 * Serializable struct holding a WaveObj array of GameObjects, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public struct StageDataSt
{
    public GameObject[] WaveObj;

}
