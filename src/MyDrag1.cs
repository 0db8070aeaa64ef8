/*
 * Handles tile gestures by comparing the pointer at press and at release instead of tracking the
 * drag. OnPointerDown stores the screen point and the nearest child of the sibling "items".
 * OnPointerUp treats a move under 5 pixels as a tap that closes that tile, and a longer move as a
 * swipe whose angle picks one of eight directions for Tool.openTile. Both actions need a tile
 * found at press, and release is ignored while InputManager's lock runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyDrag1 : MonoBehaviour, IDragHandler, IEndDragHandler,IPointerUpHandler,
IPointerDownHandler
{
    Transform items;
	RectTransform tr_par;
	Vector2 start_pt;

    Transform nearTile;

	// Use this for initialization
	void Start () {
		tr_par = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
        this.nearTile = null;
        this.items = this.transform.parent.Find("items");
	}

    /// <summary>
    /// 采用找最相近的item块
    /// </summary>
    Transform getNearTile(Vector2 pt0)
    {
        Transform tile=null;
        // Only items closer than 3 units are candidates, and the closest wins; if none is in
        // range, null is returned. Item world positions are compared with the Canvas-local point
        // from getGuiPt.
        float dist=3;
        for (int i = 0; i < this.items.childCount; i++)
        {
            Transform itm = this.items.GetChild(i)  ;
            var d = (Vector2)itm.position - pt0;
            var d_mag=d.magnitude;
            if (d_mag < dist)
            {
                dist = d_mag;
                tile = itm;
            }
        }
        return tile;
    }

    Vector2 getGuiPt(PointerEventData eventData)
    {
        Vector2 pt = eventData.position;
        Vector2 pt0 = new Vector2();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tr_par, pt, eventData.enterEventCamera, out pt0);
        return pt0;
    }

    Vector2 dragStart_pt = new Vector2(-1000, 0);

    /**
        OnPointerDown -> OnDrag -> OnEndDrag -> OnPointerUp
        PointerDown是手指碰屏幕的时候调用的
        Drag是手指动的时候调用的
        PointerUp是手指不碰，凉了的时候调用的
        重复这步骤的时候的过程如下：
        PointerDown -> Drag ... Drag -> PointerUp

        所以：
        注意handle函数里的逻辑

    */

    public void OnPointerDown(PointerEventData eventData)
    {
        this.start_pt = eventData.position;
        this.nearTile = getNearTile(getGuiPt(eventData));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (InputManager.lockScreen_time > 0) return;
        dragStart_pt = new Vector2(-1000, 0);

        Vector2 end_pt = eventData.position;
        Vector2 inv = end_pt - start_pt;
        float mag=inv.magnitude;
        if (mag < 5)
        {
            if (nearTile)
            {
                // Nothing is closed during the help state; when closeTile reports success,
                // closeOtherTile is called three times in a row.
                if (Game.state == Game.States.help) return;

                if (Tool.closeTile(nearTile, 0.2f))
                {
                    Tool.closeOtherTile();
                    Tool.closeOtherTile();
                    Tool.closeOtherTile();
                }
            }
        }
        else
        {
            if (nearTile != null)
            {
                openTile(nearTile, inv);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// 开根据倾斜tile
    /// </summary>
    void openTile(Transform tile, Vector2 inv)
    {
        float ang = Tool.getAng(inv);

        float ofs = 22.5f;
        char c=' ';
        // The angle is sorted into eight 45-degree sectors centred on 0 (r), 45 ('1'), 90 (u), 135
        // ('2'), 180 (l), 225 ('3'), 270 (d) and 315 ('4'); a boundary value such as 22.5 falls
        // into the later sector.
        if (ang > 360 - ofs || ang < ofs) c = 'r';
        else if (ang >= 45 - ofs && ang <= 45 + ofs) c = '1';
        else if (ang >= 90 - ofs && ang <= 90 + ofs) c = 'u';
        else if (ang >= 135 - ofs && ang <= 135 + ofs) c = '2';
        else if (ang >= 180 - ofs && ang <= 180 + ofs) c = 'l';
        else if (ang >= 225 - ofs && ang <= 225 + ofs) c = '3';
        else if (ang >= 270 - ofs && ang <= 270 + ofs) c = 'd';
        else if (ang >= 315 - ofs && ang <= 315 + ofs) c = '4';

        if (c == ' ')
        {
            Debug.LogError("err");
            return;
        }

        // In mode 0, diagonals become straight moves: '1' goes up, '2' and '3' go left, and '4'
        // goes down, so a swipe at 130 degrees opens left.
        if (Game.gameMode == 0)
        {
            // 屏蔽斜方向点
            switch (c)
            {
                case '1': c = 'u'; break;
                case '2':
                case '3': c = 'l'; break;
                case '4': c = 'd'; break;
            }
        }

        Tool.openTile(tile, c, 0.3f, true);
    }
}
