using System;
using System.Linq;
using System.Text;
using AppodealAds.Unity.Api;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Obstacles;
using Assets.Scripts.Game.States;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and branches the jobs rest on, each through the running scene.</summary>
public class RuleTests : GameTest
{
    private static GameDataManager Data => GameDataManager.Instance;
    private static DataSaver Saver => DataSaver.Instance;
    private static State StateName => GameController.Instance.GameStateManager.CurrentState.GetName();
    private static string TextOf(string name) => Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name).text;
    private static bool Shown(string name) => Object.FindObjectsOfType<Button>().Any(b => b.gameObject.name == name);
    private static string Hex(string text) => Convert.ToHexString(Encoding.UTF8.GetBytes(text));

    private static void SeedCharacters(string[] ships, string[] trails, int cases = 0) =>
        Saver.SaveData(new CharacterData
        {
            OpenedCharacters = ships.ToList(), CurrentCharacter = "defaultship",
            OpenedTrails = trails.ToList(), CurrentTrail = "defaulttrail", СasesPurchased = cases
        });

    // A press in the menu starts the run; the map is laid out once the menu has hidden (about 1 s).
    private static void StartRun()
    {
        Run("press left");
        Run("wait 1.2");
    }

    // The given object put on the ship's centre: the next physics step makes the contact.
    private void PlaceOnShip(Component item, float seconds)
    {
        item.transform.position = Game.Character.Center.position;
        EngineHost.Run(seconds);
    }

    // Fails on the first-commit game: at the fifth game the window already shifts (LastStars.Length
    // <= maxIndex holds when GamesCount == 5), dropping game 1 and leaving a 0 in slot 3.
    [Theory]
    [InlineData(2, new[] { 10, 20, 0, 0, 0 })]
    [InlineData(5, new[] { 10, 20, 30, 40, 50 })]
    [InlineData(7, new[] { 30, 40, 50, 60, 70 })]
    public void StatisticsWindow_FillsOneSlotPerGame_ThenDropsTheOldest(int games, int[] lastScores)
    {
        Start();
        for (var g = 1; g <= games; g++)
        {
            Data.GameProcessData.Score = 10 * g;
            Data.GameProcessData.StarsPerGame = g;
            Data.UpdateStatistics();
        }
        var saved = Saver.GetData<Statistics>();
        Assert.Equal(lastScores, saved.LastScores);
        Assert.Equal(lastScores.Select(s => s / 10), saved.LastStars);
        Assert.Equal(games, saved.GamesCount);
        Assert.Equal(5f * (games + 1), saved.AverageResult); // (10 + ... + 10n) / n
    }

    // A placed asteroid (Size 1 + AdditionalRadius 1 at the first step = radius 2) moved to (3, 4).
    [Theory]
    [InlineData(4f, 4f, 3f, 0.5f, true)]   // the other circle (3.5) holds it
    [InlineData(4f, 4f, 0.5f, 0f, true)]   // it holds the other circle (0.5)
    [InlineData(6f, 8f, 2f, 1f, true)]     // distance 5 = 2 + 3: touching counts
    [InlineData(6f, 8.1f, 2f, 1f, false)]  // just apart
    [InlineData(0f, 0f, 2f, 0.9f, false)]  // distance 5 > 2 + 2.9
    public void IntersectCircle_ContainmentTouchAndApart(float x, float y, float size, float extra, bool expected)
    {
        Start();
        StartRun();
        var asteroid = Object.FindObjectsOfType<Asteroid>().First();
        Assert.Equal(2f, asteroid.Size + asteroid.AdditionalRadius);
        asteroid.transform.position = new Vector3(3, 4, 0);
        Assert.Equal(expected, asteroid.IntersectCircle(x, y, size, extra));
    }

    [Fact]
    public void DataSaver_ReadsAndWritesHexJsonUnderTheTypeName()
    {
        PlayerPrefs.SetString("GameData", Hex("{\"Stars\":321,\"HasPremium\":true}"));
        PlayerPrefs.Save();
        Start();
        Assert.Equal(321, Data.GameData.Stars);
        Assert.True(Data.GameData.HasPremium);

        Data.GameData.Stars = 77;
        Data.SaveGameData();
        var json = JObject.Parse(Encoding.UTF8.GetString(Convert.FromHexString(PlayerPrefs.GetString("GameData"))));
        Assert.Equal(77, (int) json["Stars"]);
        Assert.True((bool) json["HasPremium"]);
    }

    [Theory]
    [InlineData("ZZ0102")]         // not hex
    [InlineData("7B2")]            // odd length
    [InlineData("7B2253746172")]   // hex of {"Star: broken JSON
    [InlineData("6E756C6C")]       // hex of null
    public void DataSaver_UnreadableData_GameMakesAndSavesDefaults(string stored)
    {
        PlayerPrefs.SetString("Statistics", stored);
        PlayerPrefs.Save();
        Start();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Data.Statistics.LastScores);
        var saved = Saver.GetData<Statistics>();
        Assert.NotNull(saved);
        Assert.Equal(5, saved.LastStars.Length);
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // Waits of 2, 5, 10, 25, 40, 60, 120, 240 minutes by use count; 8 uses and more wait 240.
    [Theory]
    [InlineData(0, 1, false)]
    [InlineData(0, 3, true)]
    [InlineData(3, 24, false)]
    [InlineData(3, 26, true)]
    [InlineData(7, 239, false)]
    [InlineData(11, 239, false)]
    [InlineData(11, 241, true)]
    public void FreeStars_StripOffersTheClaimAfterTheWaitForItsUseCount(int uses, int minutesAgo, bool offered)
    {
        Saver.SaveData(new MessageBoxData { FreeStarsUseCount = uses, StartDateTime = DateTime.Now.AddMinutes(-minutesAgo) });
        Start();
        Assert.Equal(offered, TextOf("MessageText") == "FREE STARS");
    }

    [Theory]
    [InlineData(2, "FREE STARS IN 00:24:59")]  // the third claim waits 25 minutes
    [InlineData(9, "FREE STARS IN 03:59:59")]  // past the table: the last entry
    public void FreeStars_AfterAClaim_NextWaitComesFromTheTable(int uses, string countdown)
    {
        Saver.SaveData(new MessageBoxData { FreeStarsUseCount = uses, StartDateTime = DateTime.Now.AddDays(-1) });
        Start();
        Run("click MessageBox");
        Run("wait 0.5");
        Assert.Equal(countdown, TextOf("MessageText"));
        Assert.Equal(uses + 1, Saver.GetData<MessageBoxData>().FreeStarsUseCount);
    }

    [Fact]
    public void DailyReward_FirstRun_OnlyStartsTheTimer()
    {
        Start();
        Assert.False(Shown("Day1Claim"));
        Assert.InRange(Saver.GetData<DailyRewardInfo>().NextDateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    [Fact]
    public void DailyReward_AfterTheLastDay_WrapsToTheFirst()
    {
        SeedCharacters(new[] { "defaultship", "dailyship" }, new[] { "defaulttrail" }); // the last day pays stars
        Saver.SaveData(new DailyRewardInfo { OpenedDays = 6, NextDateTime = DateTime.Now.AddHours(-1) });
        Start();
        Assert.Equal("clicked Day7Claim", Run("click Day7Claim"));
        Run("wait 2");
        var info = Saver.GetData<DailyRewardInfo>();
        Assert.Equal(0, info.OpenedDays);
        Assert.True(info.NextDateTime > DateTime.Now.AddHours(23));
        Assert.Equal(50 + 25 * 6, Data.GameData.Stars);
    }

    [Theory]
    [InlineData(false, 5000 - 1300, 4)]
    [InlineData(true, 5000, 3)] // every case item opened: nothing left to win, nothing bought
    public void Case_PriceGrowsByCasesPurchased_AndNeedsItemsLeft(bool allOpened, int stars, int cases)
    {
        var caseShips = new[] { "defaultship", "redship", "blueship", "greenship", "goldship" };
        var caseTrails = new[] { "defaulttrail", "firetrail", "startrail", "smoketrail", "rainbowtrail" };
        SeedCharacters(allOpened ? caseShips : caseShips.Take(1).ToArray(), allOpened ? caseTrails : caseTrails.Take(1).ToArray(), 3);
        Saver.SaveData(new GameData { Stars = 5000 });
        Start();
        Assert.Equal(1300, Game.StoreManager.Price);
        Assert.Equal(!allOpened, Game.StoreManager.HasItems);
        Run("click FooterMid");
        Run("wait 1");
        Run("click FooterMid");
        Run("wait 2");
        Assert.Equal(stars, Data.GameData.Stars);
        Assert.Equal(cases, Saver.GetData<CharacterData>().СasesPurchased);
        Assert.Equal(allOpened ? "1300" : "1400", TextOf("FooterMidText"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Revive_OfferedOncePerRun_SecondEndGoesToBlackout(bool secondByFuel)
    {
        Start();
        StartRun();
        PlaceOnShip(Object.FindObjectsOfType<Asteroid>().First(), 2f);
        Assert.Equal(State.GameOver, StateName);
        Assert.Equal("clicked Revive", Run("click Revive"));
        for (var i = 0; i < 300 && StateName != State.Game; i++) EngineHost.Frame();
        Assert.Equal(State.Game, StateName);

        // The tank runs dry (what Fuel does at zero), or a second crash once the collider is solid again.
        if (secondByFuel) GameController.Instance.GameStateManager.SwitchState(State.FuelOff);
        else
        {
            EngineHost.Run(0.8f);
            PlaceOnShip(Object.FindObjectsOfType<Asteroid>().First(), 0.1f);
        }
        var offered = false;
        for (var i = 0; i < 300; i++, EngineHost.Frame()) offered |= Shown("Revive");
        Assert.False(offered);
        Assert.Equal(State.Menu, StateName);
        Assert.Equal(1, Appodeal.StandIn.RewardedShown);
    }

    [Fact]
    public void Premium_EachPickedStarCountsTwo()
    {
        Saver.SaveData(new GameData { Stars = 10, HasPremium = true });
        Start();
        StartRun();
        var stars = Object.FindObjectsOfType<GenerateObject>().Where(o => o.CompareTag("Star")).Take(2).ToList();
        stars[0].transform.position = Game.Character.Center.position;
        PlaceOnShip(stars[1], 0f);
        for (var i = 0; i < 60 && Data.GameProcessData.StarsPerGame < 4; i++) EngineHost.Frame(); // the icons fly to the counter
        Assert.Equal(4, Data.GameProcessData.StarsPerGame);
        Assert.Equal(14, Saver.GetData<GameData>().Stars);
    }

    [Theory]
    [InlineData("redship", false)]
    [InlineData("redship", true)]
    [InlineData("firetrail", true)]
    public void CaseItemPurchase_UnlocksAndSavesOnlyWhenThePaymentWentThrough(string id, bool paid)
    {
        if (paid) StandInStore.MarkPaid(id);
        Start();
        Game.Purchaser.BuyNonConsumable(id);
        var saved = Saver.GetData<CharacterData>();
        Assert.Equal(paid, saved.OpenedCharacters.Concat(saved.OpenedTrails).Contains(id));
        Assert.Equal(paid, Data.CharacterData.OpenedCharacters.Concat(Data.CharacterData.OpenedTrails).Contains(id));
        Assert.Empty(EngineHost.LoggedExceptions);
    }
}
