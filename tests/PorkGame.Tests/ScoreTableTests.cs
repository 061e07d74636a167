using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[Collection("Game")]
public class ScoreTableTests
{
    readonly GameFixture fixture;

    public ScoreTableTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>The whole local table, as the score menu pages it, with the ranks it sets.</summary>
    TopScoreEntry[] Table()
    {
        TopScoreEntry[] page = new TopScoreEntry[10];
        fixture.Game.LocalScores.fillPageFromFullList(0, page);
        return page.Where(e => e != null).ToArray();
    }

    static string Rows(TopScoreEntry[] rows)
    {
        return string.Join(" | ", rows.Select(e => e.RankAtLastPageFill + " " + e.Gamertag + " " + e.PlayerScore));
    }

    [Fact]
    public void FinishedGameScoreStandsAtItsRankAfterTheSaveFileIsReadBack()
    {
        fixture.StartGame();
        try
        {
            // The fourth row's score: an equal score ranks below the rows already holding it.
            TopScoreEntry[] before = Table();
            int score = before[3].PlayerScore;
            int rank = 1 + before.Count(e => e.PlayerScore >= score);
            Assert.True(rank <= 10, "the score would not make the table: " + Rows(before));
            TopScoreEntry[] rows = before.Take(rank - 1).Append(new TopScoreEntry(fixture.Level.babyName, score, 0, 0)).Concat(before.Skip(rank - 1)).Take(10).ToArray();
            string expected = string.Join(" | ", rows.Select((e, i) => (i + 1) + " " + e.Gamertag + " " + e.PlayerScore));

            int credited = 0;
            fixture.Level.PlayerPointsAwarded(0, Vector2.Zero, score, ref credited);
            fixture.ReturnToTitle();
            Assert.True(File.Exists(GameFixture.SavePath), "the ended game wrote no save file");
            LocalScoreList written = fixture.Game.LocalScores;
            Assert.Equal(expected, Rows(Table()));

            // The next start from the title reads the table back from the file.
            fixture.StartGame();
            Assert.NotSame(written, fixture.Game.LocalScores);
            Assert.Equal(expected, Rows(Table()));
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void BLeavesTheHighScoreTableForTheTitle()
    {
        fixture.StartGame();
        fixture.Level.SetGameOverExit();
        try
        {
            Assert.True(fixture.WaitFor(() => !fixture.Game.ActiveGameplay() && !fixture.Game.ScoreMenuAccess.Inactive(), 120), "the high-score table did not open");
            for (int i = 0; i < 300 && !fixture.TitleShown; i++)
            {
                fixture.Frame(i % 2 == 0 ? new[] { Keys.B } : new Keys[0]);
            }
            Assert.True(fixture.TitleShown, "B did not leave the table");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void SaveFileOfAnotherVersionIsSkipped()
    {
        // A whole save in SaveLoad's text lines, but of an older version, with a table of one row.
        bool warnings = PorkGame.showWarningArrows;
        Directory.CreateDirectory(Path.GetDirectoryName(GameFixture.SavePath));
        File.WriteAllText(GameFixture.SavePath, string.Join("\n", new[]
        {
            (PorkGame.gameSaveVersionStart - 1).ToString(),
            "SystemCheckFinished bool", "True", "Music on bool", "True", "Sound on bool", "True",
            "babynameindex int", "0", "warnings on bool", (!warnings).ToString(),
            "Local Scores: max, num", "10", "1", "OLD", "999999", "1", "1",
        }) + "\n");

        // LoadGameData builds the ten default rows only when no table is held yet: in this shared
        // game that is only so if no game has started before this test.
        LocalScoreList held = fixture.Game.LocalScores;
        string heldRows = held == null ? null : Rows(Table());
        fixture.StartGame();
        try
        {
            Assert.Equal(warnings, PorkGame.showWarningArrows);
            if (held == null)
            {
                Assert.Equal(Enumerable.Range(1, 10).Select(r => r + " -- " + (11 - r) * 110), Table().Select(e => e.RankAtLastPageFill + " " + e.Gamertag + " " + e.PlayerScore));
            }
            else
            {
                Assert.Same(held, fixture.Game.LocalScores);
                Assert.Equal(heldRows, Rows(Table()));
            }
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void TitleArtIsDrawnOnTheTitleScreenAndGoneInPlay()
    {
        // The level draws the title art while the score menu is off, as on the title screen.
        Assert.True(fixture.TitleShown);
        Assert.False(fixture.Level.TitleNameAccess.IsDead());
        Assert.InRange(fixture.Level.TitleNameAccess.Pos.X, 0, 640);
        Assert.InRange(fixture.Level.TitleNameAccess.Pos.Y, 0, 400);
        fixture.StartGame();
        try
        {
            Assert.True(fixture.Level.TitleNameAccess.IsDead());
        }
        finally
        {
            fixture.ReturnToTitle();
        }
        Assert.False(fixture.Level.TitleNameAccess.IsDead());
    }
}
