using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One PorkGame for the whole run, as the program makes one: the game's pools and sprite sheets
/// are static, so they belong to the first game's graphics device. Frames run one at a time with
/// keys held through MonoGame's own keyboard list, which SDL's key events fill in the program.
/// The save file goes to a temporary folder through XDG_DATA_HOME.
/// </summary>
public sealed class GameFixture : IDisposable
{
    public static readonly string DataHome = Path.Combine(Path.GetTempPath(), "porkgame-tests-" + Environment.ProcessId, "data");
    // The game joins its folder and file name with backslashes, so on Linux this is one file name.
    public static readonly string SavePath = DataHome + "\\PorkerPillar\\PorkGameSave.mivenor";

    public PorkGame Game;
    List<Keys> keyboardKeys;

    public GameFixture()
    {
        Directory.CreateDirectory(DataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        Game = new PorkGame();
        // The game's platform hands its key list to Keyboard when it is made.
        keyboardKeys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.True(WaitFor(() => TitleShown, 600), "the title screen never showed");
    }

    public bool TitleShown
    {
        get { return Game.FrontMenuAccess != null && Game.FrontMenuAccess.Active() && Game.ScoreMenuAccess.Inactive() && !Game.ActiveGameplay(); }
    }

    /// <summary>A live baby standing on the caterpillar, or null while none has landed.</summary>
    public Baby LandedBaby
    {
        get { return Baby.babyList.FirstOrDefault(b => !b.Deleted && !b.IsDead() && b.partIndexGround > -1); }
    }

    public LevelController Level
    {
        get { return Game.LevelControllerAccess; }
    }

    public void Frame(params Keys[] held)
    {
        keyboardKeys.Clear();
        keyboardKeys.AddRange(held);
        Game.RunOneFrame();
    }

    /// <summary>A new press: one frame with the key down, one with it up.</summary>
    public void Press(Keys key)
    {
        Frame(key);
        Frame();
    }

    /// <summary>From the title screen, a new press of 1 starts a game.</summary>
    public void StartGame()
    {
        Assert.True(TitleShown);
        Press(Keys.D1);
        Assert.True(WaitFor(() => Game.ActiveGameplay(), 60), "no game started");
    }

    /// <summary>
    /// Ends a game in play the way the level's own quit does, then presses 1 on the high-score
    /// table until the title screen is back, and lets the key go.
    /// </summary>
    public void ReturnToTitle()
    {
        if (Game.ActiveGameplay())
        {
            Level.SetGameOverExit();
        }
        for (int i = 0; i < 600 && !TitleShown; i++)
        {
            Frame(i % 2 == 0 ? new[] { Keys.D1 } : new Keys[0]);
        }
        Frame();
        Assert.True(TitleShown, "the title screen did not come back");
    }

    public bool WaitFor(Func<bool> condition, int maxFrames, params Keys[] held)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Frame(held);
        }
        return condition();
    }

    public void Dispose()
    {
        Game.Dispose();
        Directory.Delete(Path.GetDirectoryName(DataHome), true);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
