// One test a job of the sandbox, each through the start's own scene and input lines. At camera size
// 10 (after scroll=-1) a world unit is 30 pixels and pixel 400,300 is the origin.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds a fresh Scene, which takes the previous scene's live objects out. It then feeds
/// input lines as the program would and checks positions, velocities, settings and console text.
/// Helpers read only live objects, so the prefab and deleted particles never count. Scene, Input,
/// Camera.main, Screen and Console are static and shared, so parallel runs are turned off.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Unlike the program, Play catches nothing, so a word that throws fails the test.
    /// </summary>
    static Scene Play(params string[] lines)
    {
        var scene = new Scene();
        foreach (string line in lines)
            scene.Run(line);
        return scene;
    }

    /// <summary>
    /// In the order particles went live, so index 0 is the first one created.
    /// </summary>
    static Particle[] Particles => Object.FindObjectsOfType<Particle>();

    static float Gap() => Vector2.Distance(Particles[0].transform.position, Particles[1].transform.position);

    /// <summary>
    /// Compares exact floats on grid positions and throws unless exactly one arrow matches.
    /// </summary>
    static ElectricFieldDirection Arrow(float x, float y) =>
        Object.FindObjectsOfType<ElectricFieldDirection>().Single(a => a.transform.position.x == x && a.transform.position.y == y);

    /// <summary>
    /// Points Console at a fresh writer and returns whatever the action wrote.
    /// </summary>
    static string Log(Action action)
    {
        var log = new StringWriter();
        Console.SetOut(log);
        action();
        return log.ToString();
    }

    [Fact]
    public void ElectromagneticForcePullsUnlikeAndPushesLikeCharges()
    {
        // Zooms to size 10 and presses C. The simulation stays paused until PausedToggle=off, so
        // both particles can be placed first.
        string start = "scroll=-1 C StrongNuclearForceToggle=off CoulombConstantField=2 TimeScaleField=0.5";
        // Pixels 370 and 430 are world x -1 and 1, two units apart.
        Play(start, "ParticleCreateChargeField=-1 370,300 Mouse0", "ParticleCreateChargeField=1 430,300 Mouse0", "PausedToggle=off");
        // k q1 q2 / r^2 x Time along the 2 units between them, x Time again into velocity.
        Assert.Equal(0.25f, Particles[0].Velocity.x, 4);
        // Unlike charges close the gap, while like charges (both default charge 1) widen it.
        Assert.True(Gap() < 2);
        Play(start, "370,300 Mouse0", "430,300 Mouse0", "PausedToggle=off");
        Assert.True(Gap() > 2);
        Play(start, "370,300 Mouse0", "430,300 Mouse0", "ElectroMagenticToggle=off PausedToggle=off");
        Assert.Equal(2, Gap(), 3);
        // With the first particle made with the flag off, it is the one pushed and the second
        // keeps zero velocity.
        Play(start, "ParticleCreateElectroMagneticForceActive=off 370,300 Mouse0", "ParticleCreateElectroMagneticForceActive=on 430,300 Mouse0", "PausedToggle=off");
        Assert.True(Particles[0].Velocity.x < 0);
        Assert.Equal(0, Particles[1].Velocity.x);
        // Two particles on the same point for three frames must give no NaN or infinity.
        Play(start, "400,300 Mouse0", "400,300 Mouse0", "PausedToggle=off *3");
        Assert.All(Particles, p => Assert.True(float.IsFinite(p.transform.position.x) && float.IsFinite(p.Velocity.x)));
    }

    [Fact]
    public void StrongNuclearForcePullsAt1Point7AndPushesAt0Point5()
    {
        string start = "scroll=-1 C ParticleCreateChargeField=0 ElectroMagenticToggle=off StrongNuclearForceMuliplierField=0.01 TimeScaleField=0.1";
        // Pixel 451 is (451/800*2-1)*40/3 = 1.7 units; pixel 415 is 0.5 units.
        Play(start, "400,300 Mouse0", "451,300 Mouse0", "PausedToggle=off");
        // -400 x multiplier x Time along the 1.7 units between them, x Time again into velocity.
        Assert.Equal(0.068f, Particles[0].Velocity.x, 4);
        Assert.True(Particles[1].Velocity.x < 0);
        Play(start, "400,300 Mouse0", "415,300 Mouse0", "PausedToggle=off");
        Assert.True(Particles[0].Velocity.x < 0 && Particles[1].Velocity.x > 0);
        Play(start, "400,300 Mouse0", "ParticleCreateStrongNuclearForceActive=off 451,300 Mouse0", "PausedToggle=off");
        Assert.Equal(0, Particles[0].Velocity.x);
        Assert.True(Particles[1].Velocity.x < 0);
    }

    [Fact]
    public void BordersStopParticles()
    {
        // Forces of ±1000 drive both particles past the default width of 10, where they are held
        // at x 10 and -10 with zero velocity.
        Play("scroll=-1 C ParticleCreateForceXField=1000", "400,300 Mouse0", "ParticleCreateForceXField=-1000 400,330 Mouse0", "PausedToggle=off");
        Assert.Equal(new[] { 10f, -10f }, Particles.Select(p => p.transform.position.x));
        Assert.All(Particles, p => Assert.Equal(0, p.Velocity.x));
    }

    [Fact]
    public void PStartsAndStopsTheSimulation()
    {
        // Three paused frames leave the particle at x 0.
        Scene scene = Play("scroll=-1 C ParticleCreateForceXField=1", "400,300 Mouse0", "*3");
        Assert.Equal(0, Particles[0].transform.position.x);
        Assert.True(scene.Settings.PauseIcon.gameObject.activeSelf);
        scene.Run("P");
        scene.Run("");
        Assert.False(scene.Settings.Paused);
        Assert.False(scene.Settings.PauseIcon.gameObject.activeSelf);
        Assert.True(Particles[0].transform.position.x > 0);
    }

    [Fact]
    public void SettingsPanelSetsTheUniverseAndLogsBadText()
    {
        // A width of 3 and height of 4 give a background of 6 by 8, and the downward force holds
        // the particle at y -4.
        Scene scene = Play("scroll=-1 C UniverseWidthField=3 UniverseHeightField=4 ParticleCreateForceYField=-1000", "400,300 Mouse0", "PausedToggle=off");
        Assert.Equal(new Vector3(6, 8, 0), scene.Settings.UniverseBackground.localScale);
        Assert.Equal(-4, Particles[0].transform.position.y);
        Assert.Equal(0, Particles[0].Velocity.y);
        // An unparsable setting is logged, not thrown, and later input still works.
        Assert.Contains("FormatException", Log(() => scene.Run("CoulombConstantField=abc")));
        scene.Run("V");
        Assert.True(scene.Player.DeleteModeActive.isOn);
    }

    [Fact]
    public void ArrowsFollowTheField()
    {
        // One particle at the origin, then one more frame. Arrows at (5,0) and (0,5) point 0 and
        // 90 degrees, and the first is 10 long.
        Play("scroll=-1 C", "400,300 Mouse0", "");
        Assert.Equal(0, Arrow(5, 0).transform.eulerAngles.z, 3);
        Assert.Equal(90, Arrow(0, 5).transform.eulerAngles.z, 3);
        Assert.Equal(10, Arrow(5, 0).VFX.localScale.x, 3);
    }

    [Fact]
    public void CreateModeSpawnsFromThePanel()
    {
        Scene scene = Play("scroll=-1 C", "ParticleCreateMassField=5");
        Player player = scene.Player;
        Assert.True(player.ParticleCreateMenu.activeSelf && player.CursorVFX.gameObject.activeSelf);
        // N, R and E each reset mass to 1 and set charge to 0, 1 and -1.
        foreach ((string key, string charge) in new[] { ("N", "0"), ("R", "1"), ("E", "-1") })
        {
            scene.Run(key);
            Assert.Equal(("1", charge), (player.ParticleCreateMassField.text, player.ParticleCreateChargeField.text));
        }
        scene.Run("");
        // Pixel 430,330 is world (1,1); the strong force flag off shows as
        // FreezeStrongNuclearForce true.
        scene.Run("ParticleCreateChargeField=2 ParticleCreateMassField=3 ParticleCreateForceXField=0.5 ParticleCreateStrongNuclearForceActive=off 430,330 Mouse0");
        Particle particle = Particles.Single();
        Assert.Equal(1, particle.transform.position.x, 3);
        Assert.Equal(1, particle.transform.position.y, 3);
        Assert.Equal((3f, 2, 0.5f, true, false), (particle.Mass, particle.Charge, particle.Force.x, particle.FreezeStrongNuclearForce, particle.FreezeElectroMagneticForce));
        Assert.Equal("Positive", particle.gameObject.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Equal("Negative", player.CursorVFX.sprite.name);
        // A further click at world x about 6.7 adds no particle.
        scene.Run("600,300 Mouse0");
        Assert.Single(Particles);
    }

    [Fact]
    public void DeleteModeRemovesAClickedParticle()
    {
        Scene scene = Play("scroll=-1 C", "400,300 Mouse0", "C", "400,300 Mouse0");
        Assert.Single(Particles);
        scene.Run("V");
        scene.Run("");
        Assert.Equal("Delete", scene.Player.CursorVFX.sprite.name);
        Assert.Contains("Clicked", Log(() => scene.Run("400,300 Mouse0")));
        Assert.Empty(Particles);
        // With no particles left, the arrow's length is 0.
        Assert.Equal(0, Arrow(5, 0).VFX.localScale.x);
    }

    [Fact]
    public void CameraZoomsAndPansInsideTheUniverse()
    {
        Scene scene = Play("scroll=-1", "W");
        Assert.Equal(10, Camera.main.orthographicSize);
        // A single W frame moves the camera up 0.2, and sixty more hold it at y 10.
        Assert.Equal(0.2f, Camera.main.transform.position.y, 4);
        scene.Run("W *60");
        Assert.Equal(10, Camera.main.transform.position.y);
        scene.Run("scroll=5");
        Assert.Equal(1, scene.Player.Zoom);
        Assert.Equal(1, Camera.main.orthographicSize);
        // On a 2:1 screen the right edge is twice the camera size right of its centre.
        Screen.width = 1200;
        scene.Run("1200,300");
        // Screen is static, so the width is restored before later tests.
        Screen.width = 800;
        Assert.Equal(2, scene.Player.Cursor.position.x, 3);
    }

    [Fact]
    public void OutlineIsTwiceTheUniverse()
    {
        // Without scroll or C, the red outline is twice the 3 by 4 universe.
        Scene scene = Play("UniverseWidthField=3 UniverseHeightField=4");
        Assert.Contains("RGBA(1, 0, 0, 1) wire cube at (0, 0, 0), size (6, 8, 0)", Log(scene.Show));
    }
}
