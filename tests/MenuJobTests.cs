/*
 * Tests the menu, settings, premium, message strip, daily reward, social, ad and helper behaviours
 * in the running scene. Most tests seed saved objects with Save, call Start, then press named
 * buttons through the Run command channel. They advance time with EngineHost.Run so coroutines and
 * fades finish before asserting. Results are read back both from the live Data object and from
 * Saved copies, which checks that a change was also written out. Small helpers find live
 * components by type or name and read private fields by reflection, so mixer levels, the ad
 * countdown and cloud speed can be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using Assets.Scripts;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Obstacles;
using Assets.Scripts.Game.States;
using Assets.Scripts.Menu.Facebook;
using Assets.Scripts.Menu.MessageBoxItems;
using Assets.Scripts.Menu.Panels;
using Assets.Scripts.Menu.Popups;
using Assets.Scripts.Services;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Stats = Assets.Scripts.DataStore.Statistics;

/// <summary>Jobs 10-18 of GAPS.md (menu, services, helpers) and the mends of OpenFacebookPanel and the ad manager.</summary>
public class MenuJobTests : GameTest
{
    /// <summary>
    /// Read by reflection from a private static field, so the rate-us tests compare against the
    /// exact URL the game opens rather than a copy that could drift.
    /// </summary>
    private static readonly string StoreUrl = (string) typeof(PlatformServices)
        .GetField("AndroidRateUsUrl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// Returns the first live object of the type, or null when none is active; Open builds on that
    /// null check.
    /// </summary>
    private static T Live<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Single throws unless exactly one live Text carries the name, so a duplicated or missing
    /// label fails the test at once.
    /// </summary>
    private static Text Label(string name) => Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == name);
    /// <summary>
    /// Looks at every live Transform, so it sees panels and blocks as well as buttons; inactive
    /// objects are not found.
    /// </summary>
    private static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
    private static bool Open<T>() where T : Object => Live<T>() != null;
    /// <summary>
    /// Reads a private instance field by name; a renamed field makes GetField return null and the
    /// call throw.
    /// </summary>
    private static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The command channel answers "clicked NAME" only when the button exists on screen, so the
    /// assert also proves the button was visible; wait then lets the resulting animation or
    /// coroutine run.
    /// </summary>
    private static void Click(string name, float wait = 0)
    {
        Assert.Equal("clicked " + name, Run("click " + name));
        EngineHost.Run(wait);
    }

    /// <summary>
    /// Joins rank, name and score with spaces, giving strings such as "2 Bob 50" for the
    /// leaderboard comparison.
    /// </summary>
    private static string Row(UserProfile row) => row.Rank.text + " " + row.Name.text + " " + row.Score.text;

    // 10. statistics
    [Fact]
    public void Statistics_panel_shows_totals_chart_by_score_or_stars_and_collection()
    {
        // Five-slot windows with only three games filled, so the chart should draw three points
        // rather than five.
        Save(new Stats
        {
            GamesCount = 3, OveralResult = 10, AverageResult = 10f / 3, BestScore = 7, TotalStars = 40, TotalMinutes = 5.9f,
            ShowByScore = true, LastScores = new[] { 2, 7, 1, 0, 0 }, LastStars = new[] { 5, 3, 9, 0, 0 }
        });
        Start();
        // Opens the statistics panel; the second argument lets its opening transition finish
        // before its texts are read.
        Click("FooterRight", 1f);
        Assert.Equal("no button named FooterMid on screen", Run("click FooterMid")); // the panel has no middle button
        // Values in order: games 3, best 7, average 10/3 shown as 3.33, stars 40, and 5.9 minutes
        // shown as 5, so minutes are cut down rather than rounded.
        Assert.Equal("3|7|3.33|40|5", TextOf("StatisticsValues").Replace("\r", "").Replace("\n", "|"));
        var line = Live<LineRenderer>(); // chart 800x400: y = 25 + value * 280 / max
        // By score the top value is 7, so the first point (score 2) sits at 25 + 2 * 280 / 7 =
        // 105.
        Assert.Equal((3, "7", 25f + 2 * 280f / 7), (line.positionCount, TextOf("ChartBest"), line.GetPosition(0).y));

        Click("ByStars");
        Assert.False(Saved<Stats>().ShowByScore);
        // By stars the top value becomes 9 and the first point (5 stars) moves to 25 + 5 * 280 /
        // 9, about 180.6; the choice is also saved.
        Assert.Equal(("9", 25f + 5 * 280f / 9), (TextOf("ChartBest"), line.GetPosition(0).y));
        Click("ByScore");
        Assert.True(Saved<Stats>().ShowByScore);
        Assert.Equal("7", TextOf("ChartBest"));

        // One ship of seven and one trail of five: (1/7 + 1/5) / 2 = 17.14 %.
        Assert.Equal(("1/7", "1/5", "17.14%"), (TextOf("ShipsProgress"), TextOf("TrailsProgress"), TextOf("CollectionPercent")));
        // The panel sequence must finish without the engine logging any exception.
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // 11. settings
    [Fact]
    public void Settings_toggle_mixer_and_notifications_save_them_and_rate_us_opens_the_store()
    {
        Start();
        // The mixer is a private field of AudioManager; exposed parameters at 0 mean full volume.
        var mixer = (AudioMixer) Field(Live<AudioManager>(), "_mixer");
        float Volume(string name) => mixer.GetFloat(name, out var value) ? value : float.NaN;
        Assert.Equal((0f, 0f), (Volume("MusicVolume"), Volume("SoundVolume")));
        // Opens the settings popup from the left footer button.
        Click("FooterLeft", 0.5f);

        Click("SettingsMusic");
        Click("SettingsSound");
        // Each switched-off channel is pushed down to -80 on the mixer, and both flags are saved
        // as off.
        Assert.Equal((-80f, -80f), (Volume("MusicVolume"), Volume("SoundVolume")));
        Assert.Equal((false, false), (Saved<AudioData>().MusicIsOn, Saved<AudioData>().SoundIsOn));
        Click("SettingsMusic");
        // A second click on music brings it back to 0 and saves it on, while sound stays off.
        Assert.Equal((0f, true), (Volume("MusicVolume"), Saved<AudioData>().MusicIsOn));

        Click("SettingsNotifications");
        // A single click turns notifications on and saves the flag at once.
        Assert.True(Saved<GameData>().NotificationsOn);
        Click("SettingsRateUs");
        Assert.Equal(new[] { StoreUrl }, EngineHost.OpenedUrls);

        // The pause panel's toggles in a run switch the mixer too.
        Click("SettingsClose", 1f);
        // Starting a run from the menu and waiting lets the pause panel's buttons appear.
        Run("press left");
        EngineHost.Run(2f);
        Click("PauseMusic");
        Click("PauseSound");
        // Music was on and goes to -80, sound was off and comes back to 0: the pause toggles flip
        // the same saved state as the settings ones.
        Assert.Equal((-80f, 0f), (Volume("MusicVolume"), Volume("SoundVolume")));
    }

    [Fact]
    public void Settings_premium_buys_it_and_restore_hands_paid_ids_to_the_store()
    {
        Start();
        Click("FooterLeft", 0.5f);
        // Before anything is bought the premium price label shows the store's default price
        // string.
        Assert.Equal(StandInStore.DefaultPrice, TextOf("SettingsPremiumPrice"));
        StandInStore.MarkPaid("premium");
        Click("SettingsPremium");
        // Once the purchase goes through, premium is saved and the premium block leaves the popup.
        Assert.Equal((true, false), (Saved<GameData>().HasPremium, Shown("PremiumBlock")));

        StandInStore.MarkPaid("redship");
        StandInStore.MarkPaid("firetrail");
        // Called directly because the button cannot be clicked; every id marked paid beforehand
        // should be handed back.
        Live<SettingsPopup>().RestorePurchases(); // its button is hidden by the popup's own Initialize
        var saved = Saved<CharacterData>();
        // Restored ids are appended after the defaults, ships first and trails second in this
        // concatenation.
        Assert.Equal(new[] { "defaultship", "redship", "defaulttrail", "firetrail" }, saved.OpenedCharacters.Concat(saved.OpenedTrails));
    }

    // 12. premium
    [Fact]
    public void Premium_popup_buys_only_when_paid_then_premium_is_saved_and_offers_hide()
    {
        Start();
        Click("PremiumOffer", 0.5f);
        Assert.Equal(StandInStore.DefaultPrice, TextOf("PremiumPrice"));
        Click("PremiumBuy");
        // Without a completed payment the click changes nothing that is saved.
        Assert.False(Saved<GameData>().HasPremium);

        StandInStore.MarkPaid("premium");
        Click("PremiumBuy", 1f);
        // Checked both in memory and in saved data, since the offer buttons read the live value.
        Assert.Equal((true, true), (Data.GameData.HasPremium, Saved<GameData>().HasPremium));
        Assert.False(Shown("PremiumOffer"));
        Assert.False(Shown("PremiumBuy")); // the popup closed itself
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // 13. message strip
    [Fact]
    public void Message_strip_pays_free_stars_when_due_then_counts_down_the_next_wait()
    {
        // Use count 0 has a two-minute wait and the start was three minutes ago, so free stars are
        // due on the first screen.
        Save(new MessageBoxData { StartDateTime = DateTime.Now.AddMinutes(-3), FreeStarsUseCount = 0 });
        Start();
        Assert.Equal("FREE STARS", TextOf("MessageText"));
        Click("MessageBox", 1.5f);
        var paid = Data.FreeStarsCount;
        // The claim adds the same FreeStarsCount to current stars and to lifetime TotalStars.
        Assert.Equal((paid, paid), (Saved<GameData>().Stars, Saved<Stats>().TotalStars));
        var box = Saved<MessageBoxData>();
        // The claim bumps the use count to 1 and restarts the timer at about now.
        Assert.Equal((1, true), (box.FreeStarsUseCount, box.StartDateTime > DateTime.Now.AddMinutes(-1)));
        // The next wait is 5 minutes; 1.5 seconds of it have already run, so the countdown shows
        // 4:58.
        Assert.Equal("FREE STARS IN 00:04:58", TextOf("MessageText")); // second wait: 5 minutes
        Click("MessageBox", 1.5f);
        // A tap during the wait pays nothing more.
        Assert.Equal(paid, Saved<GameData>().Stars);

        var strip = Live<MessageBox>().gameObject;
        strip.SetActive(false);
        strip.SetActive(true); // back in the menu during the wait: another item
        Assert.NotEqual("FREE STARS", TextOf("MessageText"));
        strip.SetActive(false);
        // Moving the start back six minutes makes the five-minute wait expire, so the next showing
        // offers free stars again.
        Data.MessageBoxData.StartDateTime = DateTime.Now.AddMinutes(-6); // the wait passed while it was hidden
        strip.SetActive(true);
        Assert.Equal("FREE STARS", TextOf("MessageText"));
    }

    [Fact]
    public void Message_strip_starts_a_new_round_when_the_last_candidate_is_bought()
    {
        // With no rewarded video loaded the watch-video item is left out of the candidates.
        Appodeal.StandIn.SetLoaded(Appodeal.REWARDED_VIDEO, false);
        Start();
        Data.GameProcessData.CurrentGameSession = 2; // the premium offer joins the candidates
        var strip = Live<MessageBox>().gameObject;
        var shown = new List<string>();
        // A fixed seed makes the strip's random picks repeat from run to run.
        UnityEngine.Random.InitState(4);
        for (var i = 0; i < 2; i++)
        {
            strip.SetActive(false);
            strip.SetActive(true);
            shown.Add(TextOf("MessageText"));
        }
        Assert.All(shown, text => Assert.StartsWith("FOLLOW US ON ", text)); // the offer is the last one left
        StandInStore.MarkPaid("premium");
        // Buying premium through its popup takes the premium offer out of the candidates.
        Click("PremiumOffer", 0.5f);
        Click("PremiumBuy", 1f);
        strip.SetActive(false);
        strip.SetActive(true);
        // The strip must still show an item after that, and the whole sequence must log no
        // exception.
        Assert.StartsWith("FOLLOW US ON ", TextOf("MessageText"));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Theory]
    [InlineData("OPEN A CASE")]
    [InlineData("RATE US")]
    [InlineData("WATCH A VIDEO FOR STARS")]
    [InlineData("FOLLOW US ON ")]
    public void Message_strip_offers_an_item_and_its_tap_does_it(string text)
    {
        // Each case seeds only what its item needs: 1000 stars are enough for a first case.
        if (text == "OPEN A CASE") Save(new GameData { Stars = 1000 });
        // Eleven games played, together with four minutes this session, make the rate-us item
        // eligible.
        if (text == "RATE US") Save(new Stats { GamesCount = 11, LastScores = new int[5], LastStars = new int[5] });
        // An unloaded rewarded video takes the watch-video item out, which leaves follow-us to be
        // shown.
        if (text == "FOLLOW US ON ") Appodeal.StandIn.SetLoaded(Appodeal.REWARDED_VIDEO, false);
        Start();
        if (text == "RATE US")
        {
            Data.GameProcessData.CurrentGameSession = 4; // minutes played this session
            var strip = Live<MessageBox>().gameObject;
            strip.SetActive(false);
            strip.SetActive(true); // the strip picks its item each time the menu shows it
        }

        var shown = TextOf("MessageText");
        Assert.StartsWith(text, shown);
        Click("MessageBox", 2f);
        switch (text)
        {
            case "OPEN A CASE":
                // A first case costs all 1000 stars, leaving 0, and the purchase count goes to 1.
                Assert.Equal((0, 1), (Saved<GameData>().Stars, Saved<CharacterData>().СasesPurchased));
                break;
            case "RATE US":
                // Rating opens the store page and records that the player rated, so the item is
                // not offered again.
                Assert.Equal(new[] { StoreUrl }, EngineHost.OpenedUrls);
                Assert.True(Saved<GameData>().WasRated);
                break;
            case "WATCH A VIDEO FOR STARS":
                // One rewarded video is shown and exactly StarsPerVideo is paid.
                Assert.Equal((1, AdvertisingManager.Instance.StarsPerVideo), (Appodeal.StandIn.RewardedShown, Saved<GameData>().Stars));
                break;
            default:
                // The network name after the prefix is lowercased into the opened link, so "FOLLOW
                // US ON NAME" must open a link containing "name.com/".
                Assert.Contains(shown.Substring(text.Length).ToLowerInvariant() + ".com/", EngineHost.OpenedUrls.Single());
                break;
        }
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // 14. daily reward
    [Theory]
    [InlineData(2, false, 100)] // day 3: 50 + 25 * 2
    [InlineData(6, false, 0)] // day 7: the unique ship instead of stars
    [InlineData(6, true, 200)] // day 7 with the ship owned: 50 + 25 * 6
    public void Daily_reward_opens_in_the_menu_when_due_and_claim_pays_the_day(int openedDays, bool ownsShip, int stars)
    {
        // The reward is due an hour ago, so the daily popup opens in the menu on Start.
        Save(new DailyRewardInfo { OpenedDays = openedDays, NextDateTime = DateTime.Now.AddHours(-1) });
        if (ownsShip)
            Save(new CharacterData { OpenedCharacters = new List<string> { "defaultship", "dailyship" },
                CurrentCharacter = "defaultship", OpenedTrails = new List<string> { "defaulttrail" }, CurrentTrail = "defaulttrail" });
        Start();
        // Buttons are numbered from 1, so OpenedDays 2 claims day 3.
        Click("Day" + (openedDays + 1) + "Claim", 1.5f);
        Assert.Equal((stars, stars), (Saved<GameData>().Stars, Saved<Stats>().TotalStars));
        // The day-7 claim unlocks dailyship when it is missing; an owner keeps it and is paid
        // stars instead.
        Assert.Equal(ownsShip || openedDays == 6, Saved<CharacterData>().OpenedCharacters.Contains("dailyship"));
        var info = Saved<DailyRewardInfo>();
        // The day counter wraps after day 7: 6 + 1 becomes 0, so the next week starts again at day
        // 1.
        Assert.Equal((openedDays + 1) % 7, info.OpenedDays);
        // The next reward is set about a day ahead.
        Assert.True(info.NextDateTime > DateTime.Now.AddHours(23));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Fact]
    public void Daily_reward_week_after_the_unique_ship_pays_stars_on_the_last_day()
    {
        Save(new DailyRewardInfo { OpenedDays = 6, NextDateTime = DateTime.Now.AddHours(-1) });
        Start();
        Click("Day7Claim", 1.5f);
        Assert.Contains("dailyship", Saved<CharacterData>().OpenedCharacters);
        // Rewinding the counter and the date fakes the passing of a week without playing it.
        Data.DailyRewardInfo.OpenedDays = 6; // a week of claims later
        Data.DailyRewardInfo.NextDateTime = DateTime.Now.AddHours(-1);
        // TryToShow reopens the popup because the reward is due again.
        GameController.Instance.DailyRewardManager.TryToShow(); // as the return to the menu does
        Click("Day7Claim", 1.5f);
        Assert.Equal(200, Saved<GameData>().Stars); // 50 + 25 * 6
    }

    // 15. social (and the OpenFacebookPanel mend)
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Social_button_opens_connect_panel_when_signed_out_and_scores_when_signed_in(bool signedIn)
    {
        // Signing in before Start makes the social panel open in its signed-in form.
        if (signedIn) FB.LogInWithPublishPermissions();
        Start();
        OpenSocialPanel();
        // Exactly one of the two panels is open, chosen by the sign-in state.
        Assert.Equal((signedIn, !signedIn), (Open<FacebookLoggedPanel>(), Open<FacebookConnectPanel>()));
    }

    private static void OpenSocialPanel()
    {
        // The social panel can only be reached from the statistics panel's right button.
        Click("FooterRight", 1f); // statistics
        Click("FooterRight", 1f); // its right button: the social panel
    }

    private void SignIn()
    {
        Start();
        OpenSocialPanel();
        // Logging in through the connect panel swaps it for the signed-in panel.
        Click("Login", 1f);
    }

    [Fact]
    public void Social_login_shows_own_row_and_friends_ranked_by_score_with_pictures()
    {
        FB.StandIn.AddFriend("2", "Ann", 30);
        FB.StandIn.AddFriend("3", "Bob", 50);
        SignIn();
        Assert.NotNull(Live<FacebookLoggedPanel>());
        // Own row first (its parent is not FriendsList), then friends in their on-screen order, so
        // ranks are read as displayed.
        var rows = Object.FindObjectsOfType<UserProfile>().OrderBy(r => r.transform.parent.name == "FriendsList" ? 1 : 0)
            .ThenBy(r => r.transform.GetSiblingIndex()).ToList();
        // Friends are ranked by score descending, Bob's 50 ahead of Ann's 30, after the player's
        // own row.
        Assert.Equal(new[] { "1 Local Player 0", "2 Bob 50", "3 Ann 30" }, rows.Select(Row));
        Assert.All(rows, r => Assert.NotNull(r.Picture.sprite));
    }

    [Fact]
    public void Social_posts_a_new_best_score_shares_invites_and_logs_out()
    {
        SignIn();
        Data.GameProcessData.Score = 12;
        // TrySetScore posts only a better score: 12 is posted and saved as best, and the later 5
        // leaves both at 12.
        Game.TrySetScore(); // as the end of a run does
        Data.GameProcessData.Score = 5;
        Game.TrySetScore();
        Assert.Equal((12, "12", 12), (FB.StandIn.PlayerScore, TextOf("UserRowScore"), Saved<Stats>().BestScore));

        Click("Share");
        Click("Invite");
        // The private app link is what both sharing and inviting must send.
        var appLink = typeof(FacebookManager).GetField("Applink", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal(appLink, FB.StandIn.SharedLinks.Single().ToString());
        Assert.Equal(FB.StandIn.SharedLinks, FB.StandIn.Invites);
        Click("LogOut", 1f);
        Assert.False(FB.IsLoggedIn);
        // After logging out the social panel falls back to the connect form.
        Assert.Equal((false, true), (Open<FacebookLoggedPanel>(), Open<FacebookConnectPanel>()));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    // 16. ads (and the StarsCallback, TryShowVideo mends)
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Watch_video_popup_pays_stars_per_video_unless_closed_early(bool closedEarly)
    {
        Start();
        // If the two rewards were equal, a paid amount could not show which one was paid.
        Assert.NotEqual(Data.FreeStarsCount, AdvertisingManager.Instance.StarsPerVideo); // tells the two rewards apart
        Click("FooterMid", 1f); // store
        // With no stars the case cannot be bought, so the store opens the watch-video popup
        // instead.
        Click("FooterMid", 0.5f); // a case: too few stars opens the watch-video popup
        Appodeal.StandIn.CloseNextRewardedEarly = closedEarly;
        Click("WatchVideo", 1.5f);
        var paid = closedEarly ? 0 : AdvertisingManager.Instance.StarsPerVideo;
        // One video is shown either way; closing it early pays 0 stars, and watching it fully pays
        // StarsPerVideo to both totals.
        Assert.Equal((1, paid, paid), (Appodeal.StandIn.RewardedShown, Saved<GameData>().Stars, Saved<Stats>().TotalStars));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Fact]
    public void Interstitial_shows_once_the_countdown_of_returns_to_the_menu_runs_out()
    {
        Appodeal.StandIn.SetLoaded(Appodeal.REWARDED_VIDEO, false); // no revive offer: a crash goes straight back
        Start();
        // The number of returns to the menu before an interstitial, read from a private field.
        var countdown = (int) Field(AdvertisingManager.Instance, "_videoCountdown");
        Assert.True(countdown > 0);
        for (var returns = 1; returns <= countdown + 1; returns++)
        {
            CrashAndReturnToMenu();
            // With a countdown of 3, returns 1 to 3 show nothing and the fourth shows one
            // interstitial.
            Assert.Equal(returns > countdown ? 1 : 0, Appodeal.StandIn.InterstitialsShown);
        }
    }

    private void CrashAndReturnToMenu()
    {
        Run("press left");
        Run("release");
        Run("wait 1.5");
        Assert.Equal(State.Game, Game.GameStateManager.CurrentState.GetName());
        var ship = Game.Character.Transform;
        // Moving the ship onto the nearest asteroid forces a crash, and with no revive offer the
        // game goes back to the menu.
        ship.position = Object.FindObjectsOfType<Asteroid>().OrderBy(a => (a.transform.position - ship.position).sqrMagnitude).First().transform.position;
        Run("wait 3");
        Assert.Equal(State.Menu, Game.GameStateManager.CurrentState.GetName());
    }

    // 17. quit, debug sliders, text width
    [Fact]
    public void Quit_during_a_run_counts_the_run_on_the_next_start()
    {
        Start();
        Run("press left");
        Run("wait 2");
        Assert.Equal(State.Game, Game.GameStateManager.CurrentState.GetName());
        // The run's own minutes, measured before the quit so the next Start can be compared
        // against it.
        var minutes = (Time.time - Data.GameProcessData.StartTime) / 60;
        EngineHost.Quit();
        // Reset restarts the engine while keeping saved data, so the unfinished run is only
        // counted on the next Start.
        EngineHost.Reset();
        Start();
        Assert.Equal(1, Data.Statistics.GamesCount);
        Assert.Equal(minutes, Data.Statistics.TotalMinutes, 0.001f); // this run's own minutes
    }

    [Fact]
    public void Debug_sliders_set_the_ship_speed_and_rotation()
    {
        Start();
        Run("slide SpeedSlider 5");
        Run("slide RotationSlider 90");
        var ship = Game.Character;
        Assert.Equal((5f, 90f, "5", "90"), (ship.Speed, ship.RotationSpeed, TextOf("SpeedValue"), TextOf("RotationValue")));
        var from = ship.Transform.position;
        EngineHost.Run(1f);
        // At speed 5 the ship covers 5 units in one second of menu time.
        Assert.Equal(5f, (ship.Transform.position - from).magnitude, 3); // the ship flies on in the menu
    }

    [Fact]
    public void Message_text_width_fits_its_text()
    {
        Start();
        var text = Label("MessageText");
        // Characters missing from the font add 0; the label's width should equal the summed
        // advances.
        var advances = text.text.Sum(c => text.font.GetCharacterInfo(c, out var info, text.fontSize) ? info.advance : 0);
        Assert.Equal(advances, text.rectTransform.sizeDelta.x);
    }

    // 18. helpers
    [Fact]
    public void RandomExclude_range_never_returns_from_the_excluded_span()
    {
        // Two hundred draws from 0 to 10 that leave out the span between 2 and 9.
        var values = Enumerable.Range(0, 200).Select(_ => RandomExclude.Range(0, 10, 2, 9)).ToList();
        // Both bounds are allowed, so 2 and 9 themselves may come back.
        Assert.All(values, v => Assert.True(v >= 0 && v <= 2 || v >= 9 && v <= 10, v.ToString()));
        Assert.Contains(values, v => v < 2);
        Assert.Contains(values, v => v > 9);
    }

    [Fact]
    public void OpacityHide_fades_alpha_from_one_to_zero_over_three_seconds()
    {
        var renderer = new GameObject("Fader", typeof(SpriteRenderer), typeof(OpacityHide)).GetComponent<SpriteRenderer>();
        renderer.GetComponent<OpacityHide>().Hide();
        EngineHost.Run(1.5f);
        // A linear fade over three seconds is at half opacity after 1.5 seconds.
        Assert.Equal(0.5f, renderer.color.a, 3);
        EngineHost.Run(2f);
        // After 3.5 seconds the fade has ended close to zero.
        Assert.InRange(renderer.color.a, -0.01f, 0.01f);
    }

    [Fact]
    public void FinishScroll_moves_the_clouds_left_every_frame()
    {
        Start();
        var scroll = Live<FinishScroll>();
        // Both the cloud list and their speed are private fields of FinishScroll.
        var clouds = (Transform[]) Field(scroll, "_clouds");
        var speed = (float) Field(scroll, "_cloudSpeed");
        var before = clouds.Select(c => c.position).ToArray();
        EngineHost.Run(1f);
        for (var i = 0; i < clouds.Length; i++)
        {
            // The host steps 60 frames per second, so in one second each cloud moves left by 60
            // times its per-frame speed.
            Assert.Equal(before[i].x - 60 * speed, clouds[i].position.x, 4);
            Assert.Equal(before[i].y, clouds[i].position.y);
        }
    }
}
