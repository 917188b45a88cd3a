using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own PlayerPrefs file and fresh stand-ins; Start builds the scene as the start does.
/// Dispose quits the scene (OnDestroy unhooks the game's static events) before the next test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
    protected GameController Game;

    protected GameTest()
    {
        EngineHost.Reset();
        FB.StandIn.Reset();
        Appodeal.StandIn.Reset();
        GameAnalytics.StandIn.Reset();
        StandInStore.Reset();
        UnityEngine.Random.InitState(1);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
    }

    /// <summary>Builds the scene and runs a second of frames, as the start does before its first command.</summary>
    protected GameController Start()
    {
        Game = SceneBuilder.Build();
        EngineHost.Run(1.5f);
        return Game;
    }

    /// <summary>Builds the scene, presses in the menu and waits out the intro until the map is made.</summary>
    protected void StartRun()
    {
        Start();
        UnityEngine.Random.InitState(7);
        Assert.Equal("pressed left", Run("press left"));
        Run("release");
        EngineHost.Run(1.2f);
        Assert.Equal(State.Game, StateName);
    }

    protected static string Run(string command) => Commands.Execute(command);
    protected static GameDataManager Data => GameDataManager.Instance;
    protected static State StateName => GameController.Instance.GameStateManager.CurrentState.GetName();
    protected static void Save<T>(T data) => DataSaver.Instance.SaveData(data);
    protected static T Saved<T>() where T : class => DataSaver.Instance.GetData<T>();
    protected static string TextOf(string name) => UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == name).text;

    public void Dispose()
    {
        EngineHost.Quit();
        EngineHost.Reset();
        File.Delete(PrefsFile);
    }
}
