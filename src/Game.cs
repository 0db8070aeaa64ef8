using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Game state, the levels of each mode and the player's progress, kept in PlayerPrefs.
/// </summary>
public class Game : MonoBehaviour
{
    public enum States { menu, playing, help }

    public static Game instance;
    public static States state;
    public static int gameMode;
    /// <summary>
    /// One grid cell in world units.
    /// </summary>
    public static float tile_w = 0.8f;
    public static Color[] recCol = { Color.white, new Color(0.2f, 0.6f, 1, 1) };
    public static Color[] buttonCol = { new Color(1, 0.8f, 0.2f, 1) };

    /// <summary>
    /// One string a level; rows split by ';', the first row on top. '.' is a free cell, ' ' no cell,
    /// and a tile is written as the way it opens: r l u d, or 1 2 3 4 for up-right, up-left,
    /// down-left, down-right.
    /// </summary>
    public static string[] mode0 = { "r.", "d.;.u", "d.l;.r." };
    public static string[] mode1 = { " .;1 ", "4.;1." };

    public string shot_path;
    public Transform color_item;

    void Start()
    {
        instance = this;
        state = States.menu;
    }

    static string[] levels()
    {
        return gameMode == 0 ? mode0 : mode1;
    }

    public static string[] getLevelRows()
    {
        return levels()[getLevelNo() - 1].Split(';');
    }

    /// <summary>
    /// The cell (x, y) of the current level, y counted up from the bottom row; ' ' off the board.
    /// </summary>
    public static char getCell(int x, int y)
    {
        string[] rows = getLevelRows();
        int r = rows.Length - 1 - y;
        if (r < 0 || r >= rows.Length || x < 0 || x >= rows[r].Length) return ' ';
        return rows[r][x];
    }

    public static int getModeLevelNo()
    {
        return levels().Length;
    }

    public static int getLevelNo()
    {
        return PlayerPrefs.GetInt("level" + gameMode, 1);
    }

    public static void setLevelNo(int n)
    {
        PlayerPrefs.SetInt("level" + gameMode, n);
    }

    public static void addLevelNo(int k)
    {
        setLevelNo(getLevelNo() + k);
    }

    /// <summary>
    /// Mode 0 is always open; mode m once the last level of mode m-1 has been passed.
    /// </summary>
    public static bool isOpenMode(int m)
    {
        return m == 0 || PlayerPrefs.GetInt("passed" + (m - 1)) == 1;
    }

    public void delay_do(Action action, float t)
    {
        StartCoroutine(delay(action, t));
    }

    IEnumerator delay(Action action, float t)
    {
        yield return new WaitForSeconds(t);
        action();
    }

    public void ScreenShot()
    {
        shot_path = Application.persistentDataPath + "/shot.png";
        ScreenCapture.CaptureScreenshot(shot_path);
    }

    /// <summary>
    /// Type 0 unlocks and applies color_item once the video is watched; type 1 gives a tip.
    /// </summary>
    public void showVideoAd(int type)
    {
        VideoAd.Show(() =>
        {
            if (type == 0)
            {
                foreach (Transform t in color_item)
                {
                    Destroy(t.gameObject);
                }
                Gui.instance.setColor(color_item);
            }
            else
            {
                Gui.instance.hidePauseMenu(2);
            }
        });
    }

    public void end()
    {
        state = States.menu;
        Gui.instance.showOverMenu();
    }
}
