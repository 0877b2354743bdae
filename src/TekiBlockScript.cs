/*
 * Moves a block at a set speed and stops it when it touches a floor or wall.
 */
using UnityEngine;

public class TekiBlockScript : MonoBehaviour {

  public TekiTamaScript TekiTamaSc;

  public float MoveSpeed;
  [HideInInspector]
  public Vector2 MoveVec;
  public bool MoveFlg;

  public Rigidbody2D MyRig2D;

  public void SetMove() {

    MyRig2D.velocity = MoveVec * MoveSpeed;

  }   //SetMove
  private void OnTriggerEnter2D(Collider2D other) {
    // MoveFlg is cleared here so later contacts are ignored, and SetMove does not set it back.
    if (MoveFlg) {
        if (other.gameObject.CompareTag("YukaTag")|| other.gameObject.CompareTag("KabeTag") ) {
            
            MoveFlg = false;
            MyRig2D.velocity = Vector2.zero;
        }
    }
  }
}
