/// <summary>
/// パッシブの種類
/// </summary>
public enum EN_PASSIVE_KIND
{
    /// <summary>
    /// Zero value, so an unset Entity_ItemData.Param.PassiveKind reads as no passive.
    /// </summary>
    EN_NON_PASSIVE,    //0
    EN_COMBO_LV1_ACTION,  //1
    EN_COMBO_LV2_ACTION,
    EN_COMBO_LV3_ACTION,
    EN_COMBO_LV4_ACTION,
    EN_ATK_UP,
    EN_ATKNUM_UP,
    EN_HP_UP,
    EN_COMBO_UP,
    EN_COMBO_TIME,
    EN_CRITICAL_DAMAGE,
    EN_CRITICAL_KAKU,
    EN_WEAK_DAMAGE,
    EN_SLOWTIME,
    EN_EXP_UP,
    EN_TAKARA_KAKU_UP,
    EN_MUTEKI_TIME_UP,
    /// <summary>
    /// Equals 17, the count of kinds before it.
    /// </summary>
    EN_MAX_NUM
}
