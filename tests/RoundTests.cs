using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : Fresh
{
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
        Run(0.8f);
        Assert.Equal(Vector3.one, scene.TimerText.transform.localScale);
        Run(0.25f);
        Assert.Equal("2", scene.TimerText.text);
        Run(1);
        Assert.Equal("1", scene.TimerText.text);
        Run(1);
        Assert.Equal("GO", scene.TimerText.text);
        Run(1);

        Assert.False(scene.TimerText.gameObject.activeSelf);
        Assert.True(Field<bool>(player, "_canMove"));
        Assert.True(Field<bool>(player, "_shield"));
        Assert.Equal(100, Field<float>(player, "_energy"));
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

public class RandomExtensionTests : Fresh
{
    [Fact]
    public void DrawsEachIndexInProportionToItsWeight()
    {
        var counts = new int[3];
        for (int i = 0; i < 40000; i++)
        {
            counts[RandomExtension.FitnessProportionateSelection(new float[] { 1, 3, 0 })]++;
        }

        Assert.InRange(counts[1] / (float)counts[0], 2.7f, 3.3f);
        Assert.Equal(0, counts[2]);
    }
}
