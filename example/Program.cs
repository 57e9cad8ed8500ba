// The start: it does the engine's part. It builds the menu and a level from the game's classes, as
// their scene files would hold them (blank placeholders where art would be), plays the player's
// pedal and the physics' contacts, and prints what the game then shows.
using System;
using System.IO;
using System.Text.Json;
using Assets.Scripts.Common;
using Game;
using Interface;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the scenes the game's scripts expect and acts for the physics in them. DriveTo moves a
/// vehicle, and Touch and Hit send the trigger and collision messages its scripts handle.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// x and y are world coordinates, not offsets from the parent. WheelBack lies at (-1, -0.5)
    /// from its car only because each car is built at the origin.
    /// </summary>
    public static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Places the object on its parent's position, or at the origin when there is no parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        return Make(name, parent, parent == null ? 0 : parent.transform.position.x, parent == null ? 0 : parent.transform.position.y, components);
    }

    /// <summary>
    /// Each effect is a lone ParticleSystem object, named so that Main can find its copies later,
    /// such as HitEffect(Clone) and Smoke(Clone).
    /// </summary>
    static GameObject Effect(string name) { return Host.Prefab(Make(name, null, typeof(ParticleSystem))); }

    // GameData with the vehicle to choose, the interface's words and sounds, and the camera.
    static void Common()
    {
        var data = Make("GameData", null, typeof(GameData)).GetComponent<GameData>();
        // Index 0 is the menu and 1 the level, the same order in which Main registers the scenes.
        data.levels = new[] { "Menu", "Level1" };
        var jeep = Car<Vehicle>("Jeep");
        // The spawner sits 2 units above the jeep. Its prefab field is private, so Host.Set fills
        // it by name. Copies of this Clinger prefab later appear as Clinger(Clone).
        var spawner = Make("RagdollSpawner", jeep, 0, 2, typeof(RagdollSpawner));
        Host.Set(spawner.GetComponent<RagdollSpawner>(), "ragdollPrefab", Host.Prefab(Stickman("Clinger", null, "NPC").gameObject));
        // The jeep is the only entry, so selectedVehicle's default of 0 indexes it.
        data.vehiclesPrefabs = new[] { Host.Prefab(jeep) };
        Make("LocalizationManager", null, typeof(LocalizationManager));
        var sound = Make("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        Host.Set(sound, "clickSound", new AudioClip { name = "Click" });
        Host.Set(sound, "crashSound", new AudioClip { name = "Crash" });
        // Camera.main looks for an enabled camera with this tag.
        Make("Camera", null, 0, 0, typeof(Camera), typeof(Camera2DFollow)).tag = "MainCamera";
    }

    // A closed ground line with a hill, and the Finish near its end.
    static void Ground(float length)
    {
        var ground = Make("Ground", null, typeof(EdgeCollider2D), typeof(PolygonCollider2D), typeof(LineRenderer), typeof(MeshFilter), typeof(Game.Ground));
        ground.tag = "Ground";
        // The surface runs flat from x -10 to 20, rises to a hill of height 2 at x 22 and falls
        // back at 24, runs flat to length, then drops to -5 and runs back under.
        ground.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-10, 0), new Vector2(20, 0), new Vector2(22, 2), new Vector2(24, 0),
            new Vector2(length, 0), new Vector2(length, -5), new Vector2(-10, -5) };
        // The Finish stands 5 units before the end: at x 30 in the menu (length 35) and at x 55 in
        // the level (length 60).
        Make("Finish", null, length - 5, 0, typeof(BoxCollider2D)).tag = "Finish";
    }

    // A stickman with stick arms and two body parts, each drawn by a bone.
    public static Ragdoll Stickman(string name, GameObject parent, string tag)
    {
        var ragdoll = Make(name, parent, typeof(Ragdoll)).GetComponent<Ragdoll>();
        ragdoll.stickArmLeft = Make("ArmLeft", ragdoll.gameObject, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        ragdoll.stickArmRight = Make("ArmRight", ragdoll.gameObject, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        // Both parts take the given tag, Player for the driver and NPC otherwise. stickHead is set
        // on every pass, so it ends on Head, the second part.
        foreach (string part in new[] { "Torso", "Head" })
        {
            var body = Make(part, ragdoll.gameObject, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Body));
            body.tag = tag;
            // Each part's bones array holds one child whose SpriteRenderer stands for its drawing.
            body.GetComponent<Body>().bones = new[] { Make(part + "Bone", body, typeof(SpriteRenderer)) };
            ragdoll.stickHead = body.transform;
        }
        return ragdoll;
    }

    // A vehicle: two wheel joints and wheels, a cabin, a hood on a joint, and its driver.
    static GameObject Car<T>(string name) where T : MonoBehaviour
    {
        // The two WheelJoint2D components sit on the body itself. GetComponent<WheelJoint2D>
        // returns one of them, and that is the motor DriveTo and Main read.
        var car = Make(name, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(WheelJoint2D), typeof(WheelJoint2D), typeof(T));
        car.tag = "Vehicle";
        T script = car.GetComponent<T>();
        // centerOfMass and cabin are filled by field name through Host.Set.
        Host.Set(script, "centerOfMass", Make("CenterOfMass", car).transform);
        Host.Set(script, "cabin", Make("Cabin", car, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>());
        // The wheels are placed 1 unit behind and ahead of the car and 0.5 below it, in world
        // coordinates.
        Make("WheelBack", car, -1, -0.5f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(WheelContact));
        Make("WheelFront", car, 1, -0.5f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(WheelContact));
        // The hood carries the Vehicle tag like the body. VehiclePart.Awake stores its
        // FixedJoint2D as the joint, and Main reads whether that joint is enabled after a crash.
        Make("Hood", car, 1, 0.2f, typeof(BoxCollider2D), typeof(FixedJoint2D), typeof(VehiclePart)).tag = "Vehicle";
        Stickman("Driver", car, "Player").driver = true;
        return car;
    }

    /// <summary>
    /// Gives the first GameObject whose Transform has this name, or null when none does. Copies
    /// made by Instantiate carry "(Clone)" after the name, so Main asks for names such as
    /// HitEffect(Clone).
    /// </summary>
    public static GameObject Named(string name) { return Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), t => t.name == name) is Transform t ? t.gameObject : null; }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    // The saved player data, decrypted as PlayerData reads it
    public static string SavedData()
    {
        // All seven arguments must match the ones the data was encrypted with, or the JSON that
        // Saved parses does not come back.
        return Crypto.Decrypt(PlayerPrefs.GetString("PlayerData"), "PASSWORD_HERE", "SALT_HERE", "SHA1", 2, "IV_16_CHARS_HERE", 256);
    }

    // The physics' part: the vehicle rolls at its wheels' motor speed until it reaches x.
    public static void DriveTo(GameObject car, float x)
    {
        // The loop stops once the car's x reaches the target, or after at most 3600 frames, so a
        // car that never moves cannot keep it running.
        for (int frame = 0; frame < 3600 && car.transform.position.x < x; frame++)
        {
            // The speed is negated, so the car gains x only while motorSpeed is negative: a
            // motorSpeed of -1000 gives 10 units a second along x. y is held at 0, and only one
            // WheelJoint2D's motor is read.
            car.GetComponent<Rigidbody2D>().velocity = new Vector2(-car.GetComponent<WheelJoint2D>().motor.motorSpeed / 100, 0);
            Host.Play(Host.Frame);
        }
    }

    /// <summary>
    /// Sends OnTriggerEnter2D to target's scripts with other's collider, as if other had entered
    /// target's trigger. The order of the arguments decides whose handler runs:
    /// Touch(Named("Tutor"), car) runs the tutor's, and Touch(car, Named("Finish")) runs the
    /// vehicle's.
    /// </summary>
    public static void Touch(GameObject target, GameObject other) { target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>()); }

    /// <summary>
    /// Sends OnCollisionEnter2D to target with one contact at its position and a relative velocity
    /// of speed straight down. Main uses 3 for a light hit, 6 for a hard hit in the menu and 8 for
    /// a crash landing in the level.
    /// </summary>
    public static void Hit(GameObject target, GameObject other, float speed)
    {
        var contact = new ContactPoint2D(target.transform.position, new Vector2(0, -speed));
        target.SendMessage("OnCollisionEnter2D", new Collision2D(other.GetComponent<Collider2D>(), contact));
    }

    /// <summary>
    /// The common objects plus the menu-only managers, the canvas panels Main opens and closes, and
    /// a DemoVehicle on a ground 35 long.
    /// </summary>
    public static void Menu()
    {
        Common();
        Make("PlayerData", null, typeof(PlayerData));
        Make("MusicManager", null, typeof(AudioSource), typeof(MusicManager));
        Make("Analytics", null, typeof(GoogleAnalyticsV3));
        Make("MovingHand", null, typeof(MovingHand));
        var canvas = Make("Canvas", null, typeof(Canvas));
        Make("Fade", canvas, typeof(Image), typeof(FadeController));
        var blood = Make("BloodButton", canvas, typeof(Image), typeof(Button), typeof(BloodButton));
        Make("Label", blood, typeof(Text));
        var confirm = Make("ConfirmPanel", canvas, typeof(ConfirmPanel));
        // ConfirmPanel's Yes button goes into its YesButton field by name; Main checks whether Yes
        // is active for each cost.
        Host.Set(confirm.GetComponent<ConfirmPanel>(), "YesButton", Make("Yes", confirm, typeof(Button)).GetComponent<Button>());
        Make("ExitPanel", canvas, typeof(Animator), typeof(ExitPanel));
        var bar = Make("Bar", canvas, typeof(Image), typeof(BarIndicator));
        // Main's value of 42 is shown against this maxValue of 100.
        bar.GetComponent<BarIndicator>().maxValue = 100;
        Make("Value", bar, typeof(Text));
        Ground(35);
        var demo = Car<DemoVehicle>("DemoVehicle");
        // The DemoVehicle's effect fields are filled by name, as the Vehicle's are in Car.
        Host.Set(demo.GetComponent<DemoVehicle>(), "hitEffect", Effect("HitEffect"));
        Host.Set(demo.GetComponent<DemoVehicle>(), "crashEffects", new[] { Effect("Smoke") });
    }

    /// <summary>
    /// Along a ground 60 long, the objects stand in the order the vehicle reaches them: tutor at x
    /// 5, fuel at 10 and 14, buttons at 18 and 24, rope at 30, hanging NPC at 34, stone at 45 and
    /// Finish at 55. Main drives to each in turn.
    /// </summary>
    public static void Level()
    {
        Common();
        var level = Make("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
        level.coinPickEffect = Effect("CoinPick");
        level.partHitEffect = Effect("PartHit");
        level.crashEffects = new[] { Effect("Smoke"), Effect("Sparks") };
        level.fuelPickText = Host.Prefab(Make("PopupText", null, typeof(RectTransform), typeof(Text), typeof(PopupText)));
        var canvas = Make("Canvas", null, typeof(Canvas));
        // Countdown watches the Text on the child named Number; the Counter object itself has no
        // Text.
        Make("Number", Make("Counter", canvas, typeof(RectTransform), typeof(Counter)), typeof(Text));
        level.endCounterText = Make("EndCounter", canvas, typeof(Text)).GetComponent<Text>();
        level.endCounterText.enabled = false;
        Make("VehicleSpawner", null, 0, 1, typeof(VehicleSpawner));
        Ground(60);
        Make("Fuel", null, 10, 1, typeof(BoxCollider2D), typeof(Fuel));
        Make("Fuel", null, 14, 1, typeof(BoxCollider2D), typeof(Fuel));
        var platform = Make("Platform", null, 20, 3, typeof(Rigidbody2D), typeof(MovingPlatform));
        // The end position is 5 units straight above the platform's start at (20, 3).
        Host.Set(platform.GetComponent<MovingPlatform>(), "endPosition", new Vector3(20, 8, 0));
        var torch = Make("Torch", null, 26, 1, typeof(Torch));
        Make("Flames", torch, typeof(ParticleSystem));
        // Each button is named "Button" plus its target's name, giving ButtonPlatform and
        // ButtonTorch, which Main looks up by name. Both get an endAngle of -30.
        foreach (var (x, target) in new[] { (18f, platform), (24f, torch) })
        {
            var button = Make("Button" + target.name, null, x, 0, typeof(BoxCollider2D), typeof(ButtonTrigger)).GetComponent<ButtonTrigger>();
            button.target = target;
            Host.Set(button, "endAngle", -30f);
        }
        // Four elements between the anchor at (30, 6) and the end 4 units below at (30, 2); Main
        // prints the joints and line points found under the Rope afterward.
        var rope = Make("Rope", null, 30, 6, typeof(LineRenderer), typeof(Rope)).GetComponent<Rope>();
        rope.elements = 4;
        rope.jointTarget = Make("RopeAnchor", null, 30, 6, typeof(Rigidbody2D), typeof(DistanceJoint2D)).GetComponent<Rigidbody2D>();
        rope.connectedTarget = Make("RopeEnd", null, 30, 2, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
        rope.jointPrefab = Host.Prefab(Make("RopeSegment", null, typeof(Rigidbody2D), typeof(DistanceJoint2D)));
        Make("Stone", null, 45, 1, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Stone));
        Ragdoll npc = Stickman("Hanging", null, "NPC");
        // The stickman is built at the origin and only then moved to x 34, beside the path, where
        // it hangs and can cling.
        npc.transform.position = new Vector3(34, 2, 0);
        npc.canCling = npc.hanging = true;
        var tutor = Make("Tutor", null, 5, 0, typeof(BoxCollider2D), typeof(Tutor));
        // The tutor's trigger is at x 5. Its hand starts 2 units above, at (5, 2), and its endPos
        // (9, 2) lies 4 units ahead of that.
        Host.Set(tutor.GetComponent<Tutor>(), "hand", Make("Hand", tutor, 5, 2).transform);
        Host.Set(tutor.GetComponent<Tutor>(), "endPos", new Vector3(9, 2, 0));
    }
}

