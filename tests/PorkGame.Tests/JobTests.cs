using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The jobs the first commit's own code does, each driven through the running game as a player
/// would: start a game, eat a treat, win by distance, keep settings in the save file, and show the
/// crash screen when an error escapes.
/// </summary>
[Collection("Game")]
public class JobTests
{
    readonly GameFixture fixture;

    public JobTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    [Fact]
    public void NumberKeyOnTitleReadsSaveAndStorkDropsFirstBabyThenPlayWithHud()
    {
        PorkGame game = fixture.Game;
        try
        {
            Assert.True(fixture.TitleShown);
            // A save file and score table as any earlier game leaves them; reading it again builds
            // a new table.
            game.LoadGameData();
            game.SaveGameData();
            LocalScoreList scoresBefore = game.LocalScores;
            Assert.Null(LiveBaby());

            fixture.Press(Keys.D5);
            Assert.True(fixture.WaitFor(() => game.ActiveGameplay(), 120), "no game started");
            Assert.NotSame(scoresBefore, game.LocalScores);
            Stork stork = fixture.Level.StorkAccess;
            Assert.False(stork.IsDead());

            Baby baby = null;
            Assert.True(fixture.WaitFor(() => (baby = LiveBaby()) != null, 600), "the stork dropped no baby");
            Assert.False(stork.IsDead());
            Assert.True(fixture.WaitFor(() => baby.partIndexGround >= 0, 300), "the baby did not land on the caterpillar");

            Assert.True(fixture.WaitFor(() => fixture.Level.PlayingActive(), 600), "play did not begin");
            // The HUD slides in over 1.5 s of play.
            Assert.True(fixture.WaitFor(HudShown, 300), "no HUD in play");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void BabyHeadMeetingTreatEatsItForItsPoints()
    {
        fixture.StartGame();
        try
        {
            Baby baby = null;
            Assert.True(fixture.WaitFor(() => (baby = LiveBaby()) != null && baby.partIndexGround >= 0 && LevelController.scrollSpeed >= 130, 900),
                "no baby on the caterpillar at full scroll");
            long scoreBefore = fixture.Level.playerScore[0];
            // Treats come in from the right at the scroll speed; this one starts at head height a
            // little ahead of the head, so it meets the head once it can be eaten.
            BoundingRect head = baby.BoundingRectHeadAccess;
            Vector2 launchPos = 0.5f * (head.min + head.max) + new Vector2(100, 0);
            ScoreObj.Launch(fixture.Level, launchPos, 2, -Vector2.UnitX);
            ScoreObj treat = Array.Find(ScoreObj.scoreList, s => !s.Deleted && s.Pos == launchPos);
            Assert.NotNull(treat);

            Assert.True(fixture.WaitFor(() => fixture.Level.playerScore[0] != scoreBefore, 300), "the treat was not eaten");
            Assert.Equal(scoreBefore + treat.ScoreInt, fixture.Level.playerScore[0]);
            Assert.False(treat.CollisionOn());
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void LevelWonByDistanceBringsMomScoresSaveAndTitle()
    {
        fixture.StartGame();
        try
        {
            Assert.True(fixture.WaitFor(() => LiveBaby() != null && LevelController.scrollSpeed >= 130, 900), "no full-speed play");
            // A score for the table, awarded the way a treat's points are.
            int points = 0;
            fixture.Level.PlayerPointsAwarded(0, Vector2.Zero, 123450, ref points);
            string babyName = fixture.Level.babyName;
            // The file was read when the game started; the ending must write it again.
            File.Delete(GameFixture.SavePath);
            LevelController.TravelLevelDistance = 1;

            // Segment 3 held tips the baby toward the right while the scroll slows and Mom walks in.
            Mom mom = fixture.Level.MomAccess;
            fixture.Frame(Keys.D3);
            Assert.False(mom.IsDead());
            Assert.InRange(mom.Pos.X, 500, PorkGame.targetGraphicsWidth);
            Assert.True(fixture.WaitFor(() => LevelController.scrollSpeed == 0, 600, Keys.D3), "the scroll did not stop");
            // Segments 4 and 5 held lift the baby up to her arms.
            Assert.True(fixture.WaitFor(() => mom.BabyInArmsCount == 1, 300, Keys.D4, Keys.D5), "Mom did not take the baby");

            Assert.True(fixture.WaitFor(() => !fixture.Game.ActiveGameplay() && !fixture.Game.ScoreMenuAccess.Inactive(), 60), "no high-score table");
            TopScoreEntry[] page = new TopScoreEntry[10];
            fixture.Game.LocalScores.fillPageFromFullList(0, page);
            Assert.Contains(page, e => e != null && e.Gamertag == babyName && e.PlayerScore == 123450);
            Assert.True(fixture.WaitFor(() => File.Exists(GameFixture.SavePath), 60), "the save file was not written");
            Assert.Contains(babyName + "\n123450\n", File.ReadAllText(GameFixture.SavePath));
            Assert.False(fixture.TitleShown);
            for (int i = 0; i < 30 && !fixture.TitleShown; i++)
            {
                fixture.Press(Keys.D2);
            }
            Assert.True(fixture.TitleShown, "a number key did not return to the title screen");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void SettingsWrittenToSaveFileComeBackWhenNextGameStarts()
    {
        bool music = PorkGame.debugMusicOn, sound = PorkGame.debugSoundOn, warnings = PorkGame.showWarningArrows;
        int nameIndex = Baby.babyNameIndexStatic;
        int savedNameIndex = nameIndex == 20 ? 21 : 20;
        try
        {
            Assert.True(fixture.TitleShown);
            fixture.Game.LoadGameData(); // the score table the save file ends with
            PorkGame.debugMusicOn = !music;
            PorkGame.debugSoundOn = !sound;
            PorkGame.showWarningArrows = !warnings;
            Baby.babyNameIndexStatic = savedNameIndex;
            fixture.Game.SaveGameData();

            PorkGame.debugMusicOn = music;
            PorkGame.debugSoundOn = sound;
            PorkGame.showWarningArrows = warnings;
            Baby.babyNameIndexStatic = savedNameIndex + 5;
            fixture.StartGame();

            Assert.Equal(!music, PorkGame.debugMusicOn);
            Assert.Equal(!sound, PorkGame.debugSoundOn);
            Assert.Equal(!warnings, PorkGame.showWarningArrows);
            // The new game's baby took the saved name, which moves the index on by one.
            Assert.Equal(savedNameIndex + 1, Baby.babyNameIndexStatic);
        }
        finally
        {
            PorkGame.debugMusicOn = music;
            PorkGame.debugSoundOn = sound;
            PorkGame.showWarningArrows = warnings;
            Baby.babyNameIndexStatic = nameIndex;
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void SaveTextReadsBackWithWindowsLineEndsAndSignedExponents()
    {
        byte[] lines = Encoding.ASCII.GetBytes("12\r\n1.5E+20\r\nF\r\n");
        var buffer = new ByteArray(lines.Length);
        lines.CopyTo(buffer.array, 0);
        Assert.Equal(12, SaveLoad.ReadInt(buffer));
        Assert.InRange(SaveLoad.ReadFloat(buffer), 1.49e20f, 1.51e20f);
        Assert.False(SaveLoad.ReadBool(buffer));
    }

    [Fact]
    public void ErrorEscapingTheGameOpensCrashScreen()
    {
        // Only one game runs in this process, so the real program runs as a child.
        string root = Path.Combine(Path.GetTempPath(), "porkgame-crash-" + Guid.NewGuid().ToString("N"));
        string app = Path.Combine(root, "app");
        Process process = null;
        StringBuilder output = new StringBuilder();
        try
        {
            CopyDirectory(AppContext.BaseDirectory, app);
            // Loading the game then fails on a missing texture.
            File.Delete(Path.Combine(app, "Content", "textures", "baby.xnb"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "PorkGame.dll")
            {
                WorkingDirectory = app,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["ALSOFT_DRIVERS"] = "null";
            start.Environment["XDG_DATA_HOME"] = Path.Combine(root, "data");
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            bool shown = false;
            for (int i = 0; i < 40 && !shown && !process.HasExited; i++)
            {
                Thread.Sleep(500);
                shown = CrashScreenShown();
            }
            // Without the crash screen the program would have exited.
            Thread.Sleep(500);
            lock (output)
            {
                Assert.True(shown, "no crash screen; the program " + (process.HasExited ? "exited with " + process.ExitCode : "ran") + ":\n" + output);
                Assert.False(process.HasExited, "the crash screen closed by itself:\n" + output);
            }
        }
        finally
        {
            if (process != null)
            {
                if (!process.HasExited)
                {
                    process.Kill(true);
                }
                process.WaitForExit();
                process.Dispose();
            }
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }
    }

    static Baby LiveBaby()
    {
        return Array.Find(Baby.babyList, b => !b.Deleted);
    }

    /// <summary>
    /// The HUD's white "Score:" line at the top left of the drawn frame.
    /// </summary>
    bool HudShown()
    {
        Color[] screen = new Color[PorkGame.targetGraphicsWidth * PorkGame.targetGraphicsHeight];
        fixture.Game.GraphicsDevice.GetBackBufferData(screen);
        int white = 0;
        for (int y = 0; y < 30; y++)
        {
            for (int x = 0; x < 200; x++)
            {
                Color c = screen[y * PorkGame.targetGraphicsWidth + x];
                if (c.R > 240 && c.G > 240 && c.B > 240)
                {
                    white++;
                }
            }
        }
        return white > 10;
    }

    /// <summary>
    /// The crash screen is white text on black: the X screen is mostly black with no coloured
    /// pixels, and its fourth line of text, "Exception: " and the message, reaches well past the
    /// label.
    /// </summary>
    static bool CrashScreenShown()
    {
        ProcessStartInfo start = new ProcessStartInfo("import", "-window root -depth 8 rgb:-")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        byte[] rgb;
        using (Process import = Process.Start(start))
        using (MemoryStream buffer = new MemoryStream())
        {
            import.StandardOutput.BaseStream.CopyTo(buffer);
            import.WaitForExit();
            rgb = buffer.ToArray();
        }
        int width = PorkGame.targetGraphicsWidth, pixels = rgb.Length / 3, black = 0, coloured = 0;
        int firstTextRow = -1;
        int[] messageSpan = { width, -1 };
        for (int i = 0; i < pixels; i++)
        {
            int r = rgb[3 * i], g = rgb[3 * i + 1], b = rgb[3 * i + 2];
            if (r < 16 && g < 16 && b < 16)
            {
                black++;
            }
            if (Math.Max(r, Math.Max(g, b)) - Math.Min(r, Math.Min(g, b)) > 40)
            {
                coloured++;
            }
            if (r > 240 && g > 240 && b > 240)
            {
                int x = i % width, y = i / width;
                if (firstTextRow < 0)
                {
                    firstTextRow = y;
                }
                // Lines are 20 pixels apart.
                if (y > firstTextRow + 60 && y < firstTextRow + 76)
                {
                    messageSpan[0] = Math.Min(messageSpan[0], x);
                    messageSpan[1] = Math.Max(messageSpan[1], x);
                }
            }
        }
        return pixels == width * PorkGame.targetGraphicsHeight && black > pixels * 3 / 4 && coloured < pixels / 100
            && messageSpan[1] - messageSpan[0] > 200;
    }

    static void CopyDirectory(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
        }
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)));
        }
    }
}
