using UnityEngine;

/// <summary>
/// Serializable mute flag plus BGM and SE volumes defaulting to 0.5, which Init restores.
/// </summary>
[System.Serializable]
public class SoundVolume
{
    //MUTE時true
    public bool Mute;

    //BGMのボリューム
    public float BGM = 0.5f;
    //効果音（SE）のボリューム
    public float SE = 0.5f;

    //初期化
    public void Init()
    {
        BGM = 0.5f;
        SE = 0.5f;
        Mute = false;
    }
}