/// <summary>
/// Plays the two scenes as a player would and prints what each step leaves in the game's state.
/// </summary>
static class Program
{
    static void Say(string line) { Console.WriteLine(line); }

    static string Saved(string field)
    {
        // GetProperty throws KeyNotFoundException when the saved JSON has no such top-level field.
        return JsonDocument.Parse(SavedData()).RootElement.GetProperty(field).ToString();
    }

    /// <summary>
    /// Steps frames until the Counter sets LevelManager.active. Each non-empty Number text is
    /// printed once, however many frames it stays. Named gives null when no Number exists, and ?.
    /// then skips the check.
    /// </summary>
    static void Countdown()
    {
        string shown = null;
        while (!LevelManager.Instance.active)
        {
            Text number = Named("Number")?.GetComponent<Text>();
            if (number != null && number.text != shown && number.text != "") Say("countdown: " + (shown = number.text));
            Host.Play(Host.Frame);
        }
        Say("level active");
    }

    static int Main()
    {
        // Points PlayerPrefs at a temporary file and deletes it, so each run starts with no saved
        // data. This must come before any PlayerPrefs read, because the keys are kept from the
        // first read.
        string prefs = Path.Combine(Path.GetTempPath(), "example-playerprefs.json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        File.Delete(prefs);
        // These are the build indexes that LoadScene takes below and GetActiveScene reports.
        Host.RegisterScene(0, Scenes.Menu);
        Host.RegisterScene(1, Scenes.Level);

        Say("== The menu");
        Host.LoadScene(0);
        Host.Play(Host.Frame);
        Image fade = Find<FadeController>().GetComponent<Image>();
        Say($"fade-in starts: alpha {fade.color.a:F2}; music playing {MusicManager.Instance.audioComponent.isPlaying}");
        var demo = Find<DemoVehicle>().gameObject;
        // The demo vehicle drives past x 8, takes a light hit at speed 3, then at x 12 a hard one
        // at 6, then reaches the Finish at x 30.
        DriveTo(demo, 8);
        Say($"fade-in done: alpha {fade.color.a:F2}; demo vehicle at x {demo.transform.position.x:F1}");
        Hit(demo, Named("Ground"), 3);
        Say($"ground hit: hit effect shown {Named("HitEffect(Clone)").activeSelf}; time scale {Time.timeScale}");
        DriveTo(demo, 12);
        Hit(demo, Named("Ground"), 6);
        Say($"hard hit: hand shown {Find<MovingHand>() != null}; camera on {Find<Camera2DFollow>().target.name}; time scale {Time.timeScale}");
        DriveTo(demo, 30);
        Touch(demo, Named("Finish"));
        Say($"finish: fading out, wheels' motor braking from {demo.GetComponent<WheelJoint2D>().motor.motorSpeed:F0}; hit effect shown {Named("HitEffect(Clone)") != null}");
        // Up to 600 frames until the old demo vehicle is gone; a destroyed UnityEngine.Object
        // tests false, which ends the loop once the menu has loaded again.
        for (int frame = 0; frame < 600 && demo; frame++) Host.Play(Host.Frame);
        Say($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex} loaded again: new demo vehicle {Find<DemoVehicle>() != null}; alpha {Find<FadeController>().GetComponent<Image>().color.a:F2}");
        Host.Play(0.1f);

        BloodButton blood = Find<BloodButton>();
        Text label = blood.GetComponentInChildren<Text>();
        Say($"blood button: {label.text}, {blood.GetComponent<Image>().color}");
        blood.onBloodButtonClick();
        Say($"blood button clicked: {label.text}, {blood.GetComponent<Image>().color}; {SoundManager.Instance.audioComponent.clip} sound; saved blood {Saved("blood")}");
        Transform canvas = Find<Canvas>().transform;
        ConfirmPanel confirm = canvas.Find("ConfirmPanel").GetComponent<ConfirmPanel>();
        Say($"confirm panel shown at start: {confirm.gameObject.activeSelf}");
        // One small cost and one far larger cost are shown against the saved coins, with Close
        // after each, so that each Show starts from a closed panel.
        foreach (int cost in new[] { 500, 200000000 })
        {
            confirm.cost = cost;
            confirm.Show();
            Say($"confirm panel for {cost} of {PlayerData.Instance.coins} coins: Yes shown {confirm.transform.Find("Yes").gameObject.activeSelf}");
            confirm.Close();
        }
        BarIndicator bar = Find<BarIndicator>();
        bar.value = 42;
        Say($"bar indicator 42 of {bar.maxValue}: fill {bar.GetComponent<Image>().fillAmount:F2}, text {bar.GetComponentInChildren<Text>().text}");
        ExitPanel exit = canvas.Find("ExitPanel").GetComponent<ExitPanel>();
        exit.Show();
        Say($"exit panel shown: time scale {Time.timeScale}, animation {exit.GetComponent<Animator>().stateName}");
        exit.Close();
        Say($"exit panel closed: time scale {Time.timeScale}");

        Say("== A level");
        Host.LoadScene(1);
        Countdown();
        GameObject car = LevelManager.Instance.vehicle.gameObject;
        // Setting vehicle.active is the pedal press that the next line reports.
        LevelManager.Instance.vehicle.active = true;
        DriveTo(car, 4);
        Say($"pedal pressed: wheels' motor speed {car.GetComponent<WheelJoint2D>().motor.motorSpeed:F0}; distance {LevelManager.Instance.distance}; engine pitch {car.GetComponent<AudioSource>().pitch:F2}");
        DriveTo(car, 5);
        // The car enters the tutor's trigger at x 5. Time scale and hand are read right after,
        // then again one second later.
        Touch(Named("Tutor"), car);
        Say($"tutorial: time scale {Time.timeScale}, hand at {Named("Hand").transform.position}, tutorial saved {Saved("tutor")}");
        Host.Play(1);
        Say($"tutorial done: time scale {Time.timeScale}, hand shown {Named("Hand") != null}, sound volume {AudioListener.volume}");
        DriveTo(car, 10);
        // The first fuel, at x 10, is touched by the hood, a part tagged Vehicle. The 0.2 s played
        // afterward lets the popup move and fade before it is read.
        Touch(Named("Fuel"), Named("Hood"));
        Host.Play(0.2f);
        Text popup = Find<PopupText>().GetComponent<Text>();
        Say($"fuel picked by the vehicle: fuel {LevelManager.Instance.fuel}, popup \"{popup.text}\" at {popup.transform.position}, alpha {popup.color.a:F2}");
        DriveTo(car, 14);
        // The second fuel, at x 14, is touched by the driver's head, tagged Player, so a pickup by
        // the driver is shown too.
        Touch(Named("Fuel"), car.GetComponentInChildren<Ragdoll>().stickHead.gameObject);
        Say($"fuel picked by the driver: fuel {LevelManager.Instance.fuel}");
        DriveTo(car, 18);
        Touch(Named("ButtonPlatform"), car);
        Host.Play(0.5f);
        Say($"button pressed: turned to {Named("ButtonPlatform").transform.localRotation}; platform moving at {Named("Platform").GetComponent<Rigidbody2D>().velocity}, now at {Named("Platform").transform.position}");
        DriveTo(car, 24);
        Touch(Named("ButtonTorch"), car);
        Say($"torch set going: flames on {Named("Flames").GetComponent<ParticleSystem>().isPlaying}");
        // Plays 2.1 s, just past the 2 s that the printed line names.
        Host.Play(2.1f);
        Say($"torch after 2 s: flames on {Named("Flames").GetComponent<ParticleSystem>().isPlaying}");
        Say($"rope: {Named("Rope").GetComponentsInChildren<DistanceJoint2D>().Length} segments, line of {Named("Rope").GetComponent<LineRenderer>().positionCount} points");
        Say($"ground: {Named("Ground").GetComponent<MeshFilter>().mesh.triangles.Length / 3} triangles; stone pushed at {Find<Stone>().GetComponent<Rigidbody2D>().velocity}");
        DriveTo(car, 34);
        // The car strikes the hanging NPC's first Body, its Torso, at speed 3. SpawnRagdoll joins
        // both arms of a spawned Clinger to the first Rigidbody2D at or above the spawner, which
        // on the jeep is the vehicle's body, so both printed names are the vehicle's.
        Hit(car, Named("Hanging").GetComponentInChildren<Body>().gameObject, 3);
        Ragdoll clinger = Named("Clinger(Clone)").GetComponent<Ragdoll>();
        Say($"hanging NPC hit: a ragdoll clings, its arms holding {clinger.stickArmLeft.connectedBody.name} and {clinger.stickArmRight.connectedBody.name}");
        DriveTo(car, 50);
        // Here the car is the target, so the vehicle's own trigger handler meets the Finish.
        Touch(car, Named("Finish"));
        Say($"finish: completed {LevelManager.Instance.completed}; distance {LevelManager.Instance.distance}; fuel {LevelManager.Instance.fuel}");

        Say("== The level loaded again");
        // The level loads again so that the crash happens on a fresh vehicle with a fresh
        // countdown.
        Host.LoadScene(1);
        Countdown();
        car = LevelManager.Instance.vehicle.gameObject;
        LevelManager.Instance.vehicle.active = true;
        DriveTo(car, 8);
        // Speed 8, harder than the menu's 6, for the crash whose joints, dismount, camera,
        // effects, slow motion and sound the next lines print.
        Hit(car, Named("Ground"), 8);
        Ragdoll driver = car.GetComponentInChildren<Ragdoll>();
        Say($"hard landing: crashed {LevelManager.Instance.vehicle.crushed}; hood held {Named("Hood").GetComponent<FixedJoint2D>().enabled}; wheels held {car.GetComponent<WheelJoint2D>().enabled}");
        Say($"driver dismounted: arms holding {driver.stickArmLeft.enabled}, layer {driver.stickHead.gameObject.layer}; camera on {Find<Camera2DFollow>().target.name}; effects {Named("Smoke(Clone)") != null} {Named("Sparks(Clone)") != null}");
        Say($"slow motion: time scale {Time.timeScale}; crash sound {SoundManager.Instance.audioComponent.clip} playing {SoundManager.Instance.audioComponent.isPlaying} at pitch {SoundManager.Instance.audioComponent.pitch}; game over {LevelManager.Instance.gameOver}");

        Say("== Quit");
        // Back to the menu, which holds the ExitPanel and the analytics object that Quit acts on.
        Host.LoadScene(0);
        Host.Play(0.1f);
        Find<Canvas>().transform.Find("ExitPanel").GetComponent<ExitPanel>().Quit();
        Host.Play(1);
        Say($"exit panel's Quit: analytics session running {Find<GoogleAnalyticsV3>().sessionRunning}; quitting {Host.Quitting}");
        return 0;
    }
}
