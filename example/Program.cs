// The host: plays Unity's part for the game's scripts. It builds the scene they look up, registers
// the prefabs, runs frames through the engine stand-in and feeds taps, swipes, drags and time from
// standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// All state here is static and set by Build, so Build must run before Run; Run reads canvas,
/// items, ball, obstacle and prop and reaches the scripts through their static instances.
/// </summary>
public static class Host
{
    // The panels under Canvas, each with its buttons.
    const string panels = "mainMenu:play,play1,set,rate,title,theme,share0 levelMenu:home " +
        "gameMenu:pause,redo1,help,share,items,touch pauseMenu:backLevel,tips,tips1,contin " +
        "passMenu:toHome,next,redo overMenu:overRate,exitOver setMenu:music,sound,info,reset,exitSet " +
        "infoMenu:sina1,sina2,exitInfo clearMenu:clear,noClear themeMenu:exitTheme,color1,color2,color3 howTo:tipBc";

    /// <summary>
    /// Set by Build: canvas is the root of the panels, and items is the gameMenu child whose
    /// children are the tiles that drag and show index.
    /// </summary>
    public static Transform canvas, items;
    public static GameObject ball, obstacle;
    public static Prop prop;

    /// <summary>
    /// Without a parent the new object stays a root of the scene; with one it is moved under that
    /// parent.
    /// </summary>
    static GameObject add(string name, Transform parent)
    {
        var g = new GameObject(name);
        if (parent) g.transform.SetParent(parent);
        return g;
    }

