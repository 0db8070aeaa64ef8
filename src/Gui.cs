using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows and hides the menus, the children of "Canvas", and builds the current level's tiles.
/// </summary>
public class Gui : MonoBehaviour
{
    public static Gui instance;
    public bool tip_go;
    public string weibo1 = "https://weibo.com/";
    public string weibo2 = "https://m.weibo.cn/";
    Transform canvas;
    Transform items;

    void Start()
    {
        instance = this;
        canvas = GameObject.Find("Canvas").transform;
        items = canvas.Find("gameMenu").Find("items");
    }

    Transform panel(string name)
    {
        return canvas.Find(name);
    }

    void show(string name, bool on = true)
    {
        panel(name).gameObject.SetActive(on);
    }

    void clearTiles()
    {
        foreach (Transform t in items)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Hides from and shows the menu of that name.
    /// </summary>
    void showMenu(Transform from, string name)
    {
        from.gameObject.SetActive(false);
        show(name);
        Game.state = Game.States.menu;
    }

    /// <summary>
    /// Runs over_an on each tile and returns the time it takes.
    /// </summary>
    float overTiles()
    {
        float t = 0;
        foreach (Transform tile in items)
        {
            t = tile.GetComponent<Tile>().over_an();
        }
        return t;
    }

    public void showMainMenu(Transform from)
    {
        showMenu(from, "mainMenu");
    }

    /// <summary>
    /// Leaves the level for the main menu.
    /// </summary>
    void toHome(Transform from)
    {
        clearTiles();
        show("gameMenu", false);
        showMainMenu(from);
    }

    public void showLevelMenu(Transform from)
    {
        showMenu(from, "levelMenu");
        Transform levelMenu = panel("levelMenu");
        foreach (Transform t in levelMenu)
        {
            if (t.name == "levelItem") Destroy(t.gameObject);
        }
        for (int i = 1; i <= Game.getModeLevelNo(); i++)
        {
            var item = (Instantiate(Resources.Load("levelItem")) as GameObject).transform;
            item.name = "levelItem";
            item.SetParent(levelMenu);
            item.GetChild(0).GetComponent<Text>().text = i.ToString();
        }
    }

    public void showGameMenu(Transform from)
    {
        showMenu(from, "gameMenu");
        showGameTiles(0);
    }

    /// <summary>
    /// Removes the tiles shown and, after de seconds, builds the current level's tiles.
    /// </summary>
    public void showGameTiles(float de)
    {
        clearTiles();
        Game.instance.delay_do(() =>
        {
            string[] rows = Game.getLevelRows();
            for (int r = 0; r < rows.Length; r++)
            {
                for (int x = 0; x < rows[r].Length; x++)
                {
                    if (rows[r][x] == '.' || rows[r][x] == ' ') continue;

                    var tile = (Instantiate(Resources.Load("tile")) as GameObject).transform;
                    tile.name = "tile";
                    tile.SetParent(items);
                    tile.localPosition = new Vector2(x, rows.Length - 1 - r) * Game.tile_w;
                    tile.GetComponent<Tile>().setPtId();
                    Tool.spriteCol(tile.Find("line"), Game.recCol[1], 0);
                    tile.GetComponent<Tile>().init_an();
                }
            }
            Game.state = Game.States.playing;
        }, de);
    }

    public void showPassMenu()
    {
        if (Game.getLevelNo() == Game.getModeLevelNo()) PlayerPrefs.SetInt("passed" + Game.gameMode, 1);
        Game.state = Game.States.menu;
        Game.instance.delay_do(() => { show("passMenu"); }, overTiles());
    }

    /// <summary>
    /// 0 home, 1 the same level again, 2 the next level (already chosen by InputManager).
    /// </summary>
    public void hidePassMenu(int n)
    {
        show("passMenu", false);
        if (n == 0) toHome(panel("passMenu"));
        else showGameTiles(0);
    }

    public void showPauseMenu()
    {
        show("pauseMenu");
        Game.state = Game.States.menu;
    }

    /// <summary>
    /// -1 resume, 0 back to the level menu, 2 resume with a tip.
    /// </summary>
    public void hidePauseMenu(int n)
    {
        show("pauseMenu", false);
        if (n == 0)
        {
            clearTiles();
            showLevelMenu(panel("gameMenu"));
            return;
        }

        Game.state = Game.States.playing;
        if (n != 2) return;

        // A tip: the first closed tile opens the way of the solution.
        foreach (Transform tile in items)
        {
            if (Tool.getShadow(tile)) continue;
            Vector2 id = tile.GetComponent<Tile>().ptId;
            Tool.openTile(tile, Game.getCell((int)id.x, (int)id.y), 0.3f, true);
            return;
        }
    }

    public IEnumerator showHowTo()
    {
        Game.States was = Game.state;
        Game.state = Game.States.help;
        show("howTo");
        tip_go = false;
        while (!tip_go)
        {
            yield return null;
        }
        show("howTo", false);

        if (was == Game.States.playing)
        {
            yield return new WaitForSeconds(overTiles());
            showGameTiles(0);
        }
        Game.state = was;
    }

    public void showSetMenu()
    {
        show("setMenu");
    }

    /// <summary>
    /// -1 close, 1 close and show clearMenu, 2 close and show infoMenu.
    /// </summary>
    public void hideSetMenu(int n)
    {
        show("setMenu", false);
        if (n == 1) show("clearMenu");
        if (n == 2) show("infoMenu");
    }

    /// <summary>
    /// 1 erases the progress, 0 keeps it.
    /// </summary>
    public void hideClearMenu(int n)
    {
        if (n == 1) PlayerPrefs.DeleteAll();
        show("clearMenu", false);
    }

    public void hideInfoMenu(int n)
    {
        if (n == 1) Application.OpenURL(weibo1);
        if (n == 2) Application.OpenURL(weibo2);
        if (n == -1) show("infoMenu", false);
    }

    public void showThemeMenu()
    {
        show("themeMenu");
    }

    public void hideThemeMenu(int n)
    {
        show("themeMenu", false);
    }

    public void setColor(Transform tr)
    {
        Game.recCol[1] = tr.GetComponent<Image>().color;
        foreach (Transform tile in items)
        {
            Tool.spriteCol(tile.Find("line"), Game.recCol[1], 1);
        }
    }

    public void showOverMenu()
    {
        show("overMenu");
    }

    /// <summary>
    /// 1 also opens the review page; both go back to the main menu.
    /// </summary>
    public void hideOverMenu(int n)
    {
        if (n == 1) toReview();
        toHome(panel("overMenu"));
    }

    public void toReview()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        PlayerPrefs.SetInt("rate", 1);
    }

    public string getShare_text()
    {
        return "I reached level " + Game.getLevelNo() + " of mode " + Game.gameMode + "!";
    }
}
