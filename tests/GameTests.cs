/*
 * Drives the game end to end through the host's text commands and checks the resulting scene,
 * menus, saved preferences and console output. The constructor captures console output, clears
 * saved preferences and rebuilds the scene at 640 by 1136 before each test, so no test inherits
 * another's progress. Helpers find panels by name and tiles by child order; a tile counts as open
 * when Tool.getShadow finds an object for it, and its cell is read from that object's Tile. Each
 * test then runs commands such as tap, swipe, drag, wait, hit and grow in order, because most
 * steps only work from the screen the previous one left.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays on a fresh scene built by the host example, as a player would through its commands.
public class GameTests
{
    /// <summary>
    /// Collects everything written to the console, so tests can look for lines logged by
    /// VideoAd.Show, the share call or the review page.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Redirected before Build so that output from building is captured as well.
        Console.SetOut(log);
        // Cleared before building so start-up reads no level, mode or sound choice left by an
        // earlier test.
        PlayerPrefs.DeleteAll();
        Host.Build(640, 1136);
        // Each test starts with no input lock, so its first command is not swallowed.
        InputManager.lockScreen_time = 0;
    }

    /// <summary>
    /// Feeds each line to Host.Run in order and drops the replies; call Host.Run directly when the
    /// reply matters.
    /// </summary>
    static void run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    /// <summary>
    /// Transform.Find returns null for an unknown child name, so a misspelt panel throws rather
    /// than reading as hidden.
    /// </summary>
    static bool shown(string panel) => Host.canvas.Find(panel).gameObject.activeSelf;
    /// <summary>
    /// Tiles are numbered from 1, so tile(1) is child 0 of Host.items.
    /// </summary>
    static Transform tile(int n) => Host.items.GetChild(n - 1);
    /// <summary>
    /// Relies on Unity's object-to-bool conversion, which is false when nothing was found.
    /// </summary>
    static bool open(int n) => Tool.getShadow(tile(n));
    // The cell that tile n has opened into.
    static string cell(int n) => Tool.getShadow(tile(n)).GetComponent<Tile>().ptId.ToString();

    [Fact]
    public void StartSortsTheScreenAndMeasuresTheWorld()
    {
        // The 640 by 1136 build counts as an iPhone 5 with a world height of 10; rebuilding at 768
        // by 1024 counts as an iPad with a world width of 7.5.
        Assert.True(InputManager.isIphone5);
        Assert.Equal(10, InputManager.getBound_h(), 3);
        Host.Build(768, 1024);
        Assert.False(InputManager.isIphone5);
        Assert.True(InputManager.isIpad);
        Assert.Equal(7.5f, InputManager.getBound_w(), 3);
    }

    [Fact]
    public void InputLockBlocksTapsAndSwipesForItsFixedSteps()
    {
        // A lock of 0.1 swallows five taps and 0.02 swallows one swipe, so each command uses up
        // 0.02 of the lock.
        InputManager.lockScreen(0.1f);
        for (int i = 0; i < 5; i++) run("tap play");
        Assert.True(shown("mainMenu"));
        run("tap play", "tap levelItem 1");
        InputManager.lockScreen(0.02f);
        run("swipe 0 0 100 0");
        Assert.False(open(1));
        run("swipe 0 0 100 0");
        Assert.True(open(1));
    }

    [Fact]
    public void MenusLeadToALevelsTilesAndBack()
    {
        // play1 does nothing while mode one is still locked.
        run("tap play1");
        Assert.True(shown("mainMenu"));
        run("tap play", "tap home", "tap play");
        Assert.Equal(3, Host.canvas.Find("levelMenu").Cast<Transform>().Count(t => t.name == "levelItem"));
        run("tap levelItem 2");
        Assert.Equal(2, Game.getLevelNo());
        Assert.Equal(Game.States.playing, Game.state);
        Assert.Equal(2, Host.items.childCount);
    }

    [Fact]
    public void SwipeOpensTheNearestTileAndDragOpensItsTile()
    {
        // The first swipe starts off every tile yet opens the nearest one; the drag opens the tile
        // under its start point.
        run("tap play", "tap levelItem 3", "swipe 1.5 0.7 -100 0", "drag 1 0 -100");
        Assert.Equal("(1.0, 1.0)", cell(2));
        Assert.Equal("(0.0, 0.0)", cell(1));
        // In mode one a diagonal swipe opens tile 1 diagonally into (1,1), unlike mode zero.
        Game.gameMode = 1;
        Gui.instance.showGameMenu(Host.canvas.Find("gameMenu"));
        run("wait 0.02", "swipe 0 0 100 100");
        Assert.Equal("(1.0, 1.0)", cell(1));
    }

    [Fact]
    public void OpenTileRefusesOffTheBoardCoveredCellsAndOpenTiles()
    {
        // Tile 1 would leave the board and tile 3 would land on a covered cell, so both stay
        // closed, while tile 2 opens.
        run("tap play", "tap levelItem 3", "swipe 0 0.8 -100 0", "swipe 1.6 0.8 -100 0", "swipe 0.8 0 0 100");
        Assert.False(open(1));
        Assert.False(open(3));
        // Tile 2 is already open, so this swipe leaves it in its cell.
        run("swipe 1.6 0.8 0 -100");
        Assert.Equal("(1.0, 1.0)", cell(2));
    }

    [Fact]
    public void ModeZeroFoldsDiagonalsIntoStraightWays()
    {
        // In mode zero the diagonal swipe still opens tile 2, which means it was turned into a
        // straight direction.
        run("tap play", "tap levelItem 2", "swipe 0.8 0 -100 100");
        Assert.Equal("(0.0, 0.0)", cell(2));
    }

    [Fact]
    public void TapClosesTheTileAndTheLastOpenedOthersButNotDuringHelp()
    {
        // A zero-length swipe is a tap; tapping closed tile 3 leaves tiles 1 and 2 open.
        run("tap play", "tap levelItem 3", "swipe 0 0.8 0 -100", "swipe 1.6 0.8 -100 0", "swipe 0.8 0 0 0");
        Assert.True(open(1) && open(2));
        // Tapping open tile 1 closes it and tile 2; during help, the same tap closes nothing.
        run("swipe 0 0.8 0 0");
        Assert.False(open(1) || open(2));
        run("swipe 0 0.8 0 -100", "tap help", "swipe 0 0.8 0 0");
        Assert.True(open(1));
    }

    [Fact]
    public void CloseOtherTileClosesTheMostRecentFirst()
    {
        run("tap play", "tap levelItem 3", "swipe 1.6 0.8 -100 0", "swipe 0 0.8 0 -100");
        // Tile 1 was opened after tile 2, so one call closes tile 1 only.
        Tool.closeOtherTile();
        Assert.False(open(1));
        Assert.True(open(2));
    }

    [Fact]
    public void PassingShowsThePassMenuThenRedoNextOrHome()
    {
        run("tap play", "tap levelItem 1", "swipe 0 0 100 0");
        // Passing switches the state to menu at once, but the pass menu appears only after the
        // wait.
        Assert.Equal(Game.States.menu, Game.state);
        run("wait 0.5");
        Assert.True(shown("passMenu"));
        run("tap redo");
        Assert.False(open(1));
        run("swipe 0 0 100 0", "wait 0.5", "tap next");
        Assert.Equal(2, Game.getLevelNo());
        Assert.Equal(2, Host.items.childCount);
        run("swipe 0 0.8 0 -100", "swipe 0.8 0 0 100", "wait 0.5", "tap toHome");
        Assert.True(shown("mainMenu"));
        Assert.Equal(0, Host.items.childCount);
    }

    [Fact]
    public void PassingTheLastLevelOpensModeOne()
    {
        // Opening all three tiles of level 3 passes the last mode-zero level, so next moves into
        // mode one with a one-tile level, and mode one then lists two levels.
        run("tap play", "tap levelItem 3", "swipe 0 0.8 0 -100", "swipe 1.6 0.8 -100 0");
        Assert.False(Game.isOpenMode(1));
        run("swipe 0.8 0 100 0", "wait 0.5", "tap next");
        Assert.Equal(1, Game.gameMode);
        Assert.Equal(1, Host.items.childCount);
        run("tap pause", "tap backLevel", "tap home", "tap play1");
        Assert.True(Game.isOpenMode(1));
        Assert.Equal(2, Host.canvas.Find("levelMenu").Cast<Transform>().Count(t => t.name == "levelItem"));
    }

    [Fact]
    public void Redo1RestartsTheLevelAfterAQuarterSecond()
    {
        // redo1 empties the board at once and refills it between 0.2 and 0.24 seconds later, with
        // every tile closed.
        run("tap play", "tap levelItem 2", "swipe 0 0.8 0 -100", "tap redo1", "wait 0.2");
        Assert.Equal(0, Host.items.childCount);
        run("wait 0.04");
        Assert.Equal(2, Host.items.childCount);
        Assert.False(open(1));
    }

    [Fact]
    public void PauseResumesGivesTipsOrGoesBackToTheLevels()
    {
        run("tap play", "tap levelItem 2", "tap pause");
        Assert.Equal(Game.States.menu, Game.state);
        run("tap contin");
        Assert.Equal(Game.States.playing, Game.state);
        run("tap pause", "tap tips");
        // tips opens the first tile only; tips1 shows the video ad, which logs a line containing
        // video, and then opens the second tile.
        Assert.True(open(1) && !open(2));
        run("tap pause", "tap tips1");
        Assert.Contains("video", log.ToString());
        Assert.True(open(2));
        run("tap pause", "tap backLevel");
        Assert.True(shown("levelMenu"));
        Assert.Equal(0, Host.items.childCount);
    }

    [Fact]
    public void HelpWaitsForTipBcThenBuildsTheLevelAgain()
    {
        // Help shows howTo within a second; tipBc hides it and, half a second later, rebuilds the
        // level with its tiles closed.
        run("tap play", "tap levelItem 2", "swipe 0 0.8 0 -100", "tap help", "wait 1");
        Assert.True(shown("howTo"));
        run("tap tipBc", "wait 0.5");
        Assert.False(shown("howTo"));
        Assert.Equal(Game.States.playing, Game.state);
        Assert.Equal(2, Host.items.childCount);
        Assert.False(open(1));
    }

    [Fact]
    public void SettingsOpenTheInfoPagesAndEraseProgressOnlyOnClear()
    {
        // Progress starts at 2, so noClear can be seen to keep it and clear to reset it to 1.
        Game.setLevelNo(2);
        run("tap set", "tap info", "tap sina1", "tap sina2", "tap exitInfo");
        Assert.Contains(Gui.instance.weibo1, log.ToString());
        Assert.Contains(Gui.instance.weibo2, log.ToString());
        Assert.False(shown("infoMenu") || shown("setMenu"));
        run("tap set", "tap reset", "tap noClear");
        Assert.Equal(2, Game.getLevelNo());
        run("tap set", "tap reset", "tap clear");
        Assert.Equal(1, Game.getLevelNo());
        run("tap set", "tap exitSet");
        Assert.False(shown("setMenu") || shown("clearMenu"));
    }

    [Fact]
    public void MusicAndSoundSwitchByTheIconAndAreRestoredAtStart()
    {
        // Each switch waits 0.3 for its fade: the music icon ends at alpha 0.3, source 2 stops and
        // music is saved as 0.
        run("tap set", "tap music", "wait 0.3", "tap sound", "wait 0.3");
        Assert.Equal(0.3f, Host.at("setMenu", "music").GetComponent<Image>().color.a, 3);
        Assert.False(Sound.instance.auSources[2].isPlaying);
        Assert.False(Sound.isSounded);
        Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
        // Rebuilding reads the saved choices back, so both stay off and music does not restart.
        Host.Build(640, 1136);
        Assert.False(Sound.isSounded || Sound.isMusic);
        Assert.False(Sound.instance.auSources[2].isPlaying);
    }

    [Fact]
    public void ThemesRecolourTheTilesAndALockedOneNeedsAVideo()
    {
        // color3 is locked: the tap shows the video and removes its lock child, and afterwards its
        // colour equals Game.recCol[1].
        run("tap theme", "tap color3");
        Assert.Contains("video", log.ToString());
        Assert.Equal(0, Host.at("themeMenu", "color3").childCount);
        Assert.Equal(Host.at("themeMenu", "color3").GetComponent<Image>().color, Game.recCol[1]);
        // The colour chosen last shows on the line sprite of a tile built after the choice.
        run("tap color1", "tap exitTheme", "tap play", "tap levelItem 1", "wait 0.5");
        Assert.Equal(Host.at("themeMenu", "color1").GetComponent<Image>().color, tile(1).Find("line").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void TheBallMeetingAnObstacleEndsOnlyAGameInPlay()
    {
        run("hit");
        Assert.False(shown("overMenu"));
        // hit only opens the over menu while a level is being played.
        run("tap play", "tap levelItem 1", "hit");
        Assert.True(shown("overMenu"));
        // overRate logs the review page, saves rate as 1 and returns to the main menu.
        run("tap overRate");
        Assert.Contains("market://details?id=" + Application.identifier, log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
        Assert.True(shown("mainMenu") && !shown("gameMenu"));
        run("tap play", "tap levelItem 1", "hit", "tap exitOver");
        Assert.True(shown("mainMenu") && !shown("overMenu"));
    }

    [Fact]
    public void ShareTakesAScreenshotAndSharesItASecondLater()
    {
        // share0 shares the bundled image at once; in a game, share writes a screenshot first and
        // only passes it with the share text a second later.
        run("tap share0");
        Assert.Contains(Application.streamingAssetsPath + "/shareImg.png)", log.ToString());
        run("wait 0.5", "tap play", "tap levelItem 1", "tap share");
        Assert.True(File.Exists(Game.instance.shot_path));
        Assert.DoesNotContain(Game.instance.shot_path + ")", log.ToString());
        run("wait 1");
        Assert.Contains(Gui.instance.getShare_text() + ", " + Game.instance.shot_path + ")", log.ToString());
    }

    [Fact]
    public void TitleShowsTheLeaderboardAndRateOpensTheReviewPage()
    {
        run("tap title", "tap rate");
        Assert.Contains("leaderboard shown", log.ToString());
        Assert.Contains("market://details?id=", log.ToString());
    }

    [Fact]
    public void RewardBarFadesAndGrowsToFullThenCompletesOnce()
    {
        // The background fades to alpha 0 and back to 0.5, each within 0.3.
        var bc = Host.prop.transform.Find("bc").GetComponent<SpriteRenderer>();
        Host.prop.fadeToHide();
        run("wait 0.3");
        Assert.Equal(0, bc.color.a);
        Host.prop.fadeToShow();
        run("wait 0.3");
        Assert.Equal(0.5f, bc.color.a);

        var chime = Sound.instance.auSources[1];
        // Each grow step adds 0.02 to the bar: 31 steps give 0.62, and one more reaches 0.64,
        // which is full and plays the chime on source 1.
        Assert.Equal("bar height 0.62", Host.Run("grow 31"));
        Assert.False(chime.isPlaying);
        Assert.Equal("bar height 0.64, full", Host.Run("grow 1"));
        Assert.True(chime.isPlaying);
        chime.Stop();
        // A further grow after stopping the chime does not replay it, so completion fires once.
        run("grow 1");
        Assert.False(chime.isPlaying);
    }

    [Fact]
    public void SoundAtRespectsSoundOffAndRestartAndMusicPlaysOnSourceTwo()
    {
        var s = Sound.instance;
        Assert.True(s.auSources[2].isPlaying);
        // Music plays on source 2 with one of sounds 6 to 8.
        Assert.Contains(s.auSources[2].clip, s.sounds.Skip(6).Take(3));
        s.soundAt(3);
        // With false as the last argument, source 0 keeps clip 3 from the earlier call.
        s.soundAt(4, 0.5f, 0, false);
        Assert.Same(s.sounds[3], s.auSources[0].clip);
        // After closeSound, soundAt plays nothing.
        s.closeSound();
        s.soundAt(5, 0.5f, 1);
        Assert.False(s.auSources[1].isPlaying);
    }

    [Fact]
    public void TileFallsRisesFindsItsCellAndAnimates()
    {
        run("tap play", "tap levelItem 1", "wait 0.5");
        var t = tile(1).GetComponent<Tile>();
        Assert.Equal(1, t.getColor().a);
        // One unit of down_dis lowers the tile from 0 to -0.8 within 0.2, and upLine brings it
        // back to 0.
        t.down_dis = 1;
        t.down(0);
        run("wait 0.2");
        Assert.Equal(-0.8f, t.transform.position.y, 3);
        t.upLine();
        run("wait 0.2");
        Assert.Equal(0, t.transform.position.y, 3);
        // A position of (1.6, 0.8) over cells of 0.8 gives (2,1); a position just below also gives
        // (2,1), so the cell is rounded rather than truncated.
        t.transform.localPosition = new Vector2(1.6f, 0.8f);
        t.setPtId();
        Assert.Equal("(2.0, 1.0)", t.ptId.ToString());
        t.transform.localPosition = new Vector2(1.5999999f, 0.7999999f);
        t.setPtId();
        Assert.Equal("(2.0, 1.0)", t.ptId.ToString());

        var bc1 = t.transform.Find("bc1");
        // showShadow lowers bc1 to -0.05 over time, and showShadow(false) puts it back to 0 at
        // once.
        t.showShadow();
        run("wait 0.1");
        Assert.Equal(-0.05f, bc1.localPosition.y, 3);
        t.showShadow(false);
        Assert.Equal(0, bc1.localPosition.y);

        // cir0_an spawns a cir256 clone that is gone once its 0.2 duration ends.
        t.cir0_an(0.2f);
        var cir = GameObject.Find("cir256(Clone)");
        Assert.True(cir);
        run("wait 0.2");
        Assert.False(cir);

        // over_an returns its duration, 0.5 normally and 0.25 during help, and the tile is
        // destroyed once it ends.
        Assert.Equal(0.5f, t.over_an());
        Game.state = Game.States.help;
        Assert.Equal(0.25f, t.over_an());
        run("wait 0.25");
        Assert.False(t);
    }

    [Fact]
    public void HideMyAdSlidesThePanelOutAndDestroysIt()
    {
        var ad = new GameObject("ad");
        // hideMyAd locks input, slides the named object to x 5 within 0.5 and destroys it within
        // another 0.5.
        InputManager.instance.hideMyAd("ad");
        Assert.True(InputManager.lockScreen_time > 0);
        run("wait 0.5");
        Assert.Equal(5, ad.transform.position.x, 1);
        run("wait 0.5");
        Assert.False(ad);
    }
}
