/*
 * Exercises level mechanics on normal levels 4, 5 and 29: zones, star boxes, the door button, the
 * laser, the pipe, the moving platform, water and the hint maker. Start seeds prefs that mark the
 * given levels as passed with 3 stars, then clears the log so log counts start from zero. Tests
 * fire trigger, leave and collide commands by object name and step time with waits or single
 * frames. They then check positions, component fields, sound lines and text. Clean finishes most
 * tests by requiring no host exceptions and no exception text in the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MechanicsTests
{
    /// <summary>
    /// Each level n becomes "LevelStar_Normal_n": 3. With no levels, the file holds an empty
    /// object.
    /// </summary>
    static void Start(params int[] passed)
    {
        Play.Start(d => File.WriteAllText(Path.Combine(d, "prefs.json"),
            "{" + string.Join(",", passed.Select(l => "\"LevelStar_Normal_" + l + "\": 3")) + "}"));
        Play.ClearLog();
    }

    /// <summary>
    /// The text is regex-escaped, so parentheses such as those in (Clone) are counted literally.
    /// </summary>
    static int Count(string text) => Regex.Matches(Play.Log, Regex.Escape(text)).Count;
    static Vector3 Pos(string name) => Play.Find(name).transform.position;
    static Color Theme(int i) => Controller.Instance.themeMaterials[i].color;
    /// <summary>
    /// Keeps the colour and sets alpha to 0.5, the tint expected on zone areas.
    /// </summary>
    static Color Half(Color c) => new Color(c.r, c.g, c.b, 0.5f);

    /// <summary>
    /// Compares x and y to two decimal places and ignores z.
    /// </summary>
    static void Near(float x, float y, Vector3 p) { Assert.Equal(x, p.x, 2); Assert.Equal(y, p.y, 2); }

    static void Clean()
    {
        Assert.Empty(Host.Exceptions);
        Assert.DoesNotContain("Exception:", Play.Log);
    }

    [Fact] // Zone types: colours by type (theme for normal), wrong type never counts, dead zone destroys its type.
    public void ZonesActOnTheirTypeOnly()
    {
        // Seeds levels 28 and 4, the ones before levels 29 and 5 opened below.
        Start(28, 4);
        Play.OpenLevel(GameMode.normal, 29);
        // ZoneArea takes theme 1 and Zone2Area takes theme 0, each at half alpha.
        Assert.Equal(Half(Theme(1)), Play.Get<SpriteRenderer>("ZoneArea").color);
        Assert.Equal(Half(Theme(0)), Play.Get<SpriteRenderer>("Zone2Area").color);
        // Each box is placed in the other type's zone. After 1.5 s, past the one-second wait,
        // nothing has popped and the count stays 0/2.
        Play.Do("trigger StarBox Zone2Area", "trigger StarBox2 ZoneArea", "wait 1.5");
        Assert.Equal(0, Count("plays pop"));
        Assert.True(Play.Active("StarBox") && Play.Active("StarBox2"));
        Assert.Equal("0/2", Play.Text("TotalMassText"));

        Play.Do("press GameUI Back", "wait 1");
        Play.OpenLevel(GameMode.normal, 5);
        Assert.Equal(Theme(0), Play.Get<SpriteRenderer>("DeadZoneSprite").color);
        Play.ClearLog();
        // A block is destroyed at once, with the destroy sound and an explosion placed at (0,
        // 0.8).
        Play.Do("trigger DeadZone Block");
        Assert.False(Play.Active("Block"));
        Assert.Equal(1, Count("SFX plays destroy"));
        Near(0, 0.8f, Pos("Explode(Clone)"));
        // A star box is destroyed too, by 0.2 s later, making the second destroy sound.
        Play.Do("trigger DeadZone StarBox2", "wait 0.2");
        Assert.False(Play.Active("StarBox2"));
        Assert.Equal(2, Count("SFX plays destroy"));
        Clean();
    }

    [Fact] // A star box pops after a second in its zone; leaving resets the wait; the last box ends the level.
    public void StarBoxPopsAfterASecondInItsZone()
    {
        Start(3);
        Play.OpenLevel(GameMode.normal, 4);
        // The box spends 0.5 s inside, leaves, then 1 s passes. The wait was reset, so nothing
        // pops.
        Play.Do("trigger StarBox ZoneArea", "wait 0.5", "leave StarBox ZoneArea", "wait 1");
        Assert.Equal(0, Count("plays pop"));
        // 0.9 s after entering again is still short of a second; 0.2 s more passes it.
        Play.Do("trigger StarBox ZoneArea", "wait 0.9");
        Assert.Equal(0, Count("plays pop"));
        Play.Do("wait 0.2");
        Assert.Equal(1, Count("SFX plays pop"));
        Assert.True(Play.Active("StarPopUp(Clone)"));
        Assert.Equal("1/2", Play.Text("TotalMassText"));
        // Half a second after popping, the box is gone, but the level is not finished while the
        // second box remains.
        Play.Do("wait 0.5");
        Assert.False(Play.Active("StarBox"));
        Assert.False(Play.Active("ResultPanel"));
        Play.Do("trigger StarBox2 Zone2Area", "wait 2");
        Assert.Equal("2/2", Play.Text("TotalMassText"));
        Assert.True(Play.Active("ResultPanel"));
        Clean();
    }

    [Fact] // The door button acts on the first block or star box only, once.
    public void DoorButtonOpensTheDoorOnce()
    {
        Start(4);
        Play.OpenLevel(GameMode.normal, 5);
        // A wall does not press the button.
        Play.Do("collide DoorButton Wall");
        Assert.Equal(0, Count("plays button2"));
        Assert.True(Play.Get<Collider2D>("Door").enabled);
        // Two bodies touch in the same frame, but only the first counts, so button2 plays once and
        // the door opens once.
        Play.Do("collide DoorButton Block", "collide DoorButton StarBox2", "frames 1");
        Assert.Equal(1, Count("SFX plays button2"));
        Assert.Equal("Active", Play.Get<Animator>("DoorButton").lastTrigger);
        Assert.Equal("Open", Play.Get<Animator>("Door").lastTrigger);
        Assert.False(Play.Get<Collider2D>("Door").enabled);
        Clean();
    }

    [Fact] // The laser bounces to the star box (which pops), ends where the path ends, and stops at its bounce limit.
    public void LaserBouncesUpToItsLimit()
    {
        Start(4);
        Play.OpenLevel(GameMode.normal, 5);
        LineRenderer line = Play.Get<LineRenderer>("Laser");
        // The beam has three points: the origin, one bounce at (-1, 2.1), and the end at the star
        // box (0.3, 3.4), where the smoke sits.
        Assert.Equal(3, line.positionCount);
        Near(-1, 2.1f, line.positions[1]);
        Near(0.3f, 3.4f, line.positions[2]);
        Near(0.3f, 3.4f, Pos("Smoke(Clone)"));
        // The box pops after about a second in the beam. By 1.5 s it is gone and the beam stops at
        // the bounce point with two points.
        Play.Do("wait 1");
        Assert.Equal(1, Count("SFX plays pop"));
        Assert.Equal("1/2", Play.Text("TotalMassText"));
        Play.Do("wait 0.5");
        Assert.Equal(2, line.positionCount);
        Near(-1, 2.1f, Pos("Smoke(Clone)"));

        // Moving and turning the laser by hand gives a path with more bounces, capped at four
        // points with the smoke at the last one.
        Transform laser = Play.Find("Laser").transform;
        laser.position = new Vector3(-0.9f, -2.55f, 0);
        laser.localEulerAngles = new Vector3(0, 0, -80);
        Play.Do("frames 1");
        Assert.Equal(4, line.positionCount);
        Assert.Equal(line.positions[3], Pos("Smoke(Clone)"));
        Clean();
    }

    [Fact] // The pipe's stream reaches the first collider on its ray and its blade turns by its power.
    public void PipeStreamStretchesToTheFirstCollider()
    {
        Start(4);
        Play.OpenLevel(GameMode.normal, 5);
        BoxCollider2D stream = Play.Get<BoxCollider2D>("Pipe");
        // The stream reaches the first collider at length 4.3. Its box collider is centred at half
        // that length, offset 2.15.
        Assert.Equal(4.3f, stream.size.x, 2);
        Assert.Equal(2.15f, stream.offset.x, 2);
        // Particle lifetime here is 0.86, which is 4.3 × 0.2.
        Assert.Equal(0.86f, Play.Get<ParticleSystem>("Light").startLifetime, 2);
        float angle = Play.Find("Blade").transform.localEulerAngles.z;
        Play.Do("frames 1");
        // One frame turns the blade by 10 degrees; both sides are wrapped at 360.
        Assert.Equal((angle + 10) % 360, Play.Find("Blade").transform.localEulerAngles.z % 360, 2);

        // A box placed in the ray shortens the stream to 2.1 with offset 1.05. Destroying the box
        // brings back 4.3.
        Play.Find("StarBox2").transform.position = new Vector3(0, -0.5f, 0);
        Play.Do("frames 1");
        Assert.Equal(2.1f, stream.size.x, 2);
        Assert.Equal(1.05f, stream.offset.x, 2);
        Play.Do("trigger DeadZone StarBox2", "wait 0.2");
        Assert.Equal(4.3f, stream.size.x, 2);
        Clean();
    }

    [Fact] // The platform waits half a second, loops its way points carrying its load, and Stop halts it.
    public void PlatformLoopsItsPathUntilStopped()
    {
        Start(4);
        // The level is selected from its button. At 0.45 s the platform is still at its start
        // (1.5, 0.2).
        Play.Do("press LevelButton(Clone)#5 Select", "wait 0.45");
        Near(1.5f, 0.2f, Pos("Platform"));
        Play.Do("wait 0.2");
        Vector3 at = Pos("Platform");
        Assert.NotEqual(1.5f, at.x, 2);
        // The carried object stays at the platform's position.
        Near(at.x, at.y, Pos("Carried"));
        float min = at.x, max = at.x;
        // Over 40 frames x covers 1.1 to 2.3, and the platform ends back at the sampled point.
        for (int i = 0; i < 40; i++)
        {
            Play.Do("frames 1");
            min = Math.Min(min, Pos("Platform").x);
            max = Math.Max(max, Pos("Platform").x);
        }
        Near(at.x, at.y, Pos("Platform"));
        Assert.Equal(1.1f, min, 1);
        Assert.Equal(2.3f, max, 1);
        // Stop halts the platform and its load alike.
        Play.Do("press Platform Stop");
        at = Pos("Platform");
        Play.Do("wait 0.5");
        Near(at.x, at.y, Pos("Platform"));
        Near(at.x, at.y, Pos("Carried"));
        Clean();
    }

    [Fact] // Water: a plastic box floats with drag, leaving restores the drag; a wooden one rises.
    public void StarBoxInWater()
    {
        Start(4);
        Play.OpenLevel(GameMode.normal, 5);
        Rigidbody2D body = Play.Get<Rigidbody2D>("StarBox2");
        // A plastic box in water gets drag 3 and gravity 0.
        Play.Do("trigger StarBox2 Water");
        Assert.Equal((3f, 0f), (body.drag, body.gravityScale));
        Play.Do("leave StarBox2 Water");
        // Leaving restores drag 0 and angular drag 0.05.
        Assert.Equal((0f, 0.05f), (body.drag, body.angularDrag));
        // Sets the private mat field to Wood by reflection. Entering the water then gives gravity
        // -1, so the box rises.
        typeof(StarBox).GetField("mat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Play.Get<StarBox>("StarBox2"), BlockMaterial.Wood);
        Play.Do("trigger StarBox2 Water");
        Assert.Equal(-1f, body.gravityScale);
        Clean();
    }

    [Fact] // Leaving the level at once (Retry, Back) is clean, and every start reuses the laser's one sparkle.
    public void LeavingAtOnceReusesTheSparkle()
    {
        Start(4);
        // Runs three rounds of selecting level 5, retrying and going back, with short waits
        // between.
        for (int i = 0; i < 3; i++) Play.Do("press LevelButton(Clone)#5 Select", "wait 0.2", "press GameUI Retry", "wait 0.2", "press GameUI Back", "wait 1");
        // Inactive children are included, and still only one Smoke clone exists under the effect
        // manager.
        Assert.Equal(1, Play.Find("EffectManager").GetComponentsInChildren<Transform>(true).Count(t => t.name == "Smoke(Clone)"));
        Clean();
    }

    [Fact] // Hint maker: V starts "LEVEL n", the drag places its points, C stops.
    public void HintMakerPlacesANewHint()
    {
        Start(4);
        Play.OpenLevel(GameMode.normal, 5);
        // V creates a child named LEVEL 5 at index 1 of HintMaker. The swipe's start and end
        // become its two points.
        Play.Do("key V", "swipe -1 2 1.5 2.5");
        Transform hint = Play.Find("HintMaker").transform.GetChild(1);
        Assert.Equal("LEVEL 5", hint.name);
        Assert.True(hint.gameObject.activeInHierarchy);
        Near(-1, 2, hint.GetChild(0).position);
        Near(1.5f, 2.5f, hint.GetChild(1).position);
        // After C, a new swipe leaves both points where they were.
        Play.Do("key C", "swipe 2 3 2 -2");
        Near(-1, 2, hint.GetChild(0).position);
        Near(1.5f, 2.5f, hint.GetChild(1).position);
        Clean();
    }
}
