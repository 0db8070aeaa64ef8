/*
 * Drives a grid tile's animations. It moves the tile down or up by whole cells of Game.tile_w and
 * maps its local position back to a cell in ptId. It also plays circle and fade effects tinted
 * from the "line" child's color. Tiles of type -1 skip both moves.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class Tile : MonoBehaviour
{

    public Vector2 ptId = new Vector2();
    [HideInInspector]
    public int down_dis;//下落距离
    public bool move;
    public int type; //-1影子，0空格白，1红，4黄，5蓝
    void Start()
    {

    }

    /// <summary>
    /// Keeps the "line" sprite's RGB and swaps in alpha a; a=0 gives the same tint, fully
    /// transparent.
    /// </summary>
    public Color getColor(float a = 1)
    {
        Color c = transform.Find("line").GetComponent<SpriteRenderer>().color;
        c = new Color(c.r, c.g, c.b, a);
        return c;
    }
    public void showShadow(bool show = true)
    {
        Transform t = transform.Find("bc1");
        // Showing slides the "bc1" child to (0.03, -0.05) over 0.1 s; hiding snaps it back without
        // a tween.
        if (show)
        {
            t.DOLocalMoveX(0.03f, 0.1f);
            t.DOLocalMoveY(-0.05f, 0.1f);
        }
        else
        {
            t.localPosition = Vector2.zero;
        }
    }
    //原来的下落函数
    public void down(float de_time)
    {
        if (down_dis == 0 || type == -1)
        {
            return;
        }
        // The move is relative, so with down_dis 2 the tile drops 2*Game.tile_w. Clearing down_dis
        // makes a repeat call do nothing until it is set again.
        transform.DOMoveY(-down_dis * Game.tile_w, 0.2f).SetRelative().SetDelay(de_time).SetEase(Tool.outEase);
        down_dis = 0;
    }
    public void setPtId()
    {
        Vector3 a = transform.localPosition;
        // Rounds to the nearest cell, so a tween that ends a float error short of a cell still
        // maps to that cell.
        ptId.x = Mathf.RoundToInt(a.x / Game.tile_w);
        ptId.y = Mathf.RoundToInt(a.y / Game.tile_w);
    }
    public void upLine()
    {
        if (type == -1)
        {
            return;
        }
        // Relative, so each call raises the tile one cell from wherever it is.
        transform.DOMoveY(Game.tile_w, 0.2f).SetRelative().SetEase(Ease.OutCubic);
    }

    public void cir0_an(float t)
    {
        GameObject cir = Instantiate(Resources.Load("cir256")) as GameObject;
        cir.transform.position = transform.position;
        Ease e = Ease.OutQuad;
        // The circle starts at the tile and shrinks to zero while fading in from transparent, then
        // destroys itself.
        cir.transform.DOScale(Vector3.zero, t).SetEase(e);
        cir.GetComponent<SpriteRenderer>().color = getColor(0);
        cir.GetComponent<SpriteRenderer>().DOFade(1, t).SetEase(e).OnComplete(() => { Destroy(cir); });
    }


    //圆圈事件,de是延迟
    void cir1_an(float de = 0)
    {
        // After de seconds, a circle grows from 0 to 1.5 scale while fading out over 0.5 s.
        Game.instance.delay_do(() =>
        {
            GameObject cir = Instantiate(Resources.Load("cir64")) as GameObject;
            cir.transform.position = transform.position;
            float t = 0.5f;
            float s = 1.5f;
            Ease e = Ease.OutQuad;
            cir.transform.localScale = new Vector2(0, 0);
            cir.transform.DOScale(new Vector3(s, s, 1), t).SetEase(e);
            cir.GetComponent<SpriteRenderer>().color = getColor(1);
            cir.GetComponent<SpriteRenderer>().DOFade(0, t).SetEase(e).OnComplete(() => { Destroy(cir); });

        }, de);
    }

    //函数返回结束时的时间
    public float over_an()
    {
        // Only the help state animates here, returning 0.25; otherwise nothing happens and 0.5 is
        // reported.
        if (Game.state == Game.States.help)//帮助界面
        {
            float t = 0.25f;
            transform.DOScaleX(0, t).SetEase(Tool.outEase).OnComplete(() =>
            {
                Destroy(gameObject);
            });
            return t;
        }
        return 0.5f;
    }
    public void init_an()
    {
        Transform line = transform.Find("line");
        line.GetComponent<SpriteRenderer>().DOFade(1, 0.5f); 
    }
}
