/// <summary>
/// Fifteen game flow states with implicit values; BOSS_RUN is last, at 14.
/// </summary>
public enum EN_GAME_STATUS
{
    INIT,
    DATA_READ,
    WAVE_JYUNBI,
    FADE,
    DATA_OK,
    STORY,
    STORY_END,
    STAGE_TEXT,
    RUN_START,
    RUN,
    RUN_END,
    PAUSE,
    GAMEOVER,
    GAMECLEAR,
    BOSS_RUN
}
