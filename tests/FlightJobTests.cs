/*
 * Tests the whole game through GameTest's scene builder and engine host. Each test saves data,
 * starts the scene or a run, and advances simulated time with EngineHost.Run or Frame. It then
 * checks the game state, the objects in the scene, the saved PlayerPrefs data and the text from
 * the `screen` command. Helpers use reflection to read private prefab fields on
 * ProcedureMapGenerator, and they place pooled objects the way the generator does, so a test can
 * put a hazard right in front of the ship. Seeding Random before a run fixes the random sequence
 * behind the map, and the range checks on object counts depend on that.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.Obstacles;
using Assets.Scripts.Game.States;
using Assets.Scripts.Game.Ui;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>Jobs 1-9: launch, the run, steering, stars, refuelling, fuel-out, crashes, hazards and the store.</summary>
public class FlightJobTests : GameTest
{
    /// <summary>
    /// This is read from GameController.Instance on every use, so it always gives the current
    /// controller's character, including after the store swaps the ship.
    /// </summary>
    private static CharacterController Ship => GameController.Instance.Character;

    /// <summary>
    /// These are five zeros, matching the five-slot LastScores that the default save holds.
    /// </summary>
    private static readonly int[] NoRuns = new int[5];

    private static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// If the field name is wrong, GetField returns null and the GetValue call throws
    /// NullReferenceException, so a renamed private field makes the test fail here.
    /// </summary>
    private static T Field<T>(object owner, string name) =>
        (T) owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    /// <summary>
    /// Gets one of the map generator's private prefab references, such as _asteroid or
    /// _cometObstacle, so tests place the same prefab that the generator spawns.
    /// </summary>
    private static GenerateObject Prefab(string field) => Field<GenerateObject>(ProcedureMapGenerator.Instance, field);

    // Takes an object from the game's pool and sets it down, as the map generator does.
    private static GenerateObject Place(string prefabField, Vector3 position)
    {
        // Popping by prefab can hand back an instance that was used before and pushed back; the
        // explosion-wave test relies on this.
        var item = (GenerateObject) PoolManager.Instance.Pop(Prefab(prefabField));
        item.TuneTransform(position, Quaternion.identity);
        return item;
    }

    /// <summary>
    /// Gives a point straight off the ship's nose, because Transform.up is its heading. With
    /// eulerAngles.z at 0, Ahead(1.2f) lies 1.2 units above the ship along +y.
    /// </summary>
    private static Vector3 Ahead(float distance) => Ship.Transform.position + Ship.Transform.up * distance;

    /// <summary>
    /// Turns the label text into a number: "89%" gives 89. First throws if no label of that name is
    /// found, and int.Parse throws on any other text.
    /// </summary>
    private static int FuelPercent() => int.Parse(All<UnityEngine.UI.Text>().First(t => t.name == "FuelPercent").text.TrimEnd('%'));

    [Fact]
    public void Launch_loads_saved_data_and_the_menu_shows_best_score_and_stars()
    {
        // Both records are saved before Start, so the game reads them at launch instead of
        // creating defaults.
        Save(new GameData { Stars = 250 });
        Save(new Statistics { BestScore = 7, LastScores = NoRuns, LastStars = NoRuns });
        Start();
        var screen = Run("screen");
        Assert.Contains("BestScoreText: 7", screen);
        Assert.Contains("StarsCountText: 250", screen);
    }

    [Fact]
    public void Launch_without_saved_data_makes_and_saves_defaults()
    {
        // The constructor pointed PlayerPrefs at a new file, so nothing has been saved yet.
        Assert.Null(Saved<GameData>());
        Start();
        Assert.Contains("BestScoreText: 0", Run("screen"));
        // Ending the scene before Reset lets the defaults written during launch be read back from
        // the file.
        EngineHost.Quit();
        EngineHost.Reset(); // PlayerPrefs are read again from this test's file
        Assert.Equal(0, Saved<GameData>().Stars);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Saved<Statistics>().LastScores);
        // Both fields are compared as one tuple, so a failure shows both values.
        Assert.Equal(("defaultship", "defaulttrail"), (Saved<CharacterData>().CurrentCharacter, Saved<CharacterData>().CurrentTrail));
        Assert.True(Saved<AudioData>().MusicIsOn);
    }

    [Fact]
    public void A_press_in_the_menu_starts_a_run_and_fills_the_map_around_the_ship()
    {
        Start();
        // Seeding after Start but before the press fixes the map this run generates, which keeps
        // the counts below inside their ranges.
        Random.InitState(7);
        // The menu has no asteroids; the map is only filled once a run begins.
        Assert.Empty(All<Asteroid>());
        Run("press left");
        Assert.Equal(State.Game, StateName);
        // 1.2 s covers the intro until the map is made, the same wait StartRun uses.
        EngineHost.Run(1.2f);
        var ship = Ship.Transform.position;
        var asteroids = All<Asteroid>();
        var stars = All<GenerateObject>().Where(o => o.CompareTag("Star"));
        Assert.InRange(asteroids.Length, 30, 55);
        Assert.InRange(stars.Count(), 20, 40);
        // Every asteroid and star lies in a ring 4 to 29 units from the ship: none is on top of it
        // and none is beyond the generated area.
        Assert.All(asteroids.Concat(stars), o => Assert.InRange((o.transform.position - ship).magnitude, 4f, 29f));
        // The first fuelling planet is 65 units away, within 1 unit. The refuel test checks the
        // same spacing for the next planet.
        Assert.Equal(65f, (Assert.Single(All<FinishPlanet>()).transform.position - ship).magnitude, 1f);
    }

    [Fact]
    public void Holding_left_turns_the_ship_counter_clockwise_and_it_flies_on_with_the_camera()
    {
        StartRun();
        Run("press left");
        EngineHost.Run(0.25f);
        Run("release");
        Assert.Equal(45f, Ship.Transform.eulerAngles.z, 1f); // 180 deg/s for 0.25 s
        var from = Ship.Transform.position;
        EngineHost.Run(0.5f);
        var moved = Ship.Transform.position - from;
        Assert.Equal(1.5f, moved.magnitude, 0.02f); // 3 units/s
        // An angle of 0 shows the ship moves along its new heading (Transform.up) after the turn.
        Assert.Equal(0f, Vector3.Angle(moved, Ship.Transform.up), 0.5f);
        var camera = Camera.main.transform.position;
        // The camera matches x and y exactly; only its rotation lags behind.
        Assert.Equal((Ship.Transform.position.x, Ship.Transform.position.y), (camera.x, camera.y));
        Assert.InRange(Camera.main.transform.eulerAngles.z, 10f, 45f); // easing toward the heading
    }

    [Fact]
    public void A_long_flight_wraps_the_background_and_regenerates_the_map_ahead()
    {
        StartRun();
        Ship.Character.Collider2D.enabled = false; // only the map and the background are watched here
        for (var i = 0; i < 15; i++)
        {
            // Each step teleports the ship 4 units, 60 units over the 15 steps, far faster than it
            // flies. The map and background must therefore keep up by position, not by elapsed
            // time.
            Ship.Transform.position += new Vector3(0, 4f, 0);
            EngineHost.Run(0.2f);
        }
        var ship = Ship.Transform.position;
        // These are the offsets of the background tiles from the ship.
        var tiles = All<SpriteRenderer>().Where(r => r.gameObject.name == "BackgroundTile").Select(r => r.transform.position - ship);
        Assert.Contains(tiles, t => Mathf.Abs(t.x) <= 6f && Mathf.Abs(t.y) <= 6f); // the middle tile is under the ship again
        var map = All<GenerateObject>().Where(o => o.CompareTag("StaticObstacle") || o.CompareTag("Star")).ToArray();
        // The window is lopsided, 30 units behind and 22 ahead, and it is measured on y because
        // the flight went straight up.
        Assert.All(map, o => Assert.InRange(o.Y - ship.y, -30f, 22f)); // those left behind went back to the pool
        // More than 20 pieces within 20 units shows the area ahead was refilled, not just emptied.
        Assert.True(map.Count(o => (o.transform.position - ship).magnitude < 20f) > 20);
    }

    [Fact]
    public void A_comet_spawn_skips_the_next_two_regenerations()
    {
        StartRun();
        Ship.Character.Collider2D.enabled = false;
        // StepAwaible 0 and Chance 100 make a comet spawn at every regeneration it is allowed, so
        // only the skipping shows in the counts.
        var comet = Prefab("_cometObstacle");
        (comet.StepAwaible, comet.Chance) = (0, 100);
        Run("slide SpeedSlider 0"); // only the moves below cross the regeneration steps
        var spawned = new List<int>();
        for (var i = 0; i < 4; i++)
        {
            var before = All<Comet>().Where(c => c.gameObject.activeSelf).ToList();
            Ship.Transform.position += new Vector3(0, 8.5f, 0); // one zone part of 8
            EngineHost.Run(0.5f);
            // Counts only the comets that became active during this move, leaving out those
            // already active before it.
            spawned.Add(All<Comet>().Count(c => c.gameObject.activeSelf && !before.Contains(c)));
        }
        // The first move spawns a comet, the second and third are skipped, and the fourth spawns
        // again.
        Assert.Equal(new[] { 1, 0, 0, 1 }, spawned);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void A_star_touched_is_counted_saved_and_pooled(bool premium, int worth)
    {
        // Premium doubles a star's worth: the inline data expects 1 without it and 2 with it.
        Save(new GameData { Stars = 10, HasPremium = premium });
        StartRun();
        Run("press left");
        var star = All<GenerateObject>().First(o => o.CompareTag("Star"));
        // Putting the star on the ship's centre makes the next frame's collision pick it up.
        star.transform.position = Ship.Center.position;
        EngineHost.Frame();
        var icon = Assert.Single(All<StarUi>()).transform.position;
        Assert.True((icon - Camera.main.WorldToScreenPoint(star.transform.position)).magnitude < 20f); // set off where the star is on screen
        EngineHost.Run(2f); // the star icon flies to the counter first
        // The star has gone back to the pool, so its object is inactive even though the reference
        // is still held.
        Assert.False(star.gameObject.activeSelf);
        // The count rises in the run data, the game data and the save alike. With premium that is
        // 10 + 2 = 12 in all three.
        Assert.Equal(worth, Data.GameProcessData.StarsPerGame);
        Assert.Equal(10 + worth, Data.GameData.Stars);
        Assert.Equal(10 + worth, Saved<GameData>().Stars);
        Assert.Contains("StarsCountText: " + (10 + worth), Run("screen"));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Fact]
    public void The_fuelling_point_refills_scores_shrinks_the_ship_and_sets_the_next_planet_65_away()
    {
        StartRun();
        Run("press left"); // the tank drains
        // Four seconds of turning leave 88 to 91 percent, so the tank drains between 2.25 and 3
        // percent a second. At that rate the 40 s in the fuel-out test empties it.
        EngineHost.Run(4f);
        Run("release");
        Assert.InRange(FuelPercent(), 88, 91);
        var planet = Assert.Single(All<FinishPlanet>());
        var centre = planet.transform.position;
        var satellite = planet.GetComponentInChildren<RotatingObstacle>().transform.position;
        var side = (centre - satellite).normalized; // come in on the far side from the satellite
        // The ship is placed 4.5 units from the centre on the side away from the satellite.
        Ship.Transform.position = centre + side * 4.5f;
        // With z angle θ, up is (-sin θ, cos θ), so θ = atan2(side.x, -side.y) points the nose at
        // the centre. For example, side (0, 1) gives 180 degrees, and up (0, -1) faces down at the
        // planet below.
        Ship.Transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(side.x, -side.y) * Mathf.Rad2Deg);
        EngineHost.Run(1.2f);
        Assert.InRange(FuelPercent(), 99, 100);
        Assert.Equal(1, Data.GameProcessData.Score);
        Assert.Contains("PlanetCountText: 1", Run("screen"));
        Assert.True(planet.IsUsed);
        var distance = (Ship.Center.position - centre).magnitude;
        // The ship model shrinks in proportion to its distance from the centre: at 4 units the
        // scale would be 1, at 3 units 0.75.
        Assert.Equal(distance / 4f, Ship.Character.Transform.localScale.x, 0.02f);
        // Refuelling created a second planet, while the used one stays in the scene.
        var next = Assert.Single(All<FinishPlanet>(), p => !p.IsUsed);
        Assert.Equal(65f, (next.transform.position - (centre + side * 4f)).magnitude, 0.1f); // from where it filled up
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Out_of_fuel_the_ship_stops_then_a_revive_is_offered_or_the_run_ends(bool videoLoaded)
    {
        StartRun();
        // Whether a rewarded video counts as loaded decides which of the two endings follows.
        Appodeal.StandIn.SetLoaded(Appodeal.REWARDED_VIDEO, videoLoaded);
        Run("press left");
        // Forty seconds of flight with the left turn held empty the full tank.
        EngineHost.Run(40f);
        Assert.Equal(State.FuelOff, StateName);
        Assert.Equal(0, FuelPercent());
        EngineHost.Run(1f);
        // After another second the ship has come to rest, so its position stays the same over the
        // next 0.3 s.
        var stopped = Ship.Transform.position;
        EngineHost.Run(0.3f);
        Assert.Equal(stopped, Ship.Transform.position);
        Assert.Equal(videoLoaded, Run("screen").Contains("Revive"));
        EngineHost.Run(7f); // the offer runs out, or the blackout comes at once
        Assert.Equal(State.Menu, StateName);
        // The ended run is counted once in the saved statistics.
        Assert.Equal(1, Saved<Statistics>().GamesCount);
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Theory]
    [InlineData("asteroid")]
    [InlineData("comet")]
    [InlineData("missile")]
    [InlineData("satellite")]
    public void A_hazard_wrecks_the_ship(string hazard)
    {
        StartRun();
        // At 3 units/s the ship covers 1.2 units in 0.4 s, so it reaches the hazard inside the
        // half second waited below.
        var spot = Ahead(1.2f);
        if (hazard == "asteroid") Place("_asteroid", spot);
        // Launched from the spot, the comet heads for the ship, as in the comet tests further
        // down.
        if (hazard == "comet") Place("_cometObstacle", spot).GetComponent<Comet>().Launch(spot);
        // The missile prefab is read from the shooter prefab's private _rocket field and spawned
        // as a dynamic object turned 180 degrees about z.
        if (hazard == "missile")
            ProcedureMapGenerator.Instance.CreateDynamicObject(
                Field<GenerateObject>(Prefab("_shootingObstacle").GetComponent<RocketShooter>(), "_rocket"), spot, Quaternion.Euler(0, 0, 180));
        if (hazard == "satellite") Place("_shootingObstacle", spot - new Vector3(1.5f, 0, 0)); // its orbiter sits at the spot
        EngineHost.Run(0.5f);
        Assert.Equal(State.GameOver, StateName);
        Assert.Contains("wrecked", Run("screen")); // its parts are hidden
    }

    [Fact]
    public void One_revive_for_a_video_then_a_crash_ends_the_run_and_the_best_score_is_kept_and_posted()
    {
        // GamesCount 4 and BestScore 2 are chosen so that the run's score of 3 beats the best and
        // the count becomes 5.
        Save(new Statistics { GamesCount = 4, BestScore = 2, LastScores = NoRuns, LastStars = NoRuns });
        StartRun();
        Game.FacebookManager.Login(null); // signed in to the social stand-in
        Data.GameProcessData.Score = 3; // as if three planets had been reached
        Place("_asteroid", Ahead(1f));
        EngineHost.Run(2f);
        Assert.Equal(State.GameOver, StateName);
        // The first crash offers a revive, and clicking it uses a rewarded video.
        Assert.Equal("clicked Revive", Run("click Revive"));
        EngineHost.Run(2f); // PostGame flies the ship to the camera's centre, then the run goes on
        Assert.Equal(State.Game, StateName);
        Assert.DoesNotContain("wrecked", Run("screen"));
        EngineHost.Run(1f);
        Place("_asteroid", Ahead(1f));
        EngineHost.Run(1.6f); // past the moment a revive offer would show
        Assert.Equal(State.GameOver, StateName);
        // Only one revive is allowed per run, so the second crash shows no offer.
        Assert.DoesNotContain("Revive", Run("screen"));
        EngineHost.Run(1.5f);
        Assert.Equal(State.Menu, StateName);
        Assert.Equal(1, Appodeal.StandIn.RewardedShown);
        var saved = Saved<Statistics>();
        // The run's score lands in the last of the five LastScores slots.
        Assert.Equal((5, 3, 3), (saved.GamesCount, saved.BestScore, saved.LastScores[4]));
        // The new best score was posted as the player's score on the social service.
        Assert.Equal(3, FB.StandIn.PlayerScore);
        Assert.Contains("BestScoreText: 3", Run("screen"));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Fact]
    public void A_visible_shooter_fires_a_homing_missile_and_its_orbiter_circles_it()
    {
        StartRun();
        Run("press left");
        // Two units to the right puts it in view, so it fires.
        var shooter = Place("_shootingObstacle", Ship.Center.position + new Vector3(2f, 0, 0)).transform;
        Place("_shootingObstacle", Ship.Center.position + new Vector3(30f, 0, 0)); // off screen: holds fire
        var orbiter = shooter.GetComponentInChildren<RotatingObstacle>().transform;
        var arm = orbiter.position - shooter.position;
        // There is no missile at 0.9 s and one by 1.2 s, so the first shot comes between the two.
        EngineHost.Run(0.9f);
        Assert.Empty(All<HomingMissile>());
        EngineHost.Run(0.3f);
        var missile = Assert.Single(All<HomingMissile>()).transform;
        var armNow = orbiter.position - shooter.position;
        // The orbiter keeps its radius around the shooter.
        Assert.Equal(arm.magnitude, armNow.magnitude, 0.01f);
        // This is the signed angle from the old arm to the new one, atan2 of the cross product's z
        // over the dot product. A negative value means clockwise, and -30 degrees over 1.2 s is 25
        // deg/s.
        var turned = Mathf.Atan2(Vector3.Cross(arm, armNow).z, Vector3.Dot(arm, armNow)) * Mathf.Rad2Deg;
        Assert.Equal(-30f, turned, 1f); // 25 deg/s clockwise
        var gap = (missile.position - Ship.Transform.position).magnitude;
        EngineHost.Run(0.3f);
        // The missile closed more than 0.3 units on the ship in 0.3 s, so it is homing on it.
        Assert.True((missile.position - Ship.Transform.position).magnitude < gap - 0.3f);
        var body = missile.GetComponent<Rigidbody2D>();
        EngineHost.Frame();
        var turn = body.angularVelocity;
        Time.timeScale = 2f; // as 30 frames per second
        EngineHost.Frame();
        // Doubling timeScale doubles the simulated time per frame. An unchanged angular velocity
        // therefore shows that steering is a rate per second, not a fixed amount per frame.
        Assert.Equal(1f, body.angularVelocity / turn, 0.2f); // the same turn rate per second
    }

    [Fact]
    public void A_shooter_in_view_fires_again_after_a_revive()
    {
        StartRun();
        Run("press left");
        // Three units to the right keeps the shooter in view, so its fire cycle starts.
        Place("_shootingObstacle", Ship.Center.position + new Vector3(3f, 0, 0));
        EngineHost.Run(0.2f); // its fire cycle has begun
        Place("_asteroid", Ahead(1f));
        EngineHost.Run(2f);
        Assert.Equal(State.GameOver, StateName);
        Assert.Empty(All<HomingMissile>()); // the crash stopped the cycle before it fired
        Run("click Revive");
        EngineHost.Run(2f);
        Assert.Equal(State.Game, StateName);
        Assert.Single(All<HomingMissile>()); // a new cycle began as the revive flight started
    }

    [Fact]
    public void A_comet_launched_at_the_ship_blows_up_an_asteroid_on_its_way_and_the_explosion_is_pooled()
    {
        StartRun();
        Run("press left");
        var target = Ship.Center.position;
        // The comet starts at offset (4, 3), 5 units from the target. The asteroid at (2.4, 1.8)
        // lies on that line, (1.6, 1.2) or 2 units from the comet, so at 4 units/s the comet
        // reaches it within the half second.
        var from = target + new Vector3(4f, 3f, 0);
        var asteroid = Place("_asteroid", target + new Vector3(2.4f, 1.8f, 0));
        var comet = Place("_cometObstacle", from).transform;
        comet.GetComponent<Comet>().Launch(from);
        EngineHost.Run(0.5f);
        Assert.Equal(2f, (comet.position - from).magnitude, 0.05f); // 4 units/s, on through the blast
        Assert.Equal(0f, Vector3.Angle(comet.position - from, target - from), 0.5f);
        Assert.False(asteroid.gameObject.activeSelf);
        var explosion = Assert.Single(All<Explosion>());
        // The explosion is placed where the asteroid was, within 1.5 units.
        Assert.InRange((explosion.transform.position - asteroid.transform.position).magnitude, 0f, 1.5f);
        // Four seconds later the explosion has been returned to the pool.
        EngineHost.Run(4f);
        Assert.False(explosion.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("planet")]
    [InlineData("comet")]
    public void A_comet_blows_up_on_a_fuelling_planet_or_another_comet_and_is_removed(string other)
    {
        StartRun();
        Run("press left");
        var centre = Ship.Center.position;
        var comet = Place("_cometObstacle", centre + new Vector3(7f, 0, 0));
        comet.GetComponent<Comet>().Launch(comet.transform.position); // flies at the ship along -x
        var planet = Assert.Single(All<FinishPlanet>());
        GenerateObject second = null;
        if (other == "planet") planet.transform.position = centre + new Vector3(5f, -3.5f, 0); // its fuelling point on the path
        else
        {
            // The second comet starts at (3, 4) from the centre, 4 units above the first comet's
            // line.
            second = Place("_cometObstacle", centre + new Vector3(3f, 4f, 0));
            second.GetComponent<Comet>().Launch(second.transform.position);
            second.transform.rotation = Quaternion.identity; // turned to fly down across the first one's path
        }
        EngineHost.Run(1.2f);
        Assert.False(comet.gameObject.activeSelf);
        if (second != null) Assert.False(second.gameObject.activeSelf);
        // The planet survives; only the comets are removed.
        Assert.True(planet.gameObject.activeSelf);
        var explosion = Assert.Single(All<Explosion>());
        // The blast lies 2 to 7 units along x, between the first comet's start and the ship, so it
        // happened on the way.
        Assert.InRange(explosion.transform.position.x - centre.x, 2f, 7f);
    }

    [Fact]
    public void The_explosion_wave_pushes_near_obstacles_away_and_they_fade()
    {
        StartRun();
        Run("press left");
        var centre = Ship.Center.position;
        // The near asteroid is about 3.2 units out (the square root of 10), and the far one 12
        // units out.
        var near = Place("_asteroid", centre + new Vector3(3f, 1f, 0)).transform;
        var far = Place("_asteroid", centre + new Vector3(12f, 0, 0)).transform;
        Game.ExplosionWave();
        EngineHost.Run(0.2f);
        var pushed = near.position - (centre + new Vector3(3f, 1f, 0));
        Assert.True(pushed.magnitude > 1f);
        // The push points along the near asteroid's offset, so the wave spreads from the ship's
        // centre.
        Assert.Equal(0f, Vector3.Angle(pushed, new Vector3(3f, 1f, 0)), 1f);
        // At 12 units the far asteroid is out of reach and has not moved at all.
        Assert.Equal(centre + new Vector3(12f, 0, 0), far.position);
        EngineHost.Run(1.2f);
        // The pushed asteroid faded and went back to the pool, while the far one stays active.
        Assert.False(near.gameObject.activeSelf);
        Assert.True(far.gameObject.activeSelf);
        var spot = centre + new Vector3(0, 6f, 0);
        var reused = Place("_asteroid", spot).transform; // the pool hands back one the wave pushed
        EngineHost.Run(0.2f);
        Assert.Equal(spot, reused.position); // at rest again
    }

    /// <summary>
    /// Saves stars and optional ship data, starts the scene, clicks the middle footer button and
    /// waits a second for the store to open. All the store tests begin here.
    /// </summary>
    private void OpenStore(CharacterData characters = null, int stars = 0)
    {
        Save(new GameData { Stars = stars });
        if (characters != null) Save(characters);
        Start();
        Assert.Equal("clicked FooterMid", Run("click FooterMid"));
        EngineHost.Run(1f);
    }

    [Fact]
    public void Store_scrolled_to_unlocked_ship_and_trail_are_saved_and_built_on_close()
    {
        // Two ships and two trails are already opened, so scrolling can land on unlocked items.
        OpenStore(new CharacterData
        {
            CurrentCharacter = "defaultship", CurrentTrail = "defaulttrail",
            OpenedCharacters = new List<string> { "defaultship", "blueship" }, OpenedTrails = new List<string> { "defaulttrail", "startrail" }
        });
        Assert.EndsWith("over blueship", Run("drag CharacterScroll -500"));
        Assert.EndsWith("over startrail", Run("drag TrailScroll -500"));
        EngineHost.Run(1f);
        var saved = Saved<CharacterData>();
        Assert.Equal(("blueship", "startrail"), (saved.CurrentCharacter, saved.CurrentTrail));
        // The ship in play stays the old one until the store closes.
        Assert.Equal("Ship_defaultship(Clone)", Ship.Character.name);
        Assert.Equal("clicked FooterLeft", Run("click FooterLeft")); // back to the main panel
        EngineHost.Run(1f);
        Assert.Equal("Ship_blueship(Clone)", Ship.Character.name);
        Assert.Equal("Trail_startrail(Clone)", Ship.Character.TrailRenderer.name);
    }

    [Theory]
    [InlineData(1500)]
    [InlineData(999)]
    public void Store_case_for_stars_unlocks_an_item_and_raises_the_price_or_offers_a_video(int stars)
    {
        OpenStore(stars: stars);
        var enough = stars >= 1000;
        // The case starts at a price of 1000 stars.
        Assert.Contains("FooterMidText: 1000", Run("screen"));
        Assert.Equal("clicked FooterMid", Run("click FooterMid"));
        EngineHost.Run(6f); // the stars count down and the case spins
        // With 1500 stars, 500 remain; with 999, nothing is spent.
        Assert.Equal(enough ? stars - 1000 : stars, Saved<GameData>().Stars);
        var saved = Saved<CharacterData>();
        // A new save opens one ship and one trail (2 items), and a successful case adds a third.
        Assert.Equal(enough ? 3 : 2, saved.OpenedCharacters.Count + saved.OpenedTrails.Count);
        // A successful case raises the price by 100, from 1000 to 1100.
        Assert.Equal(enough ? 1100 : 1000, Game.StoreManager.Price);
        var screen = Run("screen");
        Assert.Contains("FooterMidText: " + Game.StoreManager.Price, screen);
        // Only a player short of stars is offered a video.
        Assert.Equal(!enough, screen.Contains("WatchVideo"));
        Assert.Empty(EngineHost.LoggedExceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Store_purchase_unlocks_a_ship_only_when_paid(bool paid)
    {
        // Marking the product as paid happens before the scene starts, so buying greenship
        // completes.
        if (paid) StandInStore.MarkPaid("greenship");
        OpenStore();
        Assert.EndsWith("over greenship", Run("drag CharacterScroll -750"));
        EngineHost.Run(1f);
        Assert.Contains("ShipBuyPrice: BUY $0.99", Run("screen"));
        Assert.Equal("clicked ShipBuy", Run("click ShipBuy"));
        EngineHost.Run(0.5f);
        Assert.Equal(paid, Saved<CharacterData>().OpenedCharacters.Contains("greenship"));
        // After a purchase the buy price is gone from the screen; without payment it stays.
        Assert.Equal(!paid, Run("screen").Contains("ShipBuyPrice"));
    }
}
