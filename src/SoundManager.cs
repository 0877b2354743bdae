/*
 * Keeps one persistent audio player for music and effects on a singleton base. Awake destroys any
 * duplicate, then adds looping and intro BGM sources, a looping SE source and six one-shot SE
 * sources, and applies the volume settings. Update replays LastBGMNo when a number is set and the
 * loop has stopped, runs a ducking fade on the BGM sources, fades out and stops the looping SE,
 * and applies volumes posted through gboChgVolume. The public calls set mute and volume, start,
 * pause and stop BGM (including a gapless intro-then-loop pair), and play effects on idle sources.
 */
using UnityEngine;
using DG.Tweening;

/*
 * SoundManagerクラス
 * 
 * シングルトンmonoBehaviourクラスを継承しています。
 * シングルトンクラスについては、別途SingletonMonoBehaviourの
 * 説明をご確認ください。
 * 
 * BGM、SEの再生と音量変更を管理し
 * ゲーム時に適切に音を鳴らします。
 * 
 * また、複数の呼び出し先から同じ処理を実行しないように
 * マネージャークラスとして一箇所に制御処理を集約させてあります。
 */

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource BGMLoopsource;
    private AudioSource BGMIntrosource;
    private AudioSource SELoopsource;
    
    public AudioClip[] BGM;
    public AudioClip[] SE_System;
    
    [HideInInspector]
    public float gOrgSEVol;
    [HideInInspector]
    public float gOrgBGMVol;
    
    [HideInInspector]
    public float gChgSEVol;
    [HideInInspector]
    public float gChgBGMVol;
    
    [HideInInspector]
    public bool gboChgVolume;

    private float OriSEVol;

    private bool DackingFadeOutFlg;
    private bool DackingFadeInFlg;
    private int DackingCt;

    private bool LoopAudioStopFlg;
    private int LoopAudioStopCt;

    private int LastBGMNo = -1;  //音楽フォーカス用

    private EN_BGM_KIND NowPlayBGM;

    public SoundVolume volume = new SoundVolume();

    //複数AudioSourceを利用. 要素数は6
    AudioSource[] SEsources = new AudioSource[6];


    private void Awake()
    {
        // A second instance destroys itself and returns before adding any sources, so only the
        // first survives scene loads through DontDestroyOnLoad.
        if (this != SingletonMonoBehaviour<SoundManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this);

        BGMLoopsource = this.gameObject.AddComponent<AudioSource>();
        BGMLoopsource.loop = true;

        BGMIntrosource = this.gameObject.AddComponent<AudioSource>();
        BGMIntrosource.loop = false;

        SELoopsource = this.gameObject.AddComponent<AudioSource>();
        SELoopsource.loop = true;

        for (int i = 0; i < SEsources.Length; i++)
        {
            SEsources[i] = this.gameObject.AddComponent<AudioSource>();
        }

        BGMVolumeChange(volume.BGM);
        SEVolumeChange(volume.SE);

        OriSEVol = volume.SE;

        gOrgSEVol = volume.SE;
        gOrgBGMVol = volume.BGM;

        DackingFadeOutFlg = false;
        DackingFadeInFlg = false;
        DackingCt = 0;

        LoopAudioStopFlg = false;
        LoopAudioStopCt = 0;
    }

    private void Update()
    {
        //BGMを再生できていないとき
        if (!BGMLoopsource.isPlaying && LastBGMNo != -1)
        {
            PlayBGM(LastBGMNo);
        }

        if (DackingFadeOutFlg)
        {
            // Each frame scales both BGM volumes by 0.8 until DackingCt reaches 2. Starting from 0
            // that is three steps, leaving 0.8^3 ≈ 0.51 of the start volume. The fade-in below
            // uses the same counter.
            BGMLoopsource.volume *= 0.8f;
            BGMIntrosource.volume *= 0.8f;
            if (DackingCt >= 2)
            {
                DackingFadeOutFlg = false;
            }
            DackingCt++;
        }
        if (DackingFadeInFlg)
        {
            BGMLoopsource.volume *= 1.25f;
            BGMIntrosource.volume *= 1.25f;
            if (DackingCt >= 2)
            {
                DackingFadeInFlg = false;
            }
            DackingCt++;
        }

        if(LoopAudioStopFlg)
        {
            // StopSE_Loop sets the count to 5. Frames one to four each halve the volume, down to
            // 1/16, and frame five stops the source.
            LoopAudioStopCt--;
            if(LoopAudioStopCt == 0)
            {
                SELoopsource.Stop();
                LoopAudioStopFlg = false;
            }
            else
            {
                SELoopsource.volume *= 0.5f;
            }
        }

        // Volumes posted through gChgBGMVol, gChgSEVol and gboChgVolume are applied once, on the
        // next frame.
        if (gboChgVolume)
        {
            gboChgVolume = false;
            BGMVolumeChange(gChgBGMVol);
            SEVolumeChange(gChgSEVol);
        }
        
    }

    /// <summary>
    /// Stores the flag in volume.Mute and copies it to all nine sources. PlaySE still plays while
    /// muted, only silently.
    /// </summary>
    public void SoundMute(bool bo)
    {
        volume.Mute = bo;
        BGMIntrosource.mute = volume.Mute;
        BGMLoopsource.mute = volume.Mute;
        SELoopsource.mute = volume.Mute;
        foreach (AudioSource ALsou in SEsources)
        {
            ALsou.mute = volume.Mute;
        }
    }

    public void BGMVolumeChange(float vol)
    {
        volume.BGM = vol;
        BGMLoopsource.volume = volume.BGM;
        BGMIntrosource.volume = volume.BGM;
    }

    /// <summary>
    /// Also resets OriSEVol, the base volume AudioSEPlay uses for each new effect.
    /// </summary>
    public void SEVolumeChange(float vol)
    {
        volume.SE = vol;
        
        foreach (AudioSource ALsou in SEsources)
        {
            ALsou.volume = volume.SE;
        }
        SELoopsource.volume = volume.SE;

        OriSEVol = vol;
    }

    //BGMをループ再生します。 Indexは曲リスト番号

    public EN_BGM_KIND GetPlayBGM()
    {
        return NowPlayBGM;
    }
    public void PlayBGM(EN_BGM_KIND bgm_no)
    {
        NowPlayBGM = bgm_no;
        PlayBGM((int)bgm_no);
    }

    public void PlayBGM(int index)
    {
        // Out-of-range indices are ignored. Asking for the clip already on the loop source does
        // nothing, so repeated calls do not restart the track.
        if (0 > index || BGM.Length <= index) { return; }
        if (BGMLoopsource.clip == BGM[index])
        {
            return;
        }

        StopBGM();
        
        BGMLoopsource.clip = BGM[index];
        BGMLoopsource.Play();
    }

    //BGMをノンループで、再生します。 Indexは曲リスト番号
    public void PlayBGM_NON_LOOP(EN_BGM_KIND bgm_no)
    {
        PlayBGM_NON_LOOP((int)bgm_no);
    }

    public void PlayBGM_NON_LOOP(int index)
    {
        if (0 > index || BGM.Length <= index) { return; }
        StopBGM();

        BGMIntrosource.clip = BGM[index];
        BGMIntrosource.Play();
    }
    

    /// <summary>
    /// イントロとループを指定して再生する BGM
    /// </summary>
    /// <param name="introPart">イントロ</param>
    /// <param name="loopPart">ループ</param>
    public void PlayBGMIntroLoop(int introPart, int loopPart)
    {
        if (BGMIntrosource.clip == BGM[introPart] && BGMLoopsource.clip == BGM[loopPart])
        {
            return;
        }
        StopBGM();
        BGMIntrosource.clip = BGM[introPart];
        BGMLoopsource.clip = BGM[loopPart];
        double DSPtime = AudioSettings.dspTime;
        BGMIntrosource.PlayScheduled(DSPtime);
        // Both clips are scheduled on the same DSP clock so the loop starts as the intro ends. For
        // example, a 12.5 s intro started at dspTime 100 has its loop scheduled at 112.493.
        BGMLoopsource.PlayScheduled(DSPtime + BGM[introPart].length - 0.007f);
    }

    //BGMを停止
    public void StopBGM()
    {
        // A source is stopped and has its clip cleared only if it is playing. A paused source
        // keeps its clip, and that clip is what UnPauseBGM checks.
        if (BGMLoopsource.isPlaying)
        {
            BGMLoopsource.Stop();
            BGMLoopsource.clip = null;
        }
        if (BGMIntrosource.isPlaying)
        {
            BGMIntrosource.Stop();
            BGMIntrosource.clip = null;
        }
    }

    //BGMポーズ
    public void PauseBGM()
    {
        if (BGMLoopsource.isPlaying) { BGMLoopsource.Pause(); }
        if (BGMIntrosource.isPlaying) { BGMIntrosource.Pause(); }
    }

    //ポーズ解除
    public void UnPauseBGM()
    {
        if (BGMLoopsource.clip != null) { BGMLoopsource.UnPause(); }
        if (BGMIntrosource.clip != null) { BGMIntrosource.UnPause(); }
    }

    public void PlaySE_Loop(EN_SE_SYSTEM se_no)
    {
        // Only one looping effect can play at a time, and a call made while one plays is ignored.
        // The volume is reset here because StopSE_Loop halves it while fading.
        if(SELoopsource.isPlaying == false)
        {
            SELoopsource.volume = volume.SE;
            SELoopsource.clip = SE_System[(int)se_no];
            SELoopsource.Play();
        }
        else
        {
            return;
        }
    }

    public void StopSE_Loop()
    {
        LoopAudioStopFlg = true;
        LoopAudioStopCt = 5;
    }

    private void AudioSEPlay(int index,bool douji_non_flg)
    {

        AudioClip[] TargetSEClip;
        float BalanceScale = 1f;

        
        TargetSEClip = SE_System;

        if (0 > index || TargetSEClip.Length <= index) { return; }

        BalanceScale = 1.0f;
        
        // Plays on the first idle source of the six. If all six are busy, the effect is dropped.
        for (int i = 0; i < SEsources.Length; i++)
        {
            if (SEsources[i].isPlaying == false)
            {
                SEsources[i].clip = TargetSEClip[index];
                SEsources[i].volume = OriSEVol * BalanceScale;
                SEsources[i].Play();
                break;
            }
        }
    }

    /*** SE ****/
    public void PlaySE(EN_SE_SYSTEM se_kind,bool douji_non_flg = false)
    {
        AudioSEPlay((int)se_kind, douji_non_flg);
    }



    public void BGMFadeOut(float tf)
    {
        // Tweens volume.BGM and the loop source's volume together over tf seconds, leaving the
        // intro source as it is. The fade-in always targets 0.5.
        DOTween.To(() => volume.BGM, (num) => BGMLoopsource.volume = volume.BGM = num,  0.0f, tf);
    }
    public void BGMFadeIn(float tf)
    {
        DOTween.To(() => volume.BGM, (num) => BGMLoopsource.volume = volume.BGM = num, 0.5f, tf);
    }
}
