using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Static helpers: colours, fades and pulses, and opening and closing tiles.
/// </summary>
public class Tool
{
    public static Ease outEase = Ease.OutBack;

    /// <summary>
    /// The shadows of the open tiles, in the order they were opened; each is a child of its tile.
    /// </summary>
    static List<Transform> shadows = new List<Transform>();
    const string dirs = "rlud1234";
    static int[] dir_x = { 1, -1, 0, 0, 1, -1, -1, 1 };
    static int[] dir_y = { 0, 0, 1, -1, 1, 1, -1, -1 };

    /// <summary>
    /// Degrees from 0 to 360, anticlockwise from +x.
    /// </summary>
    public static float getAng(Vector2 v)
    {
        float ang = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        return ang < 0 ? ang + 360 : ang;
    }

    public static Color getColor(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    public static void spriteCol(Transform tr, Color c, float a)
    {
        tr.GetComponent<SpriteRenderer>().color = getColor(c, a);
    }

    public static void spriteFade(Transform tr, float from, float to, float t, bool hide)
    {
        var sr = tr.GetComponent<SpriteRenderer>();
        sr.color = getColor(sr.color, from);
        sr.DOFade(to, t).OnComplete(() =>
        {
            if (hide) tr.gameObject.SetActive(false);
        });
    }

    public static void bcFlash(float t)
    {
        Camera cam = Camera.main;
        Color c = cam.backgroundColor;
        cam.backgroundColor = Color.white;
        Game.instance.delay_do(() => { cam.backgroundColor = c; }, t);
    }

    public static void pulse(Vector3 pos, string name, Color c, int size, float px, float t)
    {
        var obj = Object.Instantiate(Resources.Load(name + size)) as GameObject;
        Transform tr = obj.transform;
        tr.position = pos;
        tr.localScale = Vector3.zero;
        float s = px / size;
        tr.DOScale(new Vector3(s, s, 1), t);
        spriteCol(tr, c, c.a);
        tr.GetComponent<SpriteRenderer>().DOFade(0, t).OnComplete(() => { Object.Destroy(obj); });
    }

    /// <summary>
    /// The shadow of an open tile, or null when the tile is closed.
    /// </summary>
    public static Transform getShadow(Transform tile)
    {
        shadows.RemoveAll(s => !s);
        return shadows.Find(s => s.parent == tile);
    }

    /// <summary>
    /// Opens the tile one cell in direction c, which must be a free cell of the level that no open
    /// tile covers: a shadow of the tile slides there. With check, the level is passed once every
    /// tile is open.
    /// </summary>
    public static void openTile(Transform tile, char c, float t, bool check)
    {
        if (getShadow(tile)) return;

        int i = dirs.IndexOf(c);
        Vector2 id = tile.GetComponent<Tile>().ptId;
        int x = (int)id.x + dir_x[i];
        int y = (int)id.y + dir_y[i];
        if (Game.getCell(x, y) != '.') return;
        if (shadows.Exists(s => s.GetComponent<Tile>().ptId.x == x && s.GetComponent<Tile>().ptId.y == y)) return;

        var shadow = (Object.Instantiate(tile.gameObject) as GameObject).transform;
        shadow.SetParent(tile);
        shadow.localPosition = Vector3.zero;
        var st = shadow.GetComponent<Tile>();
        st.type = -1;
        st.ptId = new Vector2(x, y);
        shadow.DOLocalMoveX(dir_x[i] * Game.tile_w, t);
        shadow.DOLocalMoveY(dir_y[i] * Game.tile_w, t);
        shadows.Add(shadow);

        if (!check || Game.state != Game.States.playing) return;
        foreach (Transform other in tile.parent)
        {
            if (!getShadow(other)) return;
        }
        Gui.instance.showPassMenu();
    }

    /// <summary>
    /// Slides an open tile's shadow back and destroys it; false if the tile was not open.
    /// </summary>
    public static bool closeTile(Transform tile, float t)
    {
        Transform shadow = getShadow(tile);
        if (!shadow) return false;

        shadows.Remove(shadow);
        shadow.DOLocalMoveX(0, t);
        shadow.DOLocalMoveY(0, t).OnComplete(() => { Object.Destroy(shadow.gameObject); });
        return true;
    }

    /// <summary>
    /// Closes the most recently opened tile that is still open.
    /// </summary>
    public static void closeOtherTile()
    {
        shadows.RemoveAll(s => !s);
        if (shadows.Count > 0) closeTile(shadows[shadows.Count - 1].parent, 0.2f);
    }
}
