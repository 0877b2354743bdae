/// <summary>
/// Item kinds with implicit values: EN_NON_ITEM is 0 and EN_TICKET 1, and each upgrade family
/// follows in order, so EN_HP_UP1 is 7 and EN_ATK_UP1 is 13. EN_ITEM_MAXNUM works out to 57, the
/// count of kinds before it. Unity stores enum fields such as Entity_ItemData.Param.ID as integers,
/// so inserting a member anywhere but just before EN_ITEM_MAXNUM shifts later values and changes
/// which item saved assets point to.
/// </summary>
public enum EN_ITEM_KIND
{
    EN_NON_ITEM,    //0
    EN_TICKET,   //1

    EN_JUMPNUM_UP1,
    EN_JUMPNUM_UP2,
    EN_JUMPNUM_UP3,
    EN_JUMPNUM_UP4,  //5
    EN_JUMPNUM_UP5,  //6

    EN_HP_UP1,  //7
    EN_HP_UP2,

    EN_COMBO_LV1_ACTION,  //9
    EN_COMBO_LV2_ACTION,
    EN_COMBO_LV3_ACTION,
    EN_COMBO_LV4_ACTION,  //12
    EN_ATK_UP1,  // 13
    EN_ATK_UP2,  // 14
    EN_ATK_UP3,
    EN_ATK_UP4,
    EN_ATK_UP5,
    EN_COMBO_UP1,
    EN_COMBO_UP2,
    EN_COMBO_UP3,
    EN_COMBO_UP4,
    EN_COMBO_UP5,

    EN_CRITICAL_DAMAGE1,
    EN_CRITICAL_DAMAGE2,
    EN_CRITICAL_DAMAGE3,
    EN_CRITICAL_DAMAGE4,
    EN_CRITICAL_DAMAGE5,
    EN_WEAK_DAMAGE1,
    EN_WEAK_DAMAGE2,
    EN_WEAK_DAMAGE3,
    EN_WEAK_DAMAGE4,
    EN_WEAK_DAMAGE5,

    EN_CRITICAL_KAKU1,
    EN_CRITICAL_KAKU2,
    EN_CRITICAL_KAKU3,
    EN_CRITICAL_KAKU4,
    EN_CRITICAL_KAKU5,
    EN_COMBO_TIME1,
    EN_COMBO_TIME2,
    EN_COMBO_TIME3,
    EN_MUTEKI_TIME_UP1,
    EN_MUTEKI_TIME_UP2,
    EN_MUTEKI_TIME_UP3,
    EN_SLOW1,
    EN_SLOW2,
    EN_SLOW3,
    EN_EXP_UP1,
    EN_EXP_UP2,
    EN_EXP_UP3,
    EN_EXP_UP4,
    EN_EXP_UP5,

    EN_TAKARA_UP1,
    EN_TAKARA_UP2,
    EN_TAKARA_UP3,
    EN_TAKARA_UP4,
    EN_TAKARA_UP5,

    EN_ITEM_MAXNUM
}
