/*
 * Dialog tap handler that plays a confirm sound, calls Pause(true) on the battle manager found by
 * object name in Start, then destroys the dialog.
 */
using UnityEngine;

public class PauseDialogScript : MonoBehaviour
{
    BattleManagerScript BattleMSc;

    // Start is called before the first frame update
    void Start()
    {
        BattleMSc = GameObject.Find("BattleManagerObj").GetComponent<BattleManagerScript>();
    }


    public void TapEvent()
    {
        SoundManager.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK, false);

        BattleMSc.Pause(true);
        Destroy(this.gameObject);
    }



}
