/*
 * Checks the rules the menu flows depend on, each in the running scene: the five-game statistics
 * window, circle intersection, hex-JSON storage, free-star waits, the first daily reward, case
 * pricing, a single revive per run and paid-only unlocks. Tests seed PlayerPrefs or saved objects
 * before Start, then call game code directly or drive it with Run commands and single frames.
 * Results are compared in live Data and in Saved copies.
 */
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
    /// <summary>
    /// Unlike the menu tests' helper, this one counts only live Buttons, so it shows whether an
    /// offer can be pressed.
    /// </summary>
    private static bool Shown(string name) => Object.FindObjectsOfType<Button>().Any(b => b.gameObject.name == name);
    /// <summary>
    /// Uppercase hex of the UTF-8 bytes, the form in which saved data is stored under PlayerPrefs.
    /// </summary>
    private static string Hex(string text) => Convert.ToHexString(Encoding.UTF8.GetBytes(text));

    private static void SeedCharacters(string[] ships, string[] trails, int cases = 0) =>
        Save(new CharacterData
        {
            OpenedCharacters = ships.ToList(), CurrentCharacter = "defaultship",
            OpenedTrails = trails.ToList(), CurrentTrail = "defaulttrail", СasesPurchased = cases
        });

    // The given object put on the ship's centre: the next physics step makes the contact.
    private void PlaceOnShip(Component item, float seconds)
    {
        // The ship's Center is used rather than its pivot so the overlap is certain.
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
            // Each call adds one game: game g scores 10g and collects g stars.
            Data.UpdateStatistics();
        }
        var saved = Saved<Statistics>();
        Assert.Equal(lastScores, saved.LastScores);
        Assert.Equal(lastScores.Select(s => s / 10), saved.LastStars);
        Assert.Equal(games, saved.GamesCount);
        // For 7 games: (10 + ... + 70) / 7 = 280 / 7 = 40 = 5 * 8.
        Assert.Equal(5f * (games + 1), saved.AverageResult); // (10 + ... + 10n) / n
    }

    // A placed asteroid (Size 1 + AdditionalRadius 1 at the first step = radius 2) moved to (3, 4).
    [Theory]
    [InlineData(4f, 4f, 3f, 0.5f, true)]   // the other circle (3.5) holds it
    [InlineData(4f, 4f, 0.5f, 0f, true)]   // it holds the other circle (0.5)
    [InlineData(6f, 8f, 2f, 1f, true)]     // distance 5 = 2 + 3: touching counts
    [InlineData(6f, 8.1f, 2f, 1f, false)]  // just apart
    public void IntersectCircle_ContainmentTouchAndApart(float x, float y, float size, float extra, bool expected)
    {
        StartRun();
        var asteroid = Object.FindObjectsOfType<Asteroid>().First();
        // The expected cases rest on this radius of 2 at the first step.
        Assert.Equal(2f, asteroid.Size + asteroid.AdditionalRadius);
        asteroid.transform.position = new Vector3(3, 4, 0);
        Assert.Equal(expected, asteroid.IntersectCircle(x, y, size, extra));
    }

    [Fact]
    public void DataSaver_ReadsAndWritesHexJsonUnderTheTypeName()
    {
        // The key is the type name and the value the hex of its JSON, as the game reads it on
        // Start.
        PlayerPrefs.SetString("GameData", Hex("{\"Stars\":321,\"HasPremium\":true}"));
        PlayerPrefs.Save();
        Start();
        Assert.Equal(321, Data.GameData.Stars);
        Assert.True(Data.GameData.HasPremium);

        Data.GameData.Stars = 77;
        Data.SaveGameData();
        // What the game writes back must decode into JSON that keeps both fields.
        var json = JObject.Parse(Encoding.UTF8.GetString(Convert.FromHexString(PlayerPrefs.GetString("GameData"))));
        Assert.Equal(77, (int) json["Stars"]);
        Assert.True((bool) json["HasPremium"]);
    }

    [Theory]
    [InlineData("ZZ0102")]         // not hex
    [InlineData("7B2253746172")]   // hex of {"Star: broken JSON
    [InlineData("6E756C6C")]       // hex of null
    public void DataSaver_UnreadableData_GameMakesAndSavesDefaults(string stored)
    {
        PlayerPrefs.SetString("Statistics", stored);
        PlayerPrefs.Save();
        Start();
        // Unreadable stored text is replaced by defaults with five empty slots, saved at once,
        // without logging an exception.
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Data.Statistics.LastScores);
        var saved = Saved<Statistics>();
        Assert.NotNull(saved);
        Assert.Equal(5, saved.LastStars.Length);
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // Waits of 2, 5, 10, 25, 40, 60, 120, 240 minutes by use count; 8 uses and more wait 240.
    [Theory]
    [InlineData(0, 1, false)]
    [InlineData(0, 3, true)]
    [InlineData(11, 239, false)]
    [InlineData(11, 241, true)]
    public void FreeStars_StripOffersTheClaimAfterTheWaitForItsUseCount(int uses, int minutesAgo, bool offered)
    {
        Save(new MessageBoxData { FreeStarsUseCount = uses, StartDateTime = DateTime.Now.AddMinutes(-minutesAgo) });
        Start();
        // Zero uses wait 2 minutes (1 minute is too soon, 3 is enough); 11 uses wait 240 minutes.
        Assert.Equal(offered, TextOf("MessageText") == "FREE STARS");
    }

    [Theory]
    [InlineData(9, "FREE STARS IN 03:59:59")]  // past the table: the last entry
    public void FreeStars_AfterAClaim_NextWaitComesFromTheTable(int uses, string countdown)
    {
        // A start a day ago makes any wait pass, so the first tap claims.
        Save(new MessageBoxData { FreeStarsUseCount = uses, StartDateTime = DateTime.Now.AddDays(-1) });
        Start();
        Run("click MessageBox");
        Run("wait 0.5");
        // After the claim the count is 10, past the table, so the wait is 240 minutes; 0.5 seconds
        // later the countdown shows 3:59:59.
        Assert.Equal(countdown, TextOf("MessageText"));
        Assert.Equal(uses + 1, Saved<MessageBoxData>().FreeStarsUseCount);
    }

    [Fact]
    public void DailyReward_FirstRun_OnlyStartsTheTimer()
    {
        Start();
        Assert.False(Shown("Day1Claim"));
        // On a first run the popup stays closed and the timer starts at about now.
        Assert.InRange(Saved<DailyRewardInfo>().NextDateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    [Theory]
    [InlineData(false, 5000 - 1300, 4)]
    [InlineData(true, 5000, 3)] // every case item opened: nothing left to win, nothing bought
    public void Case_PriceGrowsByCasesPurchased_AndNeedsItemsLeft(bool allOpened, int stars, int cases)
    {
        var caseShips = new[] { "defaultship", "redship", "blueship", "greenship", "goldship" };
        var caseTrails = new[] { "defaulttrail", "firetrail", "startrail", "smoketrail", "rainbowtrail" };
        // Three cases bought, so the price is 1000 + 3 * 100 = 1300.
        SeedCharacters(allOpened ? caseShips : caseShips.Take(1).ToArray(), allOpened ? caseTrails : caseTrails.Take(1).ToArray(), 3);
        Save(new GameData { Stars = 5000 });
        Start();
        Assert.Equal(1300, Game.StoreManager.Price);
        Assert.Equal(!allOpened, Game.StoreManager.HasItems);
        Run("click FooterMid");
        Run("wait 1");
        Run("click FooterMid");
        Run("wait 2");
        // When items are left a case costs 1300, leaving 3700 stars, and the purchase count goes
        // to 4.
        Assert.Equal(stars, Data.GameData.Stars);
        Assert.Equal(cases, Saved<CharacterData>().СasesPurchased);
        // With nothing left to win the store shows no buy button.
        Assert.Equal(allOpened ? null : "1400", Object.FindObjectsOfType<Text>().SingleOrDefault(t => t.name == "FooterMidText")?.text);
    }

    [Fact]
    public void Revive_OfferedOncePerRun_SecondEndGoesToBlackout()
    {
        StartRun();
        PlaceOnShip(Object.FindObjectsOfType<Asteroid>().First(), 2f);
        // The first crash offers a revive through the game-over state.
        Assert.Equal(State.GameOver, StateName);
        Assert.Equal("clicked Revive", Run("click Revive"));
        // Steps at most 300 frames until the run resumes.
        for (var i = 0; i < 300 && StateName != State.Game; i++) EngineHost.Frame();
        Assert.Equal(State.Game, StateName);

        // After the crash's revive the tank runs dry (what Fuel does at zero): no second offer.
        GameController.Instance.GameStateManager.SwitchState(State.FuelOff);
        var offered = false;
        for (var i = 0; i < 300; i++, EngineHost.Frame()) offered |= Shown("Revive");
        Assert.False(offered);
        Assert.Equal(State.Menu, StateName);
        // Only the one video for the first revive was shown.
        Assert.Equal(1, Appodeal.StandIn.RewardedShown);
    }

    [Theory]
    [InlineData("firetrail", false)]
    [InlineData("firetrail", true)]
    public void CaseItemPurchase_UnlocksAndSavesOnlyWhenThePaymentWentThrough(string id, bool paid)
    {
        if (paid) StandInStore.MarkPaid(id);
        Start();
        // The purchase call is made directly; only a completed payment unlocks the id.
        Game.Purchaser.BuyNonConsumable(id);
        var saved = Saved<CharacterData>();
        Assert.Equal(paid, saved.OpenedCharacters.Concat(saved.OpenedTrails).Contains(id));
        // Checked in both the saved and the live copy, so neither can unlock without the other.
        Assert.Equal(paid, Data.CharacterData.OpenedCharacters.Concat(Data.CharacterData.OpenedTrails).Contains(id));
        Assert.Empty(EngineHost.LoggedExceptions);
    }
}
