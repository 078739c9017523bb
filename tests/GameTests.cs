/*
 * Drives the game end to end through Program.Command and checks what it prints, which objects are
 * found, panel offsets, button states and saved prefs. The constructor resets shared state,
 * redirects the console and boots the menu before each test; Run then sends commands and returns
 * only their output. Solution reads the open level's cell and block names and searches for drags
 * that fill the board, so the winning tests hold for any layout. Lookups go through
 * GameObject.Find, which only sees active objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Drives the game through the start, as the program joins it. The game keeps static state, so
// the tests of this one class run one at a time, each from cleared PlayerPrefs.
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Clearing also deletes playerprefs.txt, so no progress carries over from an earlier test
        // or run, and Boot builds the menu from empty prefs.
        PlayerPrefs.DeleteAll();
        // Restores static values another test may have changed, such as the time scale, which
        // Pause sets to 0.
        Winner.puzzleHasSolved = false;
        Game.MIN_Z = 3f;
        Time.timeScale = 1f;
        // Redirected before Boot so the boot's own output, such as the banner line the first test
        // checks, is captured.
        Console.SetOut(output);
        Program.Boot();
    }

    private string Run(params string[] commands)
    {
        // Drops what earlier commands printed, so Run returns only these commands' output;
        // output.ToString() elsewhere still sees everything since the last clear.
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
            Program.Command(command);
        return output.ToString();
    }

    private static GameObject Find(string name) => GameObject.Find(name);
    private static bool IsOpen(string button) => Find(button).GetComponent<Button>().interactable;
    private static Vector2 Anchored(string panel) => ((RectTransform)Find(panel).transform).anchoredPosition;
    private static void AssertOver(string block, string cell) =>
        Assert.Equal(((Vector2)Find(cell).transform.position).ToString(), ((Vector2)Find(block).transform.position).ToString());

    /// <summary>
    /// Reads two numbers from a dash-separated name starting at part at: "bg-3-2" at 1 gives (3,
    /// 2), and "bl-2-0-2" at 2 gives (0, 2).
    /// </summary>
    private static (int, int) Cell(string name, int at)
    {
        string[] parts = name.Split('-');
        return (int.Parse(parts[at]), int.Parse(parts[at + 1]));
    }

    /// <summary>The drags that fill the open level's board exactly once, found from its cells and blocks.</summary>
    private static string[] Solution()
    {
        HashSet<(int, int)> free = Engine.objects.Select(o => o.name).Where(n => n.StartsWith("bg-")).Select(n => Cell(n, 1)).ToHashSet();
        // Blocks are grouped by their second part, one list per piece, and each block's cell comes
        // from the two parts after it.
        List<List<string>> pieces = Engine.objects.Select(o => o.name).Where(n => n.StartsWith("bl-")).GroupBy(n => n.Split('-')[1]).Select(g => g.ToList()).ToList();
        List<string> drags = new List<string>();
        // Backtracking: piece k is tried with its first block on each free cell, with its other
        // blocks shifted by the same offset. If all those cells are free they are claimed, a drag
        // of the first block onto that cell is recorded and the next piece is tried; otherwise the
        // claim and the drag are undone. Success needs every piece placed and no cell left free.
        // For example, blocks (0,0) and (0,1) tried at (3,2) need cells (3,2) and (3,3).
        bool Place(int k)
        {
            if (k == pieces.Count)
                return free.Count == 0;
            (int x0, int y0) = Cell(pieces[k][0], 2);
            // A copy, because free changes inside the loop.
            foreach ((int x, int y) in free.ToList())
            {
                List<(int, int)> cells = pieces[k].Select(b => Cell(b, 2)).Select(c => (x + c.Item1 - x0, y + c.Item2 - y0)).ToList();
                if (!cells.All(free.Contains))
                    continue;
                free.ExceptWith(cells);
                drags.Add($"drag {pieces[k][0]} bg-{x}-{y}");
                if (Place(k + 1))
                    return true;
                free.UnionWith(cells);
                drags.RemoveAt(drags.Count - 1);
            }
            return false;
        }
        Assert.True(Place(0), "the pieces can't fill the board");
        return drags.ToArray();
    }

    [Fact]
    public void StartShowsTheMenuWithTheFirstLevelOfEachTierOpen()
    {
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID loaded", output.ToString());
        Assert.Equal(Vector2.zero, Anchored("Menu"));
        // Program puts 48 level buttons on each tier's two pages, so Level1, Level49 and Level97
        // start the three tiers.
        Assert.Equal(new[] { "Level1", "Level49", "Level97" }, Enumerable.Range(1, 144).Select(i => "Level" + i).Where(IsOpen));
    }

    [Fact]
    public void MenuButtonsSlideThePanels()
    {
        Assert.Contains("play click", Run("click PlayBtn"));
        Assert.Equal((new Vector2(-500, 0), Vector2.zero), (Anchored("Menu"), Anchored("Dificulty")));
        Run("click NormalLvl1", "click NextBtn1");
        Assert.Equal((new Vector2(0, -820), new Vector2(-977, 3), Vector2.zero), (Anchored("Dificulty"), Anchored("NormalLevel1"), Anchored("NormalLevel2")));
        Run("click BackBtn4", "click BackBtn3", "click BackBtn");
        Assert.Equal((Vector2.zero, new Vector2(-500, 0), new Vector2(0, -820), new Vector2(-977, 3)),
            (Anchored("Menu"), Anchored("Dificulty"), Anchored("NormalLevel1"), Anchored("NormalLevel2")));
    }

    [Fact]
    public void SavedProgressOpensTheSolvedLevelsAndTheNext()
    {
        PlayerPrefs.SetInt("EasyLevelLock", 2);
        // Boot runs again so the menu is rebuilt with the saved value in place.
        Program.Boot();
        Assert.True(new[] { "Level1", "Level2", "Level3", "Level4" }.All(IsOpen));
        Assert.False(IsOpen("Level5"));
        Assert.Contains("Level5 is locked", Run("click Level5"));
        Assert.NotNull(Find("LevelManager"));
    }

    [Fact]
    public void ALevelButtonOpensThatLevelWithItsNumberInTheTierAndItsPiecesCentred()
    {
        PlayerPrefs.SetInt("NormalLevelLock", 74);
        Program.Boot();
        // Through Program's buttons Level76 is index 75; the Normal tier starts at index 48, so
        // its number in the tier is 75 - 48 + 1 = 28.
        Run("click Level76");
        Assert.Equal(75, PlayerPrefs.GetInt("le"));
        Assert.Equal("28", Find("LevelNumber").GetComponent<Text>().text);
        Assert.NotNull(Find("bg-3-2"));
        Assert.Null(Find("bg-4-0"));
        Assert.NotNull(Find("piece#3"));
        // This level takes more than one packing attempt, and an earlier one used more columns.
        float Middle(string prefix)
        {
            List<float> xs = Engine.objects.Where(o => o.name.StartsWith(prefix)).Select(o => o.transform.position.x).ToList();
            return (xs.Min() + xs.Max()) / 2;
        }
        // Compared to three decimal places, so the blocks' centre must match the cells' centre
        // within rounding.
        Assert.Equal(Middle("bg-"), Middle("bl-"), 3);
    }

    [Fact]
    public void ADraggedPieceSnapsOntoTheCellsUnderIt()
    {
        Run("click Level1");
        Assert.Contains("play drop", Run("drag bl-2-0-0 bg-2-0"));
        AssertOver("bl-2-0-0", "bg-2-0");
        AssertOver("bl-2-0-2", "bg-2-2");
    }

    [Fact]
    public void AFilledBoardWinsAndSavesTheTiersProgress()
    {
        Run("click Level1");
        // Run takes every drag from Solution at once, with a frame after each.
        string shown = Run(Solution());
        Assert.Contains("play win", shown);
        Assert.Contains("interstitial ca-app-pub-0000000000000000/0000000000 shown", shown);
        Assert.NotNull(Find("WinnerPanel"));
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("EasyLevelLock"), PlayerPrefs.GetInt("CounterEasy")));
        Run("click Menu");
        Assert.True(IsOpen("Level2"));
        Assert.False(IsOpen("Level3"));
    }

    [Fact]
    public void PauseStopsDraggingUntilResume()
    {
        Run("click Level1", "click Pause");
        Assert.NotNull(Find("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain("play drop", Run("drag bl-2-0-0 bg-2-0"));
        Run("click Resume");
        Assert.Null(Find("PausePanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("play drop", Run("drag bl-2-0-0 bg-2-0"));
    }

    [Fact]
    public void AgainReloadsTheLevelUnpausedAndMenuGoesBack()
    {
        Run("click Level1");
        Run(Solution());
        Run("click Pause", "click Again");
        Assert.Null(Find("PausePanel"));
        Assert.Null(Find("WinnerPanel"));
        Assert.NotEqual(Find("bg-2-0").transform.position.y, Find("bl-2-0-0").transform.position.y);
        Assert.Contains("play drop", Run("drag bl-2-0-0 bg-2-0"));
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", Run("click Pause", "click Menu"));
        Assert.NotNull(Find("LevelManager"));
    }

    [Fact]
    public void MusicMuteSwapsTheIconAndSilencesTheLevel()
    {
        Run("click Mute");
        Assert.Equal("Mute", Find("Mute").GetComponent<Image>().overrideSprite.name);
        Assert.DoesNotContain("play", Run("click Level1", "drag bl-2-0-0 bg-2-0"));
        Run("click Pause", "click Menu", "click Mute", "click Mute");
        Assert.Equal("unMute", Find("Mute").GetComponent<Image>().overrideSprite.name);
    }

    [Fact]
    public void EachSceneDestroysItsBannerOnLeavingAndTheLevelRequestsTheTestBanner()
    {
        string shown = Run("click Level1");
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID destroyed", shown);
        Assert.Contains("banner ca-app-pub-3940256099942544/6300978111 loaded", shown);
        Assert.Contains("banner ca-app-pub-3940256099942544/6300978111 destroyed", Run("click Pause", "click Again"));
    }

    [Fact]
    public void EveryLevelFillsItsBoardAndNextWalksToTheMenu()
    {
        Run("click Level1");
        // Each Next should open the following level, as le counts up, and after the 144th level it
        // should lead back to the menu.
        for (int level = 0; level < 144; level++)
        {
            Assert.Equal(level, PlayerPrefs.GetInt("le"));
            Run(Solution());
            Assert.NotNull(Find("WinnerPanel"));
            Run("click Next");
        }
        Assert.NotNull(Find("LevelManager"));
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", output.ToString());
    }

    [Fact]
    public void ADropOntoHeldOrMissingCellsDoesNotSnapAndFreesTheCells()
    {
        // The first drag puts piece 4 over bg-2-1; after the two refused drops, piece 2 is still
        // expected to snap at bg-2-0.
        Run("click Level1", "drag bl-4-0-0 bg-2-1");
        Assert.DoesNotContain("play drop", Run("drag bl-3-0-0 bg-2-1"));
        Assert.DoesNotContain("play drop", Run("drag bl-4-0-0 bl-1-0-0"));
        Assert.Contains("play drop", Run("drag bl-2-0-0 bg-2-0"));
        AssertOver("bl-2-0-2", "bg-2-2");
    }

    [Fact]
    public void ReplayingAnEarlierLevelKeepsTheTiersProgress()
    {
        PlayerPrefs.SetInt("EasyLevelLock", 2);
        PlayerPrefs.SetInt("CounterEasy", 3);
        Program.Boot();
        Run("click Level1");
        Assert.Contains("play win", Run(Solution()));
        Assert.Equal((2, 3), (PlayerPrefs.GetInt("EasyLevelLock"), PlayerPrefs.GetInt("CounterEasy")));
    }
}
