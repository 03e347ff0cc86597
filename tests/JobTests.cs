using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void Start_SplashLoadsTheGameWithTheMenuAndTheSavedCoinsAndBest()
    {
        var runner = new Runner(1);
        PlayerPrefs.SetInt("COINS", 42);
        PlayerPrefs.SetInt("BEST", 7);
        runner.Wait(2.9f);
        Assert.Equal(0, Engine.LoadedScene);
        runner.Wait(0.2f);
        Assert.Equal(1, Engine.LoadedScene);
        Assert.Equal(1, runner.Find<CanvasGroup>("MenuPanel").alpha);
        Assert.Equal(1, runner.Find<CanvasGroup>("PlayButton").alpha);
        Assert.True(runner.Find<AudioSource>("Music").isPlaying);
        Assert.Equal("42", runner.Find<UnityEngine.UI.Text>("Coins").text);
        Assert.Equal("7", runner.Find<UnityEngine.UI.Text>("Best").text);
        Assert.Equal(0, Engine.ErrorCount);
    }
}
