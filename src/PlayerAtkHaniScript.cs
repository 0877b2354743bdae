using UnityEngine;

public class PlayerAtkHaniScript : MonoBehaviour
{
    [HideInInspector]
    public bool AtkOnFlg;

    // Start is called before the first frame update
    void Start()
    {
        AtkOnFlg = false;
    }

    /// <summary>
    /// The flag follows the latest enter or exit only, so with two overlapping colliders one
    /// leaving clears it while the other is still inside.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        AtkOnFlg = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        AtkOnFlg = false;
    }

}
