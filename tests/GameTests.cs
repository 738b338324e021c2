/*
 * Drives the game through a Host in xUnit tests. Each test feeds text lines to host.Run, parses
 * the status line returned by the last of them into key/value pairs, and asserts on those values
 * or on objects found through the engine. Level first picks Level1 from the main menu and runs one
 * "x1" line, so that its own lines act inside the level. The tests share static engine state such
 * as Engine.objects and Engine.Step, so the assembly attribute below turns off parallel runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host with its own scenes, types input lines and reads the status line.
public class GameTests
{
    /// <summary>
    /// A new host for each test, because xUnit builds a new GameTests instance for every fact.
    /// </summary>
    readonly Host host = new Host();

    Dictionary<string, string> Run(params string[] lines)
    {
        // Only the status from the last line is kept. Called with no lines at all, status stays
        // null and Regex.Matches throws.
        string status = null;
        foreach (var line in lines)
            status = host.Run(line);
        // Each match is a word key, '=', and then either a double-quoted value with its quotes
        // kept or a run of non-space characters. For example, velocity=0.00,0.00,5.00
        // discord="Slashing enemies" gives velocity → 0.00,0.00,5.00 and discord → "Slashing
        // enemies". A key repeated in one status makes ToDictionary throw.
        return Regex.Matches(status, "(\\w+)=(\"[^\"]*\"|\\S+)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
    }

    Dictionary<string, string> Level(params string[] lines) => Run(new[] { "MainMenu.ChooseLevel(Level1)", "x1" }.Concat(lines).ToArray());

    static float[] V(string value) => value.Split('@').Last().Split(',').Select(float.Parse).ToArray();

    /// <summary>
    /// Throws if no transform has that name, and returns the first one in FindObjectsOfType order
    /// if several do.
    /// </summary>
    static Transform Find(string name) => Object.FindObjectsOfType<Transform>().First(t => t.gameObject.name == name);

    [Fact]
    public void MoveAcceleratesRunsJumpsAndStops()
    {
        var s = Level("Vertical=1 x30");
        Assert.Equal("0.00,0.00,5.00", s["velocity"]);
        Assert.Equal("0.00,0.00,8.00", Run("LeftShift Vertical=1 x20")["velocity"]);
        s = Run("x20");
        Assert.Equal("0.00,0.00,0.00", s["velocity"]);
        // The precision argument 2 compares the height to 1 after rounding to two decimal places.
        Assert.Equal(1, V(s["player"])[1], 2);
        // Ten lines after Space, the player must be above 1.8; fifty more must bring it back to 1.
        Assert.True(V(Run("Space", "x10")["player"])[1] > 1.8f);
        Assert.Equal(1, V(Run("x50")["player"])[1], 2);
    }

    [Fact]
    public void CrouchSlideLowersPinsSpeedAndDecaysAfterRelease()
    {
        var s = Level("LeftControl Mouse0 x20");
        Assert.Equal("1", s["height"]);
        Assert.Equal("0.00,0.00,9.00", s["velocity"]);
        // The crouch-slide plus Mouse0 must leave the crate at its starting place, which the melee
        // test moves to 3.10.
        Assert.Equal("0.00,1.00,3.00", s["crate"]);
        s = Run("x3");
        Assert.Equal("2", s["height"]);
        // Three lines after release the height is back to 2, and the forward speed must still be
        // over 9 before it decays to zero.
        Assert.True(V(s["velocity"])[2] > 9);
        Assert.Equal("0.00,0.00,0.00", Run("x40")["velocity"]);
    }

    [Fact]
    public void SlidingIntoAnEnemyDamagesIt()
    {
        Assert.Equal("50", Level("MouseX=-45", "LeftControl x60")["normal"].Split('@')[0]);
    }

    [Fact]
    public void RoofKeepsThePlayerCrouchedUntilPastIt()
    {
        var s = Level("LeftControl x50", "x1");
        Assert.Equal("1", s["height"]);
        s = Run("x30");
        Assert.Equal("2", s["height"]);
        Assert.True(V(s["player"])[2] > 14);
    }

    [Fact]
    public void LookTurnsBodyPitchesCameraAndSwaysSword()
    {
        Level();
        var rest = Find("Sword").localPosition;
        Run("MouseX=45 MouseY=200 x5");
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        // With the inputs above, the player must face +x and the camera must point straight up.
        Assert.Equal(1, player.forward.x, 3);
        Assert.Equal(1, Find("Camera").forward.y, 3);
        // View values set an absolute direction: -45/+45 turns the player to face -z and levels
        // the camera.
        Run("ViewHorizontal=45 ViewVertical=-45");
        Assert.Equal(-1, player.forward.z, 3);
        Assert.Equal(0, Find("Camera").forward.y, 3);
        Run("x100", "MouseX=10 x3");
        // A small mouse turn must shift the sword sideways by more than 0.01. After 100 quiet
        // lines it must settle back to its rest x.
        Assert.True(Find("Sword").localPosition.x < rest.x - 0.01f);
        Run("x100");
        Assert.Equal(rest.x, Find("Sword").localPosition.x, 3);
        // At twice the frame rate the same mouse motion comes in halves and turns the body as far.
        Engine.Step = 0.01f;
        Run("MouseX=30 x2");
        Assert.Equal(1, player.forward.z, 3);
    }

    [Fact]
    public void MeleeHitsEnemyPushesCrateAndSwingsAtNothing()
    {
        Assert.Equal("0.00,1.00,3.10", Level("F", "x1")["crate"]);
        var s = Run("Horizontal=-1 x30", "x20", "MouseX=-45", "Mouse0", "x1");
        Assert.Equal("50", s["normal"].Split('@')[0]);
        // The second swing must make "normal" drop out of the status, and exactly one "Death
        // effect" object may exist afterwards.
        Assert.False(Run("Mouse0", "x1").ContainsKey("normal"));
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Death effect");
        Run("MouseX=-45", "Mouse0", "x1");
        // A single swing at the soldier must leave its leading figure at 100.
        Assert.Equal("100", Run("x1")["soldier"].Split('@')[0]);
    }

    [Fact]
    public void ThrownSwordReturnsFromSurfacesOnRecallAndPassesEnemies()
    {
        var s = Level("Mouse1");
        Assert.Equal("thrown", s["sword"]);
        // One line after the throw, one projectile must be counted. Fifteen lines later the sword
        // is shown again and none remain.
        Assert.Equal("1", Run("x1")["projectiles"]);
        s = Run("x15");
        Assert.Equal("shown", s["sword"]);
        Assert.Equal("0", s["projectiles"]);
        s = Run("MouseX=45", "Mouse1", "x40");
        // The second throw turned toward the enemies; after 40 lines "soldier" is gone from the
        // status while the sword is still out, until Mouse1 recalls it.
        Assert.False(s.ContainsKey("soldier"));
        Assert.Equal("thrown", s["sword"]);
        Assert.Equal("shown", Run("Mouse1")["sword"]);
    }

    [Fact]
    public void CrouchingRecallsTheThrownSword()
    {
        Level("Mouse1", "x2");
        var s = Run("LeftControl");
        Assert.Equal("shown", s["sword"]);
        Assert.Equal("0", s["projectiles"]);
    }

    [Fact]
    public void NormalEnemyFleesSoldierChasesAndStandingEnemyTurns()
    {
        Level("x40");
        Assert.Equal(1, Find("normal").forward.x, 2);
        var s = Run("Horizontal=-1 x50", "x20");
        Assert.True(V(s["normal"])[0] < -8);
        s = Run("Horizontal=1 x80", "x60");
        Assert.True(V(s["soldier"])[0] < 6.5f);
    }

    [Fact]
    public void MovingPlayerIsHitAndDiesBelowZeroBars()
    {
        var s = Level("Horizontal=1 x30", "x60");
        // Repeats forward, back and forward bursts for at most eight rounds until bars reaches -1.
        // The assert after the loop fails if it never does.
        for (int i = 0; i < 8 && s["bars"] != "-1"; i++)
            s = Run("Vertical=1 x5", "Vertical=-1 x10", "Vertical=1 x5");
        Assert.Equal("-1", s["bars"]);
        s = Run("x1");
        Assert.Equal("death", s["panels"]);
        Assert.Equal("None+visible", s["cursor"]);
        // Once dead, movement, look and attack input must leave the position and facing unchanged.
        Assert.Equal(s["player"], Run("Vertical=1 MouseX=9 Mouse0 x20")["player"]);
        Assert.Equal(1, GameObject.FindGameObjectWithTag("Player").transform.forward.z, 3);
    }

    [Fact]
    public void StandingPlayerTakesNoHit()
    {
        Assert.Equal("3", Level("Horizontal=1 x30", "x300")["bars"]);
    }

    [Fact]
    public void MainMenuChoosesLevelAndQuits()
    {
        var s = Run("x1");
        Assert.Equal("main", s["panels"]);
        Assert.Equal("None+visible", s["cursor"]);
        s = Level();
        Assert.Equal("Level1", s["scene"]);
        Assert.Equal("none", s["panels"]);
        Run("PauseMenu.backToMenu()", "x1");
        Assert.Single(Object.FindObjectsOfType<MainMenu>());
        Run("MainMenu.Quit()");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void PauseFreezesTimeResumesAndGoesBackToMenu()
    {
        var s = Level("Escape");
        Assert.Equal("pause", s["panels"]);
        Assert.Equal("0", s["time"]);
        Assert.Equal("None+visible", s["cursor"]);
        s = Run("x1", "Escape");
        Assert.Equal("none", s["panels"]);
        Assert.Equal("Locked", s["cursor"]);
        Assert.Equal("1", Run("x1", "Escape", "PauseMenu.resume()")["time"]);
        Assert.Equal("Menu", Run("PauseMenu.backToMenu()")["scene"]);
    }

    [Fact]
    public void PauseBlocksAttacks()
    {
        var s = Level("Escape", "x1", "Mouse0 Mouse1 MouseX=45", "x1", "Escape", "x5");
        Assert.Equal("0.00,1.00,3.00", s["crate"]);
        Assert.Equal("shown", s["sword"]);
        Assert.Equal(1, GameObject.FindGameObjectWithTag("Player").transform.forward.z, 3);
    }

    [Fact]
    public void OptionsListResolutionsAndSetVolumeFullscreenQualityAndSensitivity()
    {
        var dropdown = Object.FindObjectsOfType<OptionsMenu>()[0].resolutionDropdown;
        // The middle entry is expected to be selected at start.
        Assert.Equal(new[] { "1280 x 720 60Hz", "1920 x 1080 60Hz", "1920 x 1080 144Hz" }, dropdown.options);
        Assert.Equal(1, dropdown.value);
        var s = Run("OptionsMenu.setResolutions(2) OptionsMenu.SetVolume(0.5) OptionsMenu.SetFullscreen(false) OptionsMenu.SetQuality(3)");
        Assert.Equal("1920x1080@144", s["resolution"]);
        // The expected levels match 20·log10 of the slider value: 0.5 gives -6.02, shown as -6.0,
        // and 1 gives 0.0.
        Assert.Equal("-6.0", s["volume"]);
        Assert.Equal("False", s["fullscreen"]);
        Assert.Equal("3", s["quality"]);
        Assert.Equal("0.0", Run("OptionsMenu.SetVolume(1)")["volume"]);
        // The look status is X sensitivity, then Y sensitivity.
        Assert.Equal("50/70", Level("OptionsMenu.ChangeMouseXSensibility(50) OptionsMenu.ChangeMouseYSensibility(70)")["look"]);
    }

    [Fact]
    public void SensitivitySlidersDoNothingInTheMenu()
    {
        var options = Object.FindObjectsOfType<OptionsMenu>()[0];
        options.ChangeMouseXSensibility(50);
        options.ChangeMouseYSensibility(70);
        // Values set on the menu's options object before a level loads must not carry into it; the
        // level still shows the 2/2 default.
        Assert.Equal("2/2", Level()["look"]);
    }

    [Fact]
    public void FinishTriggerReturnsToMenu()
    {
        Assert.Equal("Menu", Level("Vertical=-1 x60")["scene"]);
    }

    [Fact]
    public void FullscreenAtStartAndToggledByKey()
    {
        Assert.Equal("True", Run("x1")["fullscreen"]);
        Assert.Equal("False", Run("F11")["fullscreen"]);
        // Each F11 press flips the flag, so the second press turns fullscreen back on.
        Assert.Equal("True", Run("x1", "F11")["fullscreen"]);
    }

    [Fact]
    public void DiscordPresenceStaysOneController()
    {
        var s = Level("PauseMenu.backToMenu()", "x1");
        Assert.Equal("\"Slashing enemies with my sword\"", s["discord"]);
        // Returning to the menu must not leave a second presence controller.
        Assert.Single(Object.FindObjectsOfType<DiscordController>());
    }

    [Fact]
    public void CloudDriftsAndJumpsBackAndSkyColourStays()
    {
        Assert.Equal("5.00", Level("x49")["cloud"]);
        // Sixty more lines must bring the cloud below 2, as it jumps back from its far point.
        Assert.True(float.Parse(Run("x60")["cloud"]) < 2);
        var sky = RenderSettings.ambientSkyColor;
        // The sky colour is blackened by hand, and one step must restore the value read before.
        RenderSettings.ambientSkyColor = new Color(0, 0, 0);
        Run("x1");
        Assert.Equal(sky, RenderSettings.ambientSkyColor);
    }
}
