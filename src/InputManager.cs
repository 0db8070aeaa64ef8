/*
 * Central touch and button handler for the game's menus. Start records the screen size and sorts
 * devices by aspect ratio, and the static helpers turn the main camera's viewport corners into
 * world bounds. buttonDown sends each tapped Transform, first by tag and then by name, to Game,
 * Gui, Sound or GameCenter. The static lockScreen_time countdown blocks input: lockScreen sets it,
 * FixedUpdate counts it down, and buttonDown and both drag scripts return early while it is
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InputManager : MonoBehaviour 
{
    public static InputManager instance;
    /// <summary>
    /// Remaining input lock in FixedUpdate ticks, not seconds.
    /// </summary>
    public static float lockScreen_time;

    public static int screen_width;
    public static int screen_height;
    public static bool isIphone5;
    public static bool isIpad;
    Ray ray;
    RaycastHit hit;

    public static  Vector2 startTouch_pt;
    public static Vector2 endTouch_pt;
    public static bool touch_moved;
    int touch_a;
    Transform button;

	// Use this for initialization
	void Start () 
    {
        instance = this;
        screen_width = Screen.width;
        screen_height = Screen.height;
        isIphone5 = false;
        // Height-to-width ratio sorts the device shape: 1136x640 gives 1.775, which is over 1.7,
        // so isIphone5 is set; 1024x768 gives about 1.33, which is under 1.5, so isIpad is set;
        // ratios from 1.5 to 1.7 set neither.
        float d = (float)screen_height / screen_width;
        Debug.Log("width=" + Screen.width + ",height=" + Screen.height + ",dpi=" + Screen.dpi);
        print("screen inv=" + d);

        if (d > 1.7f)
        {
            isIphone5 = true;
            print("is iphone5:");
        }

        if (d < 1.5f)
        {
            isIpad = true;
        }
    }

    public static void setLayerMask(string name)
    {
    }

    public static Vector2 getBoundPt(Vector2 pt)
    {
        // Viewport (0,0) is the bottom-left and (1,1) the top-right of the main camera's view; the
        // Vector2 conversion drops z.
        return Camera.main.ViewportToWorldPoint(pt);
    }

    public static float getBound_w()
    {
        // Visible width in world units, taken as the x distance between the top-right and
        // bottom-left viewport corners; getBound_h does the same along y.
        return getBoundPt(new Vector2(1, 1)).x - getBoundPt(new Vector2(0, 0)).x;
    }

    public static float getBound_h()
    {
        return getBoundPt(new Vector2(1, 1)).y - getBoundPt(new Vector2(0, 0)).y;
    }

    void FixedUpdate()
    {
        if (lockScreen_time > 0)
            lockScreen_time -= 1;
    }

    public static void lockScreen(float time)
    {
        // Converts seconds into ticks at the default 0.02 s fixed step, so lockScreen(0.5f) gives
        // 25 ticks; a later call replaces the current lock rather than adding to it.
        lockScreen_time = time / 0.02f;
    }

    public void hideMyAd(string name)
    {
        // The lookup by name works because showMyAd renames its instance to the prefab name.
        GameObject ad_ui = GameObject.Find(name);

        float t = 1;
        lockScreen(t);
        setLayerMask("end");
        // Input stays locked for the same second in which the panel slides linearly to world x =
        // 10; the object is destroyed only when the tween completes.
        ad_ui.transform.DOMoveX(10, t).SetEase(Ease.Linear).OnComplete(() => { Destroy(ad_ui); });
    }

    void showMyAd(string name)
    {
        // The name is reset after Instantiate so that the "(Clone)" suffix is dropped and hideMyAd
        // can find the panel by the same name.
        GameObject obj = Instantiate(Resources.Load(name)) as GameObject;
        obj.name = name;

        setLayerMask("ad");
        obj.SetActive(true);

        obj.transform.DOMoveX(0, 2).SetEase(Ease.OutBack);

        if (name == "cont")
        {
            // A nonzero "rate" preference dims con0 to 30% alpha at once (duration 0) and disables
            // its collider so it takes no taps; a "shared" value other than "0" does the same to
            // con1.
            int rated = PlayerPrefs.GetInt("rate",0);
            if (rated != 0)
            {
                var tr = obj.transform.Find("con0");
                tr.GetComponent<Renderer>().material.DOFade(0.3f, 0);
                tr.GetComponent<BoxCollider>().enabled = false;
            }

            if (PlayerPrefs.GetString("shared", "0") != "0")
            {
                var tr = obj.transform.Find("con1");
                tr.GetComponent<Renderer>().material.DOFade(0.3f, 0);
                tr.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    void showShare()
    {
        // The share call is deferred through delay_do, so it runs after ScreenShot instead of in
        // the same call, and it sends Game.shot_path.
        Game.instance.ScreenShot();
        Game.instance.delay_do(() =>
        {
            Share.share(Gui.instance.getShare_text(), Game.instance.shot_path);
        }, 1);
    }

    void showShare0()
    {
        // Shares a fixed image from StreamingAssets; Share.share only calls into Android and does
        // nothing on other platforms.
        string path = Application.streamingAssetsPath + "/shareImg.png";

        Share.share(Gui.instance.getShare_text(), path);
    }

    public void buttonDrag(Transform tr)
    {
        Debug.Log("drag");

    }

    public void buttonDown(Transform tr)
    {
        if (lockScreen_time > 0) return;

        // Both switches run on every tap: the first matches by tag and the second by name, so one
        // Transform can trigger an action in each.
        switch (tr.tag)
        {
            case "theme":
                {
                    // A theme item with child objects is stored in Game.color_item and sent
                    // through showVideoAd(0); one with no children applies its colour at once.
                    int childNum = tr.childCount;
                    
                    if (childNum > 0)
                    {
                        Game.instance.color_item = tr;
                        Game.instance.showVideoAd(0);
                    }
                    else
                    {
                        Gui.instance.setColor(tr);
                    }
                    break;
                }
        }

        switch (tr.name)
        {
            case "help":
                {
                    StartCoroutine(Gui.instance.showHowTo());
                    break;
                }

            case "pause":
                {
                    Gui.instance.showPauseMenu();
                    break;
                }

            case "share0":
                {
                    showShare0();
                    lockScreen(0.5f);
                    break;
                }

            case "share":
                {
                    showShare();
                    break;
                }

            case "tipBc":
                {
                    Gui.instance.tip_go = true;
                    break;
                }

            case "overRate":
                {
                    Gui.instance.hideOverMenu(1);
                    break;
                }

            case "exitOver":
                {
                    Gui.instance.hideOverMenu(0);
                    break;
                }

            case "theme":
                {
                    Gui.instance.showThemeMenu();
                    break;
                }

            case "exitTheme":
                {
                    Gui.instance.hideThemeMenu(0);
                    break;
                }


            case "music":
                {
                    var im = tr.GetComponent<Image>();
                    // The icon's alpha holds the on/off state. At 1 (on), a tap fades it to 0.3
                    // and stops the music; at 0.3, a tap fades it back to 1 and restarts a track.
                    // The 0.3 s lock equals the fade, so the next tap reads a finished alpha.
                    float new_a = im.color.a == 1 ? 0.3f : 1;

                    im.DOFade(new_a, 0.3f);
                    if (new_a == 1)
                        Sound.instance.playSoundBc(true);
                    else
                        Sound.instance.stopSoundBc();
                    lockScreen(0.3f);
                    break;
                }

            case "sound":
                {
                    var im = tr.GetComponent<Image>();
                    // Same alpha toggle as music, switching sound effects on or off.
                    float new_a = im.color.a == 1 ? 0.3f : 1;
                    im.DOFade(new_a, 0.3f);
                    if (new_a == 1)
                        Sound.instance.openSound();
                    else
                        Sound.instance.closeSound();
                    lockScreen(0.3f);
                    break;
                }

            case "sina1":                                                                                                     
                {
                    Gui.instance.hideInfoMenu(1);
                    break;
                }

            case "sina2":
                {
                    Gui.instance.hideInfoMenu(2);
                    break;
                }

            case "exitInfo":
                {
                    Gui.instance.hideInfoMenu(-1);
                    break;
                }

            case "exitSet":
                {
                    Gui.instance.hideSetMenu(-1);
                    break;
                }

            case "title":
                {
                    GameCenter.instance.ShowLeaderboard();
                    break;
                }

            case "info":
                {
                    Gui.instance.hideSetMenu(2);
                    break;
                }

            case "reset":
                {
                    Gui.instance.hideSetMenu(1);
                    break;
                }

            case "clear":
                {
                    Gui.instance.hideClearMenu(1);
                    break;
                }

            case "noClear":
                {
                    Gui.instance.hideClearMenu(0);
                    break;
                }

            case "toHome":
                {
                    Gui.instance.hidePassMenu(0);
                    break;
                }

            case "next":
                {
                    // On the last level of the current mode, the game switches to gameMode 1
                    // instead of raising the level number. Either way, the pass menu closes with
                    // option 2.
                    int lvNo = Game.getLevelNo();

                    // 最后一关了 
                    if (lvNo == Game.getModeLevelNo())
                    {
                        Game.gameMode = 1;
                        Debug.Log("into gameMode1");
                    }
                    else
                    {
                        Game.addLevelNo(1);
                    }

                    Gui.instance.hidePassMenu(2);
                    break;
                }

            case "redo":
                {
                    Gui.instance.hidePassMenu(1);
                    break;
                }

            case "redo1":
                {
                    Gui.instance.showGameTiles(0.25f);
                    break;
                }

            case "play":
                {
                    Game.gameMode = 0;
                    Gui.instance.showLevelMenu(GameObject.Find("mainMenu").transform);
                    break;
                }

            case "play1":
                {
                    if (Game.isOpenMode(1))
                    {
                        Game.gameMode = 1;
                        Gui.instance.showLevelMenu(GameObject.Find("mainMenu").transform);
                    }
                    break;
                }

            case "set":
                {
                    Gui.instance.showSetMenu();
                    break;
                }

            case "rate":
                {
                    Gui.instance.toReview();
                    break;
                }

            case "levelItem":
                {
                    Text numT = tr.GetChild(0).GetComponent<Text>();
                    // The level number is parsed from the Text on the item's first child;
                    // int.Parse throws if that text is not an integer.
                    int levelNo = int.Parse(numT.text);
                    Game.setLevelNo(levelNo);
                    Gui.instance.showGameMenu(GameObject.Find("levelMenu").transform);
                    break;
                }

            case "backLevel":
                {
                    Gui.instance.hidePauseMenu(0);
                    break;
                }

            case "tips":
                {
                    Gui.instance.hidePauseMenu(2);
                    break;
                }
            
            case "tips1":
                {
                    Game.instance.showVideoAd(1);
                    break;
                }

            case "contin":
                {
                    Gui.instance.hidePauseMenu(-1);
                    break;
                }

            case "home":
                {
                    Gui.instance.showMainMenu(GameObject.Find("levelMenu").transform);
                    break;
                }
        }
    }
}
