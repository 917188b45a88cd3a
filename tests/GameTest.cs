using System;
using System.IO;
using AppodealAds.Unity.Api;
using Assets.Scripts.Game;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;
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

    protected static string Run(string command) => Commands.Execute(command);

    public void Dispose()
    {
        EngineHost.Quit();
        EngineHost.Reset();
        File.Delete(PrefsFile);
    }
}
