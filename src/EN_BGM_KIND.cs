/// <summary>
/// Selects one of five background music tracks, from BGM_MAIN to BGM_GAMEOVER.
/// </summary>
public enum EN_BGM_KIND
{
    BGM_MAIN,
    BGM_STORY,
    BGM_BOSS,
    BGM_BATTLE,
    BGM_GAMEOVER
}
