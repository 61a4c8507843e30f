// Plays the game as the runner does, through its scenes, and checks what each feature shows.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game only through text lines handed to Runner.Play, then reads the
/// resulting scene state by tag or name and checks the returned screen text.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Runner.Begin resets the game before every
    /// test.
    /// </summary>
    public GameTests()
    {
        Runner.Begin();
    }

    /// <summary>
    /// Only the text from the last line is returned; earlier outputs are discarded, and with no
    /// lines the result is the empty seed. For example, Play("click Start", "") returns what the
    /// empty line printed.
    /// </summary>
    static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Runner.Play(line));
    /// <summary>
    /// Press("E", 2) gives E, "", E, "": four lines, each press followed by an empty line.
    /// </summary>
    static string[] Press(string key, int times) => Enumerable.Repeat(new[] { key, "" }, times).SelectMany(l => l).ToArray();
    /// <summary>
    /// First throws if no object has that name, so a missing object fails the test here.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static PlayerScript Player => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
    static Rigidbody2D Body(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Rigidbody2D>();
    static GameObject[] Waves => GameObject.FindGameObjectsWithTag("Bullet");

    // The red door's target stands at (6, 0), the blue door's at (-6, 0); the camera starts at (0, 0).
    const string AimRight = "mouse 760 300", AimLeft = "mouse 40 300";

    [Fact]
    public void MenuStartLoadsLevelOneWithItsHud()
    {
        Assert.StartsWith("Level_1 | 0/2 | Time: 0:0 | Power Used: 0 | 20Hz -- 60dB", Play("click Start", ""));
    }

    [Fact]
    public void MenuQuitEndsTheProgram()
    {
        Play("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WalkPushesAndTurnsThePlayerUpToMaxVelocity()
    {
        Assert.Contains("right", Play("click Start", "D x25"));
        // After 25 steps of held D the velocity must sit near its cap, not keep growing.
        Assert.InRange(Body("Player").velocity.x, 3.99f, 4.21f);
        Assert.True(Player.GetComponent<Animator>().GetBool("Walk"));
        Assert.Contains("left", Play("LeftArrow"));
        // An empty line holds no key, so Walk must turn off.
        Play("");
        Assert.False(Player.GetComponent<Animator>().GetBool("Walk"));
    }

    [Fact]
    public void SpaceJumpsFromTheGroundAndRocketJumpsInTheAir()
    {
        // Ground jump, 60 steps to land, a second ground jump, then 10 steps to still be airborne
        // for the asserts below.
        Play("click Start", "x5", "Space", "x60", "Space", "x10");
        Assert.True(Player.transform.position.y > 0.3f);
        Assert.Contains("Power Used: 0", Play("")); // landed, so a ground jump again
        // Space while airborne is a rocket jump, charging 50 power at the starting 60dB.
        Assert.Contains("Power Used: 50", Play("Space", ""));
        Assert.True(Body("Player").velocity.y > 5f);
        Assert.True(Find("Booster").GetComponent<Animator>().GetBool("IsRocketJump"));
        Play("x20");
        Assert.False(Find("Booster").GetComponent<Animator>().GetBool("IsRocketJump"));
    }

    [Fact]
    public void QAndETuneTheWaveOneStepAPress()
    {
        // Holding E for five steps still moves one step, from 20Hz to 120Hz.
        Assert.Contains("| 120Hz -- 60dB", Play("click Start", "E x5", ""));
        // With LeftShift held, E and Q change the dB instead of the Hz.
        Assert.Contains("| 120Hz -- 10dB", Play("LeftShift E"));
        Assert.Contains("| 120Hz -- 1dB", Play("LeftShift Q", ""));
        // Both values follow from the amp, which is now 1dB.
        Assert.Equal(14f, Player.jumpCost, 3);
        Assert.Equal(350f, Player.rocketJumpForce, 3);
    }

    [Fact]
    public void FreqStaysWithin20To20000()
    {
        // Q at the lower bound leaves 20Hz.
        Assert.Contains("| 20Hz", Play("click Start", "Q"));
        Player.freq = 19950f;
        // One step up from 19950 is clamped to 20000.
        Assert.Contains("| 20000Hz", Play("E"));
    }

    [Fact]
    public void Fire1SendsAWaveFromTheMuzzleChargedOnce()
    {
        Play("click Start", AimRight, "x2", "Fire1", "", "");
        GameObject wave = Assert.Single(Waves);
        Assert.True(wave.GetComponent<Rigidbody2D>().velocity.x > 9f);
        Assert.Equal(4.92f, wave.transform.localScale.x, 3); // 5 at amp 60, less one shrink
        Assert.True(GameObject.FindGameObjectWithTag("Gun").GetComponent<Animator>().GetBool("Fire"));
        Assert.Contains("Power Used: 50", Play("x10"));
        float angle = GameObject.FindGameObjectWithTag("Gun").GetComponent<GunScript>().gunAngle;
        Play("A");
        // Turning left mirrors the gun, so its rotation becomes 180 minus its aim angle.
        Assert.Equal(180f - angle, GameObject.FindGameObjectWithTag("Gun").transform.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void ShotAndRocketJumpAreRefusedBelowJumpCost()
    {
        Play("click Start", "x2");
        // 40 is below the cost of 50 at 60dB, so the shot and rocket jump must both be refused.
        Player.powerMeter = 40f;
        // The first Space is a ground jump, which is free; the second comes in the air and is
        // refused.
        Play(AimRight, "Fire1", "", "Space", "x10", "Space", "x2");
        Assert.Empty(Waves);
        Assert.Contains("Power Used: 0", Play(""));
        Assert.False(Find("Booster").GetComponent<Animator>().GetBool("IsRocketJump"));
    }

    [Fact]
    public void PowerRefillsUpTo100ButNotWhilePaused()
    {
        Play("click Start", "x50");
        Assert.InRange(Player.powerMeter, 55f, 60f);
        // The bar shrinks by 49 units at empty; for example, at 57 power offsetMax.x is (1 - 0.57)
        // * -49 = -21.07.
        Assert.Equal((1f - Player.powerMeter / 100f) * -49f, Find("PowerBar").GetComponent<Image>().rectTransform.offsetMax.x, 3);
        Play("Escape", "x10");
        float paused = Player.powerMeter;
        Play("x50");
        Assert.Equal(paused, Player.powerMeter);
        Player.powerMeter = 100f;
        // Resuming at a full meter must leave it capped at 100.
        Play("Escape", "x20");
        Assert.Equal(100f, Player.powerMeter);
    }

    [Fact]
    public void HudShowsTimeAmpIconAndWaveLooper()
    {
        string shown = Play("click Start", "x50", "E", "", "LeftShift E", "LeftShift Q", "");
        Assert.Contains("Time: 0:1", shown);
        Assert.Contains("amp 33.3x14.6", shown);
        Assert.Contains("looper 0.32 0.28", shown);
        // Speed is 0.3 * Lerp(0.1, 1, 120/20000) = 0.3 * 0.1054, about 0.0316.
        Assert.Equal(0.3f * Mathf.Lerp(0.1f, 1f, 120f / 20000f), Find("WaveLooper").GetComponent<WaveLooperScript>().speed, 5);
    }

    [Fact]
    public void DoorsPassOnlyTheirBand()
    {
        // The 20Hz wave is outside the red band.
        Play("click Start", AimRight, "x2", "Fire1", "x15");
        Assert.Empty(Waves); // destroyed by the red door
        Play(AimLeft, "x300", "Fire1", "x15");
        GameObject stopped = Assert.Single(Waves); // stopped by the blue door
        Assert.Equal(0f, stopped.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(stopped.GetComponent<Animator>().GetBool("Hit"));
        Play("x16");
        Assert.Empty(Waves);
        // 125 presses raise the frequency into the blue door's band, so its target counts.
        Assert.Contains("1/2", Play(Press("E", 125).Concat(new[] { "x300", "Fire1", "x30" }).ToArray()));
    }

    [Theory]
    [InlineData(2500f, "1/2")]
    [InlineData(5500f, "1/2")]
    [InlineData(2499f, "0/2")]
    public void RedDoorBandEdges(float freq, string count)
    {
        Play("click Start", AimRight, "x2");
        Player.freq = freq;
        Assert.StartsWith("Level_1 | " + count, Play("Fire1", "x40"));
    }

    [Fact]
    public void HittingEveryTargetShowsVictoryAndStopsTime()
    {
        Assert.Contains("1/2", Play(new[] { "click Start" }.Concat(Press("E", 25)).Concat(new[] { AimRight, "x200", "Fire1", "x30" }).ToArray()));
        string shown = Play(Press("E", 100).Concat(new[] { AimLeft, "x300", "Fire1", "x30" }).ToArray());
        Assert.Contains("2/2", shown);
        Assert.Matches(@"\| Time: 0:\d+ / Power Used: 100 \|", shown); // the victory panel
        // Once the victory panel is up, Escape no longer opens the pause panel.
        Assert.DoesNotContain("Paused", Play("Escape", "", "Escape", "", "Escape"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void EscapePausesAndThePanelsButtonsWork()
    {
        Assert.Contains("Paused", Play("click Start", "x60", "Escape"));
        Assert.Equal(0f, Time.timeScale);
        // While paused, Fire1 fires nothing, and Escape resumes.
        Assert.DoesNotContain("Paused", Play("Fire1", "", "Escape", "x3"));
        Assert.Empty(Waves); // no shot while paused
        Play("", "Escape");
        Assert.DoesNotContain("Paused", Play("click Resume"));
        Assert.Equal(1f, Time.timeScale);
        Play("Escape");
        Assert.StartsWith("Level_1 | 0/2 | Time: 0:0 | Power Used: 0 |", Play("click Restart", ""));
        Play("Escape");
        Assert.StartsWith("MainMenu", Play("click Menu"));
    }

    [Fact]
    public void LandingFromARocketJumpCrashes()
    {
        string shown = Play("click Start", "x5", "Space", "x12", "Space", "x100");
        // The shown speed is relVel times 5, rounded; for example, relVel 4 shows 20mph.
        Assert.Contains("breakneck speed of " + Mathf.RoundToInt(Player.relVel * 5) + "mph / ouch...", shown);
        Assert.Contains("/ Power Used: 50", shown);
        Assert.True(Player.relVel >= 3.8f);
        Assert.DoesNotContain("Paused", Play("Escape"));
        Assert.StartsWith("Level_1 | 0/2 | Time: 0:0 |", Play("click Restart", ""));
    }

    [Fact]
    public void ALandingCrashesAtDeadVelocityAndNotJustUnder()
    {
        // A threshold of 100 is too high to crash, so this run only measures the landing speed.
        // Just above it survives and equal to it dies, so the crash test counts equality.
        float landing = Jump(100f).relVel;
        Assert.False(Jump(landing + 0.001f).isDead);
        Assert.True(Jump(landing).isDead);
    }

    /// <summary>
    /// Calls Runner.Begin itself so that several jumps in one test each start from a fresh game.
    /// </summary>
    static PlayerScript Jump(float deadVelocity)
    {
        Runner.Begin();
        Play("click Start", "x5");
        Player.deadVelocity = deadVelocity;
        Play("Space", "x60");
        return Player;
    }

    [Fact]
    public void CameraFollowsThePlayerAndFire2DrivesItTowardTheMouse()
    {
        // Fire2 held with the mouse at the left edge must push the camera body left.
        Play("click Start", "Fire2 mouse 0 300 x10");
        Assert.True(Body("MainCamera").velocity.x < -0.5f);
        Play("Fire2 x140");
        Assert.InRange(Camera.main.transform.position.x, -5.5f, -4f); // Update pulls it back once 5 away
        Play("x250");
        Assert.InRange(Camera.main.transform.position.x, -2f, -1.5f); // let go, the body follows the player back to distX
    }

    [Fact]
    public void AWaveLeavingTheScreenIsDestroyed()
    {
        Play("click Start", "mouse 400 600", "x2", "Fire1", "");
        GameObject wave = Assert.Single(Waves);
        Play("x30");
        // A destroyed object compares equal to null, yet the reference still reads its last
        // transform, which the next assert uses.
        Assert.True(wave == null);
        Assert.True(wave.transform.position.y > 5f && wave.transform.localScale.x > 1f); // left, not shrunk away
    }

    [Fact]
    public void OneGameControllerSurvivesSceneLoads()
    {
        GameController first = GameController.instance;
        Play("click Start", "");
        // Loading the level keeps the same controller rather than adding a second one.
        Assert.Same(first, GameController.instance);
        Assert.Single(Engine.objects, o => o.GetComponent<GameController>() != null);
    }
}
