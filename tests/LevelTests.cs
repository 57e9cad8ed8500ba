/*
 * Drive the level scene through Host: each test loads scene 1, reaches LevelManager.Instance, and
 * advances the game with Host.Play, given seconds or Host.Frame for a single frame, until the
 * state it checks is reached. The physics stub moves bodies but finds no contacts, so the tests
 * make contacts themselves with Hit, Touch or a direct OnCollisionStay2D message, and set
 * velocities by hand. Begin and the level field share state: a test that loaded the scene itself
 * stores the manager in level first, so that Begin only plays on through the countdown.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class LevelTests : EngineTest
{
    /// <summary>
    /// xUnit builds a new LevelTests for each test, so this starts null every time; null tells
    /// Begin the scene is not loaded yet.
    /// </summary>
    LevelManager level;

    // The level, loaded unless it is, once its countdown has ended
    Vehicle Begin()
    {
        // A test that has loaded the scene itself sets level first, so Begin does not load the
        // scene a second time.
        if (level == null)
        {
            Host.LoadScene(1);
            level = LevelManager.Instance;
        }
        while (!level.active) Host.Play(Host.Frame);
        return level.vehicle;
    }

    [Fact]
    public void SpawnsTheVehicleAboveTheSpawnerAndCountsDownToActive()
    {
        Host.LoadScene(1);
        level = LevelManager.Instance;
        Vehicle vehicle = level.vehicle;
        // The vehicle is placed straight above the spawner, raised by its own height.
        Assert.Equal(Find<VehicleSpawner>().transform.position + new Vector3(0, vehicle.height, 0), vehicle.transform.position);
        Text number = Named("Number").GetComponent<Text>();
        var shown = new List<string>();
        while (!level.active)
        {
            Host.Play(Host.Frame);
            // The Number text keeps one value for many frames and is empty between counts, so only
            // non-empty changes are recorded, giving 3, 2, 1, GO! once each.
            if (number.text != "" && shown.LastOrDefault() != number.text) shown.Add(number.text);
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        // By the time the level becomes active, the camera has reached the vehicle's height.
        Assert.Equal(vehicle.transform.position.y, Camera.main.transform.position.y);
        Host.Play(Host.Frame);
        // One frame after the countdown ends, the Counter object is gone.
        Assert.Null(Find<Counter>());
    }

    [Fact]
    public void PedalRampsTheMotorAndTheLevelTracksDistancePitchAndFlyingTime()
    {
        Vehicle vehicle = Begin();
        WheelJoint2D wheel = vehicle.GetComponent<WheelJoint2D>();
        vehicle.active = true;
        // Stub bodies keep their velocity every step, so at 5 units a second the vehicle moves
        // about 5 units along x in the next second.
        vehicle.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        Host.Play(1);
        Assert.InRange(wheel.motor.motorSpeed, -700, -100);
        // distance is the whole part of the vehicle's x; for example, x 5.7 gives 5.
        Assert.Equal((int)vehicle.transform.position.x, level.distance);
        Assert.Equal(0.75f, vehicle.GetComponent<AudioSource>().pitch, 3);
        // With no ground contact reported, the whole second counts as flying time, about 1.
        Assert.InRange(level.flyingTime, 0.9f, 1.1f);
        // A single Hit on the ground does not stop the count, which goes on to about 2.
        Hit(vehicle.gameObject, Named("Ground"), 1);
        Host.Play(1);
        Assert.InRange(level.flyingTime, 1.9f, 2.1f);

        // A stay contact on the back wheel is what stops it: the flying time then holds for the
        // next 1.5 s.
        Named("WheelBack").SendMessage("OnCollisionStay2D", new Collision2D(Named("Ground").GetComponent<Collider2D>()));
        float flying = level.flyingTime;
        Host.Play(1.5f);
        Assert.Equal(flying, level.flyingTime);
        // The motor speed grows more negative while the pedal is held, and after 2.5 s it is at
        // -750 or beyond.
        Assert.True(wheel.motor.motorSpeed <= -750);
        vehicle.active = false;
        // Three seconds after release, the motor has ramped back to exactly zero.
        Host.Play(3);
        Assert.Equal(0, wheel.motor.motorSpeed);
    }

    [Fact]
    public void QuickPressAndReleaseEndsWithTheMotorAtZero()
    {
        Host.LoadScene(1);
        Vehicle vehicle = LevelManager.Instance.vehicle;
        // The pedal is pressed before the countdown has been played through, unlike the tests that
        // use Begin.
        vehicle.active = true;
        Host.Play(0.5f);
        vehicle.active = false;
        Host.Play(4);

        // Every wheel joint must end at zero, not only the first.
        foreach (WheelJoint2D wheel in vehicle.GetComponents<WheelJoint2D>())
            Assert.Equal(0, wheel.motor.motorSpeed);
    }

    [Fact]
    public void StandingStillCountsThreeTwoOneAndEndsTheGame()
    {
        Vehicle vehicle = Begin();
        Text end = level.endCounterText;
        // Standing still for 1.5 s shows 3 on the end counter; any speed, here 1 unit a second,
        // hides it again within a frame.
        Host.Play(1.5f);
        Assert.Equal((true, "3"), (end.enabled, end.text));
        vehicle.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
        Host.Play(Host.Frame);
        Assert.False(end.enabled);

        vehicle.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        var shown = new List<string>();
        while (!level.gameOver)
        {
            Host.Play(Host.Frame);
            // Each value is kept once, giving 3, 2, 1 before gameOver becomes true.
            if (end.enabled && shown.LastOrDefault() != end.text) shown.Add(end.text);
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        // The counter is hidden again 1.3 s after the game is over.
        Host.Play(1.3f);
        Assert.False(end.enabled);
    }

    [Fact]
    public void FinishCompletesTheLevelUnlessTheGameIsOver()
    {
        Vehicle vehicle = Begin();
        // Reaching the finish is ignored while gameOver is set, and it completes the level once
        // gameOver is cleared.
        level.gameOver = true;
        Touch(vehicle.gameObject, Named("Finish"));
        Assert.False(level.completed);
        level.gameOver = false;
        Touch(vehicle.gameObject, Named("Finish"));
        Assert.True(level.completed);
    }

    [Fact]
    public void HardLandingBreaksTheVehicleUpWithSlowMotionAndTheCrashSound()
    {
        Vehicle vehicle = Begin();
        // An impact of 5 leaves the vehicle whole but spawns a PartHit effect; an impact of 8
        // crushes it and ends the game.
        Hit(vehicle.gameObject, Named("Ground"), 5);
        Assert.False(vehicle.crushed);
        Assert.NotNull(Named("PartHit(Clone)"));
        Host.Play(0.25f);

        Hit(vehicle.gameObject, Named("Ground"), 8);
        Assert.True(vehicle.crushed && level.gameOver);
        Assert.False(vehicle.GetComponent<WheelJoint2D>().enabled || Named("Hood").GetComponent<FixedJoint2D>().enabled);
        Ragdoll driver = vehicle.pRagdoll;
        Assert.False(driver.stickArmLeft.enabled || driver.stickArmRight.enabled);
        Body head = driver.stickHead.GetComponent<Body>();
        // The loose head gets layer 9 and sorting order 3, and its first bone gets order 4.
        Assert.Equal((9, 3, 4), (head.gameObject.layer, head.GetComponent<SpriteRenderer>().sortingOrder, head.bones[0].GetComponent<SpriteRenderer>().sortingOrder));
        // GetIgnoreCollision checks the pair in either order, so this holds whichever order Crash
        // registered it in.
        Assert.True(Physics2D.GetIgnoreCollision(head.GetComponent<Collider2D>(), vehicle.GetComponent<Collider2D>()));
        // After the crash the camera follows the driver's head.
        Assert.Same(driver.stickHead, Find<Camera2DFollow>().target);
        Assert.NotNull(Named("Sparks(Clone)"));
        AudioSource sound = SoundManager.Instance.audioComponent;
        // The crash sound plays at pitch 0.5 and time runs at a quarter of its speed, while the
        // vehicle's own sound stops.
        Assert.Equal(("Crash", true, 0.5f, 0.25f), (sound.clip.name, sound.isPlaying, sound.pitch, Time.timeScale));
        Assert.False(vehicle.GetComponent<AudioSource>().isPlaying);
        Host.Play(4.1f);
        // After 4.1 s slow motion has ended and time runs at 1 again.
        Assert.Equal((1f, false), (Time.timeScale, level.slowMo));
    }

    [Fact]
    public void CrashAfterGameOverOnlySilencesTheVehicle()
    {
        Vehicle vehicle = Begin();
        // When the game is already over, Crash marks the vehicle crushed and silences it, but it
        // keeps the joints and leaves time at normal speed.
        level.gameOver = true;
        vehicle.Crash(true);
        Assert.True(vehicle.crushed);
        Assert.False(vehicle.GetComponent<AudioSource>().isPlaying);
        Assert.True(vehicle.GetComponent<WheelJoint2D>().enabled);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FuelIsPickedOnceWithARisingFadingPopup()
    {
        Vehicle vehicle = Begin();
        vehicle.active = true;
        DriveTo(vehicle.gameObject, 8);
        GameObject fuel = Named("Fuel");
        // Two touches add fuel only once: 10, not 20.
        Touch(fuel, Named("Hood"));
        Touch(fuel, Named("Hood"));
        Assert.Equal(10, level.fuel);
        Assert.NotNull(Named("CoinPick(Clone)"));
        // Assert.False on the object passes once it is destroyed, through UnityEngine.Object's
        // bool conversion; here that happens within two frames.
        Host.Play(Host.Frame * 2);
        Assert.False(fuel);

        Text popup = Find<PopupText>().GetComponent<Text>();
        Assert.Equal("+10", popup.text);
        float y = popup.transform.position.y, alpha = popup.color.a;
        Host.Play(0.3f);
        // Over 0.3 s the popup rises and fades; 0.4 s later it is destroyed.
        Assert.True(popup.transform.position.y > y && popup.color.a < alpha);
        Host.Play(0.4f);
        Assert.False(popup);
    }

    [Fact]
    public void FuelIsNotPickedByABrokenOffPartADetachedBodyOrOnceTheLevelIsOver()
    {
        Vehicle vehicle = Begin();
        GameObject fuel = Named("Fuel");
        // A Hood whose FixedJoint2D is disabled counts as broken off and picks nothing. A detached
        // head picks nothing, and neither does any touch once the level is completed.
        Named("Hood").GetComponent<FixedJoint2D>().enabled = false;
        Touch(fuel, Named("Hood"));
        Body head = vehicle.pRagdoll.stickHead.GetComponent<Body>();
        head.detached = true;
        Touch(fuel, head.gameObject);
        level.completed = true;
        Touch(fuel, vehicle.gameObject);
        Assert.Equal(0, level.fuel);

        level.completed = false;
        head.detached = false;
        // The rejected touches leave the fuel in place, so the reattached head still picks 10.
        Touch(fuel, head.gameObject);
        Assert.Equal(10, level.fuel);
    }

    [Fact]
    public void ButtonPressedOnceByTheVehicleTurnsAndMovesThePlatform()
    {
        Vehicle vehicle = Begin();
        GameObject button = Named("ButtonPlatform");
        Transform platform = Named("Platform").transform;
        // A touch by the ground leaves the button unrotated; a w of 1 is the identity rotation.
        Touch(button, Named("Ground"));
        Assert.Equal(1f, button.transform.localRotation.w);

        Touch(button, vehicle.gameObject);
        // The vehicle's touch tilts the button to -30 degrees about z. The check compares the z
        // component to 5 decimals.
        Assert.Equal(Quaternion.Euler(new Vector3(0, 0, -30)).z, button.transform.localRotation.z, 5);
        Host.Play(1.1f);
        // 1.1 s later the platform has risen to about 8 and stopped.
        Assert.InRange(platform.position.y, 7.8f, 8.2f);
        Assert.Equal(0, platform.GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void SelfActiveReturningPlatformShuttles()
    {
        Host.LoadScene(1);
        var platform = Find<MovingPlatform>();
        // Host.Set writes the named private fields, so the platform moves by itself and returns
        // from each end.
        Host.Set(platform, "selfActive", true);
        Host.Set(platform, "returning", true);
        var ends = new List<float>();
        // Over 180 frames, every frame spent stopped records the height clamped to the 3 to 8
        // range, so both ends must appear.
        for (int frame = 0; frame < 180; frame++)
        {
            Host.Play(Host.Frame);
            if (platform.GetComponent<Rigidbody2D>().velocity.y == 0) ends.Add(Mathf.Clamp(platform.transform.position.y, 3, 8));
        }
        Assert.Contains(ends, y => y > 7.8f);
        Assert.Contains(ends, y => y < 3.2f);

        while (platform.GetComponent<Rigidbody2D>().velocity.y == 0) Host.Play(Host.Frame);
        // Activate, called while the platform is moving, stops it where it is, and it stays there
        // for the next second.
        platform.Activate();
        float stoppedAt = platform.transform.position.y;
        Host.Play(1);
        Assert.Equal(stoppedAt, platform.transform.position.y);
    }

    [Fact]
    public void SelfActiveStoneIsPushedOnceTheLevelIsActiveAndCrashesTheVehicle()
    {
        Host.LoadScene(1);
        level = LevelManager.Instance;
        Stone stone = Find<Stone>();
        // A second of countdown does not push the stone; it waits for the level to become active.
        Host.Play(1);
        Assert.False(stone.activated);
        // level is already set, so Begin only plays out the countdown.
        Vehicle vehicle = Begin();
        Host.Play(Host.Frame);
        // One frame after the level turns active, the stone moves at 20 along x.
        Assert.Equal(20, stone.GetComponent<Rigidbody2D>().velocity.x);

        // Once the hood is broken off by disabling its joint, a stone hit on it no longer crushes
        // the vehicle; a hit on the vehicle body still does.
        Named("Hood").GetComponent<FixedJoint2D>().enabled = false;
        Hit(stone.gameObject, Named("Hood"), 1);
        Assert.False(vehicle.crushed);
        Hit(stone.gameObject, vehicle.gameObject, 1);
        Assert.True(vehicle.crushed);
    }

    [Fact]
    public void TorchStartedByThePlayerOnItsButtonCyclesFlamesOnAndOff()
    {
        Vehicle vehicle = Begin();
        ParticleSystem flames = Named("Flames").GetComponent<ParticleSystem>();
        Assert.False(flames.isPlaying);
        // The driver's head presses the button, and the flames start at once.
        Touch(Named("ButtonTorch"), vehicle.pRagdoll.stickHead.gameObject);
        var states = new List<bool> { flames.isPlaying };
        // Sampled after 2.1 s, then a further 3 s, then a further 2 s, the flames read off, on,
        // off.
        foreach (float wait in new[] { 2.1f, 3f, 2f })
        {
            Host.Play(wait);
            states.Add(flames.isPlaying);
        }
        Assert.Equal(new[] { true, false, true, false }, states);
    }

    [Fact]
    public void RopeLinksItsSegmentsBetweenTheBodiesAndDrawsThem()
    {
        Begin();
        Rope rope = Find<Rope>();
        DistanceJoint2D[] links = rope.GetComponentsInChildren<DistanceJoint2D>();
        // The four links form a chain: jointTarget's joint holds the first link, each link holds
        // the next, and the last holds connectedTarget. Each link keeps distance 1, and the first
        // has mass 0.125.
        Assert.Equal(4, links.Length);
        Assert.Same(links[0].GetComponent<Rigidbody2D>(), rope.jointTarget.GetComponent<DistanceJoint2D>().connectedBody);
        for (int i = 0; i < 3; i++)
            Assert.Same(links[i + 1].GetComponent<Rigidbody2D>(), links[i].connectedBody);
        Assert.Same(rope.connectedTarget, links[3].connectedBody);
        Assert.All(links, link => Assert.Equal(1f, link.distance));
        Assert.Equal(0.125f, links[0].GetComponent<Rigidbody2D>().mass);

        // Within 0.1 s the drawn line's point at index 5 follows the moved connectedTarget.
        rope.connectedTarget.transform.position = new Vector3(31, 2, 0);
        Host.Play(0.1f);
        Assert.Equal(new Vector3(31, 2, 0), rope.GetComponent<LineRenderer>().GetPosition(5));
    }

    [Fact]
    public void GroundBuildsItsLineColliderAndMeshFromTheEdgePoints()
    {
        Begin();
        GameObject ground = Named("Ground");
        Vector2[] points = ground.GetComponent<EdgeCollider2D>().points;
        LineRenderer line = ground.GetComponent<LineRenderer>();
        Assert.Equal(points.Length, line.positionCount);
        Assert.Equal((Vector3)points[2], line.GetPosition(2));
        // The polygon collider gets the same points as the edge collider.
        Assert.Equal(points, ground.GetComponent<PolygonCollider2D>().points);
        Mesh mesh = ground.GetComponent<MeshFilter>().mesh;
        Assert.Equal(points.Length, mesh.vertices.Length);
        // A polygon of n points triangulates into n - 2 triangles of 3 indices each, so 10 points
        // give 24.
        Assert.Equal((points.Length - 2) * 3, mesh.triangles.Length);
    }

    [Fact]
    public void TutorialPausesOnceSlidesTheHandAndResumes()
    {
        Vehicle vehicle = Begin();
        GameObject tutor = Named("Tutor");
        Transform hand = tutor.transform.Find("Hand");
        Assert.False(hand.gameObject.activeSelf);
        // The first touch pauses time and sound and shows the hand.
        Touch(tutor, vehicle.gameObject);
        Assert.Equal((0f, 0f, true), (Time.timeScale, AudioListener.volume, hand.gameObject.activeSelf));
        PlayerData.Instance.tutor = true;
        // LoadData reads the saved value back over the in-memory true, which shows that the touch
        // saved tutor as false.
        PlayerData.Instance.LoadData();
        Assert.False(PlayerData.Instance.tutor);

        // Two seconds later play resumes, the hand is hidden, and it has slid to an x between 8.9
        // and 9.
        Host.Play(2);
        Assert.Equal((1f, 1f, false), (Time.timeScale, AudioListener.volume, hand.gameObject.activeSelf));
        Assert.InRange(hand.position.x, 8.9f, 9f);
        // Even with the flag set in memory again, a second touch no longer pauses the game.
        PlayerData.Instance.tutor = true;
        Touch(tutor, vehicle.gameObject);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HangingNpcThatCanClingSpawnsARagdollHoldingTheVehicleUntilTheCrash()
    {
        Vehicle vehicle = Begin();
        Ragdoll npc = Named("Hanging").GetComponent<Ragdoll>();
        // With canCling false, the hit spawns no ragdoll.
        npc.canCling = false;
        Hit(vehicle.gameObject, npc.stickHead.gameObject, 3);
        Assert.False(vehicle.ragdollSpawner.hasStick);

        npc.canCling = true;
        Hit(vehicle.gameObject, npc.stickHead.gameObject, 3);
        Ragdoll clinger = vehicle.ragdollSpawner.ragdoll.GetComponent<Ragdoll>();
        // With canCling true, a ragdoll appears at the spawner with both arms joined to the
        // vehicle's body, until Crash releases them.
        Assert.Equal(vehicle.ragdollSpawner.transform.position, clinger.transform.position);
        Assert.Same(vehicle.GetComponent<Rigidbody2D>(), clinger.stickArmLeft.connectedBody);
        Assert.Same(vehicle.GetComponent<Rigidbody2D>(), clinger.stickArmRight.connectedBody);
        vehicle.Crash(true);
        Assert.False(clinger.stickArmLeft.enabled || clinger.stickArmRight.enabled);
    }

    /// <summary>
    /// Signed area of triangle abc, half the cross product of ab and ac, positive when
    /// counter-clockwise: (0,0), (1,0), (0,1) give 1 * 1 / 2 = 0.5.
    /// </summary>
    static float Area(Vector2 a, Vector2 b, Vector2 c) { return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2; }

    [Fact]
    public void TriangulatorCoversAConcavePolygonInEitherWindingAndNeedsThreePoints()
    {
        // An L shape, counter-clockwise as listed, with area 4 * 1 + 1 * 2 = 6.
        var shape = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 1), new Vector2(1, 1), new Vector2(1, 3), new Vector2(0, 3) };
        foreach (Vector2[] polygon in new[] { shape, shape.Reverse().ToArray() })
        {
            int[] t = new Triangulator(polygon).Triangulate();
            // Six points give 4 triangles, so 12 indices.
            Assert.Equal(12, t.Length);
            float[] areas = Enumerable.Range(0, 4).Select(i => Area(polygon[t[3 * i]], polygon[t[3 * i + 1]], polygon[t[3 * i + 2]])).ToArray();
            // Whichever winding goes in, every triangle comes out clockwise with negative area,
            // and together they cover exactly -6.
            Assert.All(areas, area => Assert.True(area < 0));
            Assert.Equal(-6f, areas.Sum(), 3);
        }
        // Fewer than three points give no triangles.
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 0) }).Triangulate());
    }
}
