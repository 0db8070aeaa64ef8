/*
 * Drives a bar that fills up and pays a reward. Each upInv call can grow the "bc" sprite's y scale
 * by 2, and when it reaches 64, okAn runs once: the object bounces, flashes and pulses, then shows
 * the "points" children with its collider enabled. type picks which layout of points Start saves
 * and init restores; init also empties the bar and hides the points. fadeToHide stores the alphas
 * that fadeToShow fades back to.
 */
using UnityEngine;
using DG.Tweening;

public class Prop : MonoBehaviour 
{
    public bool isok;
    public int type;
    Transform bc;
    public Transform points;
    Vector2 point0_pt;
    int invOk=1;
    int barNo;
    int h = 64;
    int tile_h = 2;
    float bc_a;
    float points_a;
    /// <summary>
    /// Saved point positions for type 1 and type 2; Start fills one entry per child of points.
    /// </summary>
    Vector2[] point1_pt = new Vector2[4];
    Vector2[] point2_pt = new Vector2[9];

	// Use this for initialization
	void Start () 
    {
        bc = transform.Find("bc");
        points = transform.Find("points");
        point0_pt = points.GetChild(0).localPosition;
        int pNum = points.childCount;

        switch (type)
        {
            case 1:
            {
                invOk = 1;
                for (int i = 0; i < pNum; i++)
                {
                    point1_pt[i] = points.GetChild(i).localPosition;
                }
                break;
            }
            case 2:
            {
                invOk = 1;
                for (int i = 0; i < pNum; i++)
                {
                    point2_pt[i] = points.GetChild(i).localPosition;
                }
                break;
            }
        }

        init();
	}

    public void init()
    {
        this.isok = false;
        this.GetComponent<BoxCollider>().enabled = false;
        this.barNo = 0;
        // An empty bar is tinted with Game.recCol[1] at half alpha and has y scale 0.
        Tool.spriteCol(bc, Game.recCol[1], 0.5f);
        bc.localScale = new Vector3(bc.localScale.x, 0, 1);

        int pNum = points.childCount;

        switch (type)
        {
            case 0:
                {
                    points.GetChild(0).localPosition = point0_pt;
                    // Points start fully transparent and are revealed in okAn.
                    points.GetChild(0).GetComponent<SpriteRenderer>().color = Tool.getColor(Game.recCol[1], 0);
                    break;
                }
            case 1:
                {
                    for (int i = 0; i < pNum; i++)
                    {
                        points.GetChild(i).localPosition = point1_pt[i];
                        points.GetChild(i).GetComponent<SpriteRenderer>().color = Tool.getColor(Game.recCol[1], 0);
                    }
                    break;
                }
            case 2:
                {
                    for (int i = 0; i < pNum; i++)
                    {
                        points.GetChild(i).localPosition = point2_pt[i];
                        points.GetChild(i).GetComponent<SpriteRenderer>().color = Tool.getColor(Game.recCol[1], 0);
                    }
                    break;
                }
        }
    }

    public void upInv()
    {
        // barNo counts calls, and the bar grows by tile_h each time the count reaches invOk. With
        // invOk at 1, every call adds 2, so an empty bar fills in 32 calls.
        barNo++;
        if (barNo == invOk)
        {
            if (bc.localScale.y < h)
            {
                bc.localScale = new Vector3(bc.localScale.x, bc.localScale.y + tile_h, 1);
                barNo = 0;
            }
        }

        // isok keeps the reward from repeating once the bar is full.
        if (bc.localScale.y >= h)
        {
            if (!isok)
                okAn();
        }
    }

    /// <summary>
    /// 得到当前背景高度
    /// </summary>
    public float getBc_h()
    {
        // Scale is divided by 100, so a full bar of 64 reports 0.64.
        return bc.localScale.y*0.01f;
    }

    public void fadeToHide(float t=0.3f)
    {
        var bcF = bc.GetComponent<SpriteRenderer>();
        bc_a = bcF.color.a;
        bcF.DOFade(0, t);

        int pNum = points.childCount;
        for (int i = 0; i < pNum; i++)
        {
            var sf = points.GetChild(i).GetComponent<SpriteRenderer>();
            // Only the last child's alpha survives the loop, and fadeToShow restores every point
            // to that value.
            points_a = sf.color.a;
            sf.DOFade(0, t);
        }
    }

    public void fadeToShow(float t=0.3f)
    {
        var bcF = bc.GetComponent<SpriteRenderer>();
        bcF.DOFade(bc_a, t);

        int pNum = points.childCount;
        for (int i = 0; i < pNum; i++)
        {
            var sf = points.GetChild(i).GetComponent<SpriteRenderer>();
            sf.DOFade(points_a, t);
        }
    }

    public void okAn()
    {
        isok = true;
        bc.localScale = new Vector2(h, h);
        this.GetComponent<BoxCollider>().enabled = true;

        string snd="point128";
        if (type == 1)
        {
            snd = "point256";
        }
        else if (type == 2)
        {
            snd = "point512";
        }

        float time1 = 1f;
        float time2 = 0.25f;
        // Rise height grows with type: 1 unit for type 0, up to 3 units for type 2, over 0.25 s.
        float y = 1 + type;
        Tool.bcFlash(time1);
        transform.DOMoveY(y, time2).SetRelative().SetEase(Ease.OutSine);
        Sound.instance.soundAt(15, 0.5f, 1, true);

        // Nested delays: after 0.25 s the pulse starts, and 1 s later the object drops back, bc
        // turns to buttonCol[0] and the points fade in. The sequence ends at 1.25 s, the same span
        // that lockScreen locks.
        Game.instance.delay_do(() =>
        {
            Tool.pulse(transform.position, "point", Tool.getColor(Game.recCol[1], 0.8f), 64, y * 200, time1);
            Game.instance.delay_do(() =>
            {
                transform.DOMoveY(-y, time2).SetRelative().SetEase(Ease.InSine);
                float s = 0.2f;
                bc.GetComponent<SpriteRenderer>().DOColor(Game.buttonCol[0], s);
                transform.GetComponent<BoxCollider>().enabled = true;
                points.gameObject.SetActive(true);
                foreach (Transform t in points)
                {
                    Tool.spriteFade(t, 0, 1, s, false);
                }
            }, time1);
        }, time2);

        InputManager.lockScreen(time1 + time2);
    }
}
