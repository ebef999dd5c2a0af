/*
 * Shrinks drag items in a scroll list as they move away from the centre, recomputing their scales
 * every frame after movement.
 */
using UnityEngine;

public class ScrollViewScale : MonoBehaviour {

  public UIDragDropItem[] allChildren;

  void Start () {
  }

  void LateUpdate () {
    allChildren = gameObject.GetComponentsInChildren<UIDragDropItem>();
    foreach (UIDragDropItem item in allChildren)
    {
      // Distance is the gap between the absolute x of this object and of the item, divided by 570,
      // and the scale is 1 minus a eighth of it. An item 285 units off gives 0.5 and a scale of
      // 0.9375; values of 0 or 2 and above keep the last scale.
      float scaleVal = Mathf.Abs(Mathf.Abs(transform.localPosition.x) - Mathf.Abs(item.transform.localPosition.x))/570;
      if(scaleVal > 0 && scaleVal < 2){
        item.transform.localScale = new Vector3(1 - scaleVal/8, 1 - scaleVal/8, 1);
      }
    }
  }
}
