/*
 * Plays whole rounds through the scene from Scene.LoadGame, moving the clock in 1/16 s frames with
 * Run and reading private player fields with Field. Each test calls GenerateGame, NextWave,
 * GameOver or ResetGame on the scene's generator. It then checks the countdown text, the
 * generator's spawned children, the player, the score and the panels at set points in time.
 * RandomExtensionTests checks how often a weighted draw picks each index.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : Fresh
{
    /// <summary>
    /// The times add up: Run(0.8f) is 13 frames (0.8125 s), so "2" is checked at about 1.06 s, "1"
    /// at 2.06 s, "GO" at 3.06 s and the hidden timer at 4.06 s. The shield is checked 8 frames
    /// after that.
    /// </summary>
    [Fact]
    public void GenerateGameCountsDownThenSpawnsPlayerVaccinesAndGerms()
    {
        Scene scene = Scene.LoadGame();
        scene.Generator.GenerateGame();

        Assert.Equal("0", scene.ScoreText.text);
        Assert.Equal("3", scene.TimerText.text);
        Assert.Equal(Vector3.zero, scene.TimerText.transform.localScale);
        var player = Object.FindObjectOfType<PlayerController>();
        Assert.Same(scene.Generator.transform, player.transform.parent);
        Assert.Equal(-3, player.transform.position.z);
        Assert.Equal(100, player.GetHP());
        Assert.False(Field<bool>(player, "_canMove"));
        // Exactly one map is active after GenerateGame, and its index picks the three spawn points
        // the player may stand on.
        int map = System.Array.FindIndex(scene.Maps, m => m.activeSelf);
        Assert.Equal(1, scene.Maps.Count(m => m.activeSelf));
        var spawnPoints = new[]
        {
            new[] { new Vector3(-2, 1, -3), new Vector3(11, 2, -3), new Vector3(-19, -4, -3) },
            new[] { new Vector3(-2, 1, -3), new Vector3(11, 3, -3), new Vector3(-10, 3, -3) },
            new[] { new Vector3(-13, -6, -3), new Vector3(-4, 5, -3), new Vector3(12, -6, -3) },
        };
        Assert.Contains(player.transform.position, spawnPoints[map]);
        Run(0.8f);
        Assert.Equal(Vector3.one, scene.TimerText.transform.localScale);
        Run(0.25f);
        Assert.Equal("2", scene.TimerText.text);
        Run(1);
        Assert.Equal("1", scene.TimerText.text);
        AudioSource[] sources = AudioController.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(2, sources.Length);
        Assert.True(sources[1].isPlaying);
        Run(1);
        Assert.Equal("GO", scene.TimerText.text);
        Run(1);

        Assert.False(scene.TimerText.gameObject.activeSelf);
        Assert.True(Field<bool>(player, "_canMove"));
        Assert.True(Field<bool>(player, "_shield"));
        Assert.Equal(100, Field<float>(player, "_energy"));
        // Vaccines and germs are spawned as children of the generator and are found here by name;
        // a germ is any child whose name contains "Germ".
        Transform[] spawned = scene.Generator.transform.Cast<Transform>().ToArray();
        Transform[] vaccines = spawned.Where(t => t.name == "Vaccine(Clone)").ToArray();
        Transform[] germs = spawned.Where(t => t.name.Contains("Germ")).ToArray();
        Assert.Equal(6, vaccines.Length);
        Assert.Equal(16, germs.Length);
        Assert.All(vaccines, v => Assert.Equal(-1, v.position.z));
        Assert.All(germs.Concat(vaccines), t =>
        {
            Assert.InRange(t.position.x, -18, 18);
            Assert.InRange(t.position.y, -8, 8);
        });
        Run(0.5f);
        Assert.False(Field<bool>(player, "_shield"));
    }
}

/// <summary>
/// xUnit builds a new instance for each test, so every test gets its own newly loaded game scene
/// from this constructor.
/// </summary>
public class RoundRuleTests : Fresh
{
    readonly Scene _scene;

    public RoundRuleTests()
    {
        _scene = Scene.LoadGame();
    }

    /// <summary>
    /// Runs 72 frames (4.5 s), which is past the end of the countdown at about 4.06 s, so the
    /// returned player can already move.
    /// </summary>
    PlayerController PlayFirstStage()
    {
        _scene.Generator.GenerateGame();
        Run(4.5f);
        return Object.FindObjectOfType<PlayerController>();
    }

    /// <summary>
    /// HP carries into the next stage plus 20, capped at 100: 50 becomes 70, and 90 becomes 110,
    /// capped to 100. The player is looked up again because the first one is replaced.
    /// </summary>
    [Theory]
    [InlineData(50, 70)]
    [InlineData(90, 100)]
    public void NextStageCarriesHpPlusTwentyCappedAtHundred(float hp, float expected)
    {
        PlayFirstStage().SetHP(hp);
        _scene.Generator.NextWave();
        Run(1.25f);

        Assert.Equal(expected, Object.FindObjectOfType<PlayerController>().GetHP());
    }

    /// <summary>
    /// NextWave sets the text at once. After 13 frames the text is fully scaled, the old player is
    /// destroyed and the generator is empty. Eight frames later the text has shrunk to zero, and 64
    /// frames after that stage two holds 24 germs, where stage one had 16.
    /// </summary>
    [Fact]
    public void StageClearNamesTheStageJustClearedAndStageTwoHas24Germs()
    {
        PlayerController first = PlayFirstStage();
        _scene.Generator.NextWave();

        Assert.Equal("Stage 1 Clear!", _scene.StageText.text);
        Run(0.8f);
        Assert.Equal(Vector3.one, _scene.StageText.transform.localScale);
        // == is used rather than Assert.Null because a destroyed UnityEngine.Object compares equal
        // to null while the reference is still set.
        Assert.True(first == null);
        Assert.Equal(0, _scene.Generator.transform.childCount);
        Run(0.5f);
        Assert.Equal(Vector3.zero, _scene.StageText.transform.localScale);
        Run(4);
        Assert.Equal(24, _scene.Generator.transform.Cast<Transform>().Count(t => t.name.Contains("Germ")));
    }

    [Fact]
    public void GameOverClearsTheRoundAndShowsThePanel()
    {
        PlayFirstStage();
        SaveGameController.Instance.SaveGameData.Score = 40;
        _scene.Generator.GameOver();
        Run(Frame);

        Assert.Equal(0, _scene.Generator.transform.childCount);
        Assert.Equal(0, SaveGameController.Instance.SaveGameData.Score);
        Assert.Equal("0", _scene.ScoreText.text);
        Assert.True(_scene.GameOverPanel.activeSelf);
        Assert.Equal(new Vector3(-2, 1, -10), Camera.main.transform.position);
    }

    /// <summary>
    /// ResetGame is called 24 frames into the countdown. The timer stays hidden for the whole span
    /// the countdown would have taken, one child is left under the generator, and the player never
    /// gains movement.
    /// </summary>
    [Fact]
    public void ResetGameDuringTheCountdownStopsIt()
    {
        _scene.Generator.GenerateGame();
        Run(1.5f);
        _scene.Generator.ResetGame();

        Assert.False(_scene.TimerText.gameObject.activeSelf);
        Run(4);
        Assert.False(_scene.TimerText.gameObject.activeSelf);
        Assert.Equal(1, _scene.Generator.transform.childCount);
        Assert.False(Field<bool>(Object.FindObjectOfType<PlayerController>(), "_canMove"));
    }
}

public class RandomExtensionTests : Fresh
{
    /// <summary>
    /// With weights 0, 1, 3, 0 over 40000 draws, index 2 should come up about three times as often
    /// as index 1 (2.7 to 3.3 is accepted), and the indices with zero weight never.
    /// </summary>
    [Fact]
    public void DrawsEachIndexInProportionToItsWeight()
    {
        var counts = new int[4];
        for (int i = 0; i < 40000; i++)
        {
            counts[RandomExtension.FitnessProportionateSelection(new float[] { 0, 1, 3, 0 })]++;
        }

        Assert.InRange(counts[2] / (float)counts[1], 2.7f, 3.3f);
        Assert.Equal(0, counts[0]);
        Assert.Equal(0, counts[3]);
    }
}
