/*
 * At Start, adds this object's Collider2D components to the linked script's list; HitBai defaults
 * to 1.
 */
using UnityEngine;

public class TekiHitBaiScript :MonoBehaviour {

  public BaseTekiScript MyBaseTekiScript;

  public EN_HIT_TYPE HitType;
  public float HitBai = 1;

  private void Start() { 
    Collider2D[] MyCol = GetComponents<Collider2D>();
    for(int i = 0; i<MyCol.Length;i++) {
      MyBaseTekiScript.MyColliders.Add(MyCol[i]);
    }
  }   //Start

}
