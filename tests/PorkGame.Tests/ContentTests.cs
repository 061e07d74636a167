using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("Game")]
public class ContentTests
{
    readonly GameFixture fixture;

    public ContentTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// Every cue that the game's code plays by name is in the sound bank: the names are read from
    /// the sources, and each is played through PorkGame.PlaySound, which throws on a cue the bank
    /// lacks. Textures and fonts are all loaded by the fixture's start, through the level's loading.
    /// </summary>
    [Fact]
    public void EveryCueTheCodeNamesPlays()
    {
        string src = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "src");
        Regex call = new Regex("(?:PlaySound\\w*|StartTrack|PlayMusic)\\(\\s*\"(\\w+)\"|SoundNames\\s*=\\s*\\{([^}]*)\\}");
        string[] cues = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
            .SelectMany(file => call.Matches(File.ReadAllText(file)).Cast<Match>())
            .SelectMany(m => m.Groups[1].Success ? new[] { m.Groups[1].Value }
                : Regex.Matches(m.Groups[2].Value, "\"(\\w+)\"").Cast<Match>().Select(n => n.Groups[1].Value))
            .Distinct().ToArray();

        Assert.Contains("Porkerpillar_track1", cues);
        Assert.Contains("score1", cues);
        foreach (string cue in cues)
        {
            fixture.Game.PlaySound(cue);
        }
        fixture.Frame();
    }
}