    /// <summary>
    /// Makes a new object as add does and returns the component of type T added to it.
    /// </summary>
    static T add<T>(string name, Transform parent) where T : Component, new()
    {
        return add(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Looks one level down twice, so panel must be a child of canvas and name a direct child of
    /// that panel.
    /// </summary>
    public static Transform at(string panel, string name)
    {
        return canvas.Find(panel).Find(name);
    }

    public static void Build(int width, int height)
    {
        // Reset drops any earlier scene, prefabs, coroutines and tweens, so Build can be called
        // again; progress saved in PlayerPrefs is kept.
        Engine.Reset();
        // The screen size is set before anything else because the camera's screen-to-world
        // conversions divide by Screen.height.
        Screen.width = width;
        Screen.height = height;
        add<Camera>("Main Camera", null);
        canvas = add("Canvas", null).transform;

        var game = add("game", null);
        var sound = game.AddComponent<Sound>();
        sound.sounds = Enumerable.Range(0, 16).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        // Three sources, which is why show lists the playing ones by index 0 to 2.
        sound.auSources = Enumerable.Range(0, 3).Select(i => game.AddComponent<AudioSource>()).ToArray();
        // These scripts get their Start call in the step at the end of Build, after the panels
        // exist; Gui's Start looks up Canvas and gameMenu/items then.
        game.AddComponent<Game>();
        game.AddComponent<Gui>();
        game.AddComponent<InputManager>();
        game.AddComponent<GameCenter>();

        foreach (var p in panels.Split(' '))
        {
            var panel = add(p.Split(':')[0], canvas);
            // Only mainMenu starts shown; the other panels and their buttons stay hidden until a
            // script turns them on.
            panel.SetActive(panel.name == "mainMenu");
            foreach (var b in p.Split(':')[1].Split(',')) add(b, panel.transform);
        }
        items = at("gameMenu", "items");
        at("gameMenu", "touch").gameObject.AddComponent<MyDrag1>();
        at("setMenu", "music").gameObject.AddComponent<Image>();
        at("setMenu", "sound").gameObject.AddComponent<Image>();
        // One colour for each of the theme items color1 to color3, each tagged "theme" and given
        // an Image with that colour.
        var colors = new[] { new Color(1, 0.4f, 0.4f, 1), new Color(0.4f, 0.8f, 0.4f, 1), new Color(0.8f, 0.5f, 1, 1) };
        for (int i = 0; i < 3; i++)
        {
            var item = at("themeMenu", "color" + (i + 1)).gameObject;
            item.tag = "theme";
            item.AddComponent<Image>().color = colors[i];
        }
        add("lock", at("themeMenu", "color3"));

        ball = add("ball", null);
        ball.AddComponent<Player>();
        ball.AddComponent<Rigidbody2D>();
        obstacle = add("obstacle", null);
        obstacle.tag = "obs_";
        var bar = add("bar", null);
        // The bar sits 3 units below the centre of the camera; its children bc and points/point
        // carry SpriteRenderers.
        bar.transform.position = new Vector2(0, -3);
        prop = bar.AddComponent<Prop>();
        bar.AddComponent<BoxCollider>();
        add<SpriteRenderer>("bc", bar.transform);
        add<SpriteRenderer>("point", add<SpriteRenderer>("points", bar.transform).transform);

        // Gui looks up a tile's "line" child and the Text on a levelItem's first child, so these
        // names and child orders must stay.
        var tile = add("tile", null);
        tile.AddComponent<Tile>();
        tile.AddComponent<MyDrag>();
        add<SpriteRenderer>("line", tile.transform);
        add<SpriteRenderer>("bc1", tile.transform);
        var levelItem = add("levelItem", null);
        add<Text>("number", levelItem.transform);
        // Registering takes the object out of the scene, so it never starts or shows and serves
        // only as a copy source under its own name.
        Resources.Add(tile);
        Resources.Add(levelItem);
        // Registered as cir64, cir256 and point64, names made of a sprite name and a size joined
        // together.
        foreach (var sprite in "cir64 cir256 point64".Split(' ')) Resources.Add(add<SpriteRenderer>(sprite, null).gameObject);

        // One step runs Start on every script, so their static instances are set before the first
        // command.
        Engine.Step(Engine.step);
    }

    // The objects under t that are shown, each before its children.
    static IEnumerable<Transform> shown(Transform t)
    {
        // A hidden object hides its whole subtree; this depth-first order is the order in which
        // tap counts K.
        return t.Cast<Transform>().Where(c => c.gameObject.activeSelf).SelectMany(c => shown(c).Prepend(c));
    }

    static PointerEventData pointer(Vector2 screen)
    {
        // The position is in screen pixels; the main camera lets the scripts convert it back to
        // world units.
        return new PointerEventData { position = screen, enterEventCamera = Camera.main };
    }

    /// <summary>
    /// Each command reports what it did; a command that succeeds, other than wait, then advances
    /// one 0.02 s step so Start calls, coroutines and tweens move on.
    /// </summary>
    public static string Run(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsed with the invariant culture so "0.5" reads the same in every locale; a missing
        // argument throws IndexOutOfRangeException, which Main reports.
        float f(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        string did;
        switch (a.FirstOrDefault())
        {
            case "tap":
                // The K-th shown object with that name, counted from 1: "tap play 2" with a single
                // shown play gives "no play shown".
                var named = shown(canvas).Where(t => t.name == a[1]).ToList();
                int k = a.Length > 2 ? int.Parse(a[2]) : 1;
                if (named.Count < k) return "no " + a[1] + " shown";
                InputManager.instance.buttonDown(named[k - 1]);
                did = "tapped " + a[1];
                break;
            case "swipe":
                var touch = at("gameMenu", "touch");
                // The touch panel counts as shown only when both gameMenu and touch are active,
                // since shown skips hidden subtrees.
                if (!shown(canvas).Contains(touch)) return "the touch panel is not shown";
                // X and Y are world units, DX and DY screen pixels; at 640 by 1136 with the camera
                // at the origin, world (0, 0) is screen (320, 568).
                Vector2 down = Camera.main.WorldToScreenPoint(new Vector2(f(1), f(2)));
                // A down and an up with no moves between them.
                touch.GetComponent<MyDrag1>().OnPointerDown(pointer(down));
                touch.GetComponent<MyDrag1>().OnPointerUp(pointer(down + new Vector2(f(3), f(4))));
                did = "swiped from " + down + " by " + new Vector2(f(3), f(4));
                break;
            case "drag":
                int n = int.Parse(a[1]);
                // N counts the tiles from 1 in the order they were added under items.
                if (n < 1 || n > items.childCount) return "no tile " + n;
                var tile = items.GetChild(n - 1);
                Vector2 from = Camera.main.WorldToScreenPoint(tile.position);
                tile.GetComponent<MyDrag>().OnDrag(pointer(from));
                tile.GetComponent<MyDrag>().OnDrag(pointer(from + new Vector2(f(2), f(3))));
                did = "dragged tile " + n;
                break;
            case "hit":
                // Every script on the ball gets OnCollisionEnter2D with a collision whose object
                // is the obstacle tagged "obs_".
                ball.GetComponent<Player>().SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = obstacle });
                did = "the ball met the obstacle";
                break;
            case "grow":
                for (int i = 0; i < int.Parse(a[1]); i++) prop.upInv();
                did = "bar height " + prop.getBc_h() + (prop.isok ? ", full" : "");
                break;
            case "wait":
                // Runs ceil(S / 0.02) steps, at least one: "wait 1" runs 50 and "wait 0" runs 1;
                // it returns before the extra step below.
                Engine.Step(f(1));
                return "waited " + a[1] + " s";
            case "show":
                // Game.recCol[1] is the theme colour that setColor writes; the lines below list
                // the shown top-level panels, each tile's cell with whether it has an open shadow,
                // and the playing sources.
                var c = Game.recCol[1];
                did = $"state {Game.state}, mode {Game.gameMode}, level {Game.getLevelNo()}, sound {(Sound.isSounded ? "on" : "off")}, " +
                    $"theme ({c.r:F1}, {c.g:F1}, {c.b:F1})\n" +
                    "shown: " + string.Join(" ", canvas.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.name)) + "\n" +
                    "tiles: " + string.Join(", ", items.Cast<Transform>().Select(t => t.GetComponent<Tile>().ptId + (Tool.getShadow(t) ? " open" : " closed"))) + "\n" +
                    "sources playing: " + string.Join(" ", Enumerable.Range(0, 3).Where(i => Sound.instance.auSources[i].isPlaying));
                break;
            default:
                return "commands: tap NAME [K], swipe X Y DX DY, drag N DX DY, hit, grow N, wait S, show";
        }
        Engine.Step(Engine.step);
        return did;
    }

    public static void Main(string[] args)
    {
        // Both width and height must be given; with one argument or none the screen is 640 by
        // 1136.
        Build(args.Length > 1 ? int.Parse(args[0]) : 640, args.Length > 1 ? int.Parse(args[1]) : 1136);
        string line;
        // Reads commands until the end of input.
        while ((line = Console.ReadLine()) != null)
        {
            // Bad numbers and missing arguments, such as "drag x" or a bare "tap", print "bad
            // command"; any other exception ends the program.
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }
}
