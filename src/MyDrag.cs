/*
 * Turns a drag on an object named "tile" into opening moves. The first drag event records the
 * pointer in Canvas local space. Once the pointer has moved more than 0.5 units, the start is
 * cleared and Tool.openTile is called with the dominant direction, so one long drag can open
 * several times.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyDrag : MonoBehaviour, IDragHandler 
{
	RectTransform tr_par;
	Vector2 start_pt = new Vector2(-1000, 0);

	// Use this for initialization
	void Start () {
		tr_par = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
	}

	public void OnDrag(PointerEventData eventData)
	{
        if (InputManager.lockScreen_time > 0) return;
        if (name != "tile") return;

		Vector2 pt = eventData.position;
		Vector2 pt0=new Vector2();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(tr_par,pt,eventData.enterEventCamera,out pt0);
		if (start_pt.x == -1000) {
			start_pt = pt0;
		} else {
			Vector2 inv = pt0 - start_pt;

			float invLimit = 0.5f;
			float k1 = 0.5f;

			if (inv.magnitude > invLimit) {
				start_pt = new Vector2 (-1000, 0);
				// Leftward x and upward y each get a 0.5 bonus; a move of (1, 1) scores 1 against
				// 1.5 and opens 'u'.
				float kx = Mathf.Abs (inv.x);
				if (inv.x < 0) {
					kx += k1;
				}
				float ky = Mathf.Abs (inv.y);
				if (inv.y > 0) {
					ky += k1;
				}

				if (kx > ky) {
					if (inv.x < 0) {
                        Tool.openTile(transform, 'l', 0.3f, true);
					} else {
                        Tool.openTile(transform, 'r', 0.3f, true);
					}
				} else {
					if (inv.y < 0) {
                        Tool.openTile(transform, 'd', 0.3f, true);
					} else {
                        Tool.openTile(transform, 'u', 0.3f, true);
					}
				}
			}
		}
	}
}
