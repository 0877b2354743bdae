/// <summary>
/// Four modes, NON, LINE, PLAYER and WAIT, with NON as zero default.
/// </summary>
public enum EN_TAMADOUSA
{
NON,
LINE,
PLAYER,
WAIT
}
