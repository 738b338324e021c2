// The start: builds the game's scenes as a level designer would, then runs one frame per line of standard
// input (N frames with a token xN) and prints the game's status after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the mixer, clip array and prefabs that both scene builders hand to the game's components.
/// The constructor clears the engine's lists and globals, so a new Host always starts from the same
/// state.
/// </summary>
public class Host
{
    /// <summary>
    /// Solid is layer 6 and the player layer is 7, so the masks below are 1 &lt;&lt; 6 = 64 and 1
    /// &lt;&lt; 7 = 128. Layer 2 holds the enemies' detection triggers, and neither mask includes
    /// it.
    /// </summary>
    const int Solid = 6, PlayerLayer = 7, IgnoreRaycast = 2;

    /// <summary>
    /// One mixer lasts for the whole host, so a volume set in the menu scene is still what Status
    /// reads after Level1 is built.
    /// </summary>
    readonly AudioMixer mixer = new AudioMixer();
    /// <summary>
    /// A single named clip fills every sound array the game's components are given.
    /// </summary>
    readonly AudioClip[] clips = { new AudioClip { name = "clip" } };
    /// <summary>
    /// These are built once in the constructor and then taken out of Engine.objects. They get no
    /// frames, raycasts or collisions, and serve only as templates handed to components.
    /// </summary>
    readonly GameObject swordProjectile, hitEffect, deathEffect;

    public Host()
    {
        // Reset must come first. It clears objects and scenes, restores time, input, cursor,
        // screen and quality, and reseeds Random.
        Engine.Reset();
        // A game static left by an earlier host in this process (the tests start many).
        MainMenu.sharedInstance = null;
        // The options dropdown lists three modes. The current mode starts as the second, so Status
        // prints 1920x1080@60 until something calls Screen.SetResolution.
        Screen.resolutions = new[] { Mode(1280, 720, 60), Mode(1920, 1080, 60), Mode(1920, 1080, 144) };
        Screen.currentResolution = Screen.resolutions[1];

        // The projectile template gets a half-unit box and a Rigidbody. A live copy of it would
        // move under the engine's velocity step and take part in Collide.
        swordProjectile = new GameObject("Sword projectile");
        swordProjectile.AddComponent<SwordProjectile>();
        swordProjectile.AddComponent<AudioSource>();
        swordProjectile.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        swordProjectile.AddComponent<Rigidbody>();
        hitEffect = new GameObject("Hit effect");
        deathEffect = new GameObject("Death effect");
        // Prefabs stay out of the scene.
        Engine.objects.RemoveAll(o => o == swordProjectile || o == hitEffect || o == deathEffect);

        // Scene index follows list order: Menu is 0 and Level1 is 1. LoadScene by name or by
        // number resolves to these.
        Engine.scenes.Add(("Menu", BuildMenu));
        Engine.scenes.Add(("Level1", BuildLevel));
        // Load(0) runs BuildMenu and then sends OnLevelWasLoaded(0). The components' Awake and
        // Start wait for the first Frame.
        Engine.Load(0);
        // The first frame shows the menu before anything is typed.
        Engine.Frame();
    }

    static Resolution Mode(int width, int height, int refreshRate) => new Resolution { width = width, height = height, refreshRate = refreshRate };

    /// <summary>
    /// A null parent leaves the object in world space, so position is then a world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var o = new GameObject(name) { tag = tag, layer = layer };
        o.transform.SetParent(parent);
        o.transform.localPosition = position;
        return o;
    }

    /// <summary>
    /// A trigger box only produces trigger messages in Collide and never pushes a body out.
    /// </summary>
    static void Box(GameObject o, Vector3 size, bool isTrigger = false)
    {
        var box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    static void Serialized(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// The menu scene is a canvas with four panel children, of which only Main starts active. The
    /// menu components on the canvas hold references to those panels.
    /// </summary>
    void BuildMenu()
    {
        var canvas = Make("Canvas", Vector3.zero);
        var main = Make("Main", Vector3.zero, canvas.transform);
        var pause = Make("Pause", Vector3.zero, canvas.transform);
        var options = Make("Options", Vector3.zero, canvas.transform);
        var death = Make("Death", Vector3.zero, canvas.transform);
        pause.SetActive(false);
        options.SetActive(false);
        death.SetActive(false);

        var mainMenu = canvas.AddComponent<MainMenu>();
        mainMenu.mainMenu = main;
        mainMenu.pauseMenu = pause;
        mainMenu.DeathMenu = death;
        var pauseMenu = canvas.AddComponent<PauseMenu>();
        pauseMenu.pauseMenu = pause;
        pauseMenu.OptionsMenu = options;
        var optionsMenu = canvas.AddComponent<OptionsMenu>();
        optionsMenu.resolutionDropdown = options.AddComponent<Dropdown>();
        optionsMenu.audioMixer = mixer;

        Make("Discord", Vector3.zero).AddComponent<DiscordController>();
        // Each scene builds its own game manager, both with F11 as the fullscreen key.
        Make("Game manager", Vector3.zero).AddComponent<GameManager>().fullscreenKey = KeyCode.F11;
    }

    void BuildLevel()
    {
        RenderSettings.ambientSkyColor = new Color(0.5f, 0.6f, 0.8f);
        // The ground's top face is at y 0 (centre -0.5, height 1). The roof box spans x -3 to 3, y
        // 1.5 to 2.5 and z 8 to 14.
        Box(Make("Ground", new Vector3(0, -0.5f, 0), layer: Solid), new Vector3(100, 1, 200));
        Box(Make("Roof", new Vector3(0, 2, 11), layer: Solid), new Vector3(6, 1, 6));

        // The capsule keeps its default height 2 and radius 0.5. Centred at y 1, its bottom
        // touches the ground's top face at y 0.
        var player = Make("Player", new Vector3(0, 1, 0), tag: "Player", layer: PlayerLayer);
        player.AddComponent<Rigidbody>();
        var capsule = player.AddComponent<CapsuleCollider>();
        var footsteps = player.AddComponent<AudioSource>();
        var controller = player.AddComponent<PlayerController>();
        var health = player.AddComponent<Player>();
        var foots = Make("Foots", Vector3.zero, player.transform);
        // The camera child carries Attack, PlayerLook, the Animator and the sword sounds. Status
        // finds them with GetComponentInChildren.
        var camera = Make("Camera", Vector3.zero, player.transform);
        var look = camera.AddComponent<PlayerLook>();
        var attack = camera.AddComponent<Attack>();
        var animator = camera.AddComponent<Animator>();
        var swordSounds = camera.AddComponent<AudioSource>();
        var sword = Make("Sword", new Vector3(0.4f, -0.3f, 0.6f), camera.transform);
        sword.AddComponent<WeaponSway>();
        // Model is the sword's only child. Status reads its active state as the sword being shown
        // or thrown.
        Make("Model", Vector3.zero, sword.transform);

        controller.acceleration = 25;
        controller.maxVelocity = 250;
        controller.maxVelocityRunning = 400;
        controller.jumpHeight = 1.5f;
        controller.gravity = 20;
        // Mask 64 selects layer 6, which holds the ground, the roof, the crate and both enemy
        // bodies. The barrel and the finish trigger are not on it.
        controller.solid = 1 << Solid;
        controller.playerCollider = capsule;
        controller.foots = foots.transform;
        controller.checkingRadius = 0.3f;
        controller.footsPositionNormal = -1;
        controller.footsPositionCrouching = -0.5f;
        controller.playerCamera = camera.transform;
        controller.cameraPosNormal = 0.6f;
        controller.cameraPosCrouching = 0.1f;
        controller.crouchVelocity = 450;
        controller.afterCrouchStopMultiplier = 1;
        controller.detectRoofDistance = 1.5f;
        controller.camAnimator = animator;
        controller.footstepsAS = footsteps;
        controller.footstepsAC = clips;
        health.swordAnimator = animator;
        health.attack = attack;
        health.damageColliding = 50;
        health.hitEffect = hitEffect;
        health.deathEffect = deathEffect;
        look.playerBody = player.transform;
        look.allowKeyboardViewMovement = true;
        attack.altAttackButton = KeyCode.F;
        attack.Solid = 1 << Solid;
        // These are private fields of Attack, so they are set by reflection. A wrong field name
        // makes GetField return null, and SetValue then throws.
        Serialized(attack, "damage", 50f);
        Serialized(attack, "interactiveImpulse", 5f);
        Serialized(attack, "distance", 4f);
        attack.swingAS = swordSounds;
        attack.HitAS = swordSounds;
        // The chained assignment makes swing, enemyHit and destroyableThing the same one-clip
        // array.
        attack.swing = attack.enemyHit = attack.destroyableThing = clips;
        attack.swordAnimator = animator;
        attack.sword = sword;
        attack.swordProjectile = swordProjectile;

        // The normal enemy's detection box spans x -9 to -5, and the soldier's spans x 3 to 11.
        // Neither box reaches the player's start at x 0.
        AddEnemy("normal", typeOfEnemy.normal, -7, 4, 0, player.transform);
        AddEnemy("soldier", typeOfEnemy.soldier, 7, 8, 2.5f, player.transform);

        // The crate's bottom sits at y 0 and it has a Rigidbody. It is therefore a Collide contact
        // with the ground from the first running frame.
        var crate = Make("Crate", new Vector3(0, 1, 3), tag: "InteractiveRigidbody", layer: Solid);
        Box(crate, new Vector3(2, 2, 2));
        crate.AddComponent<Rigidbody>();
        // The barrel has no collider, so it never appears in Collide or in raycasts.
        Make("Barrel", new Vector3(5, 0.5f, -5), tag: "Destroyable").AddComponent<Destroyable>();
        Make("Ship items", Vector3.zero).AddComponent<ShipItemsManager>();
        // The finish trigger spans x -3 to 3, y -1 to 3 and z -7 to -5, so its near face is 5
        // units from the player's start.
        var finish = Make("Finish", new Vector3(0, 1, -6));
        Box(finish, new Vector3(6, 4, 2), true);
        finish.AddComponent<FinishLevel>();

        var cloud = Make("Cloud", new Vector3(0, 40, 0));
        // The cloud is turned 90 degrees about y. Status prints its z to two decimals.
        cloud.transform.localRotation = Quaternion.Euler(0, 90, 0);
        var drift = cloud.AddComponent<Cloud>();
        drift.speed = 5;
        drift.resetOffset = 10;
        Make("UI manager", Vector3.zero).AddComponent<UIManager>();
        Make("Game manager", Vector3.zero).AddComponent<GameManager>().fullscreenKey = KeyCode.F11;
    }

    /// <summary>
    /// Each enemy is a 1x2x1 box on the solid layer with a nav agent of speed 3. It has no
    /// Rigidbody, so Collide skips its pairs with the ground.
    /// </summary>
    void AddEnemy(string name, typeOfEnemy type, float x, float detection, float stoppingDistance, Transform player)
    {
        var body = Make(name, new Vector3(x, 1, 0), tag: "Enemy", layer: Solid);
        var agent = body.AddComponent<NavMeshAgent>();
        agent.speed = 3;
        agent.stoppingDistance = stoppingDistance;
        Box(body, new Vector3(1, 2, 1));
        var enemy = body.AddComponent<Enemy>();
        // The detection box sits at the enemy's position on layer 2. Its pairs with the player
        // produce trigger messages, which Send also passes up to the Enemy on the parent body.
        Box(Make("Detection", Vector3.zero, body.transform, layer: IgnoreRaycast), new Vector3(detection, 4, detection), true);

        enemy.typeOfEnemy = type;
        enemy.deathEffect = deathEffect;
        enemy.timeBetweenShoots = 0.5f;
        enemy.damage = 1;
        enemy.shootPoint = Make("Shoot point", new Vector3(0, 0.5f, 0.6f), body.transform);
        // Mask 128 selects the player's layer 7.
        enemy.playerLayerMask = 1 << PlayerLayer;
        enemy.lookAt = player;
        enemy.rotateSpeed = 4;
        enemy.enemyAnimator = body.AddComponent<Animator>();
    }

    // Runs one input line: UI calls first, then the line's frames with its keys held and axes set.
    public string Run(string line)
    {
        // One frame is the default. A later xN token overrides an earlier one, and x0 runs only
        // the UI calls.
        int frames = 1;
        // Keys and axes last only for this line. A key not named again is released, and that
        // release is what lets GetKeyDown fire again later.
        Input.held.Clear();
        Input.axes.Clear();
        foreach (var token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // A call token has the form Type.Method(argument), for example Type.Method(0.5). The
            // argument may be empty.
            var call = Regex.Match(token, @"^(\w+)\.(\w+)\((.*)\)$");
            var axis = token.Split('=');
            // Tokens are tried in order: xN, then a KeyCode name, then name=number, then a call.
            // For example, Space MouseX=2.5 x10 holds Space with axis "Mouse X" at 2.5 for 10
            // frames. IsDefined rejects digit tokens such as 5, which TryParse alone would accept.
            if (Regex.IsMatch(token, @"^x\d+$"))
                frames = int.Parse(token.Substring(1));
            else if (Enum.TryParse(token, out KeyCode key) && Enum.IsDefined(key))
                Input.held.Add(key);
            else if (axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                Input.axes[axis[0].Replace("Mouse", "Mouse ")] = value;
            else if (!call.Success || !Click(call.Groups[1].Value, call.Groups[2].Value, call.Groups[3].Value))
                Console.Error.WriteLine("skipped token: " + token);
        }
        // Frames stop early once the game calls Application.Quit. All UI calls of the line have
        // already run before the first frame.
        for (int i = 0; i < frames && !Application.quitting; i++)
            Engine.Frame();
        return Status();
    }

    // Calls a public method of the live component of that type, as a button, toggle, slider or dropdown does.
    static bool Click(string typeName, string methodName, string argument)
    {
        // A type name that is not found in the game's assembly gives null, and the token is then
        // reported as skipped.
        var type = typeof(MainMenu).Assembly.GetType(typeName);
        // Only a live behaviour of exactly this type is picked, not a subclass. If there are
        // several, the first one found is used.
        var target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType() == type);
        var method = type?.GetMethod(methodName);
        var parameters = method?.GetParameters();
        // The call is refused when there is no live target or public method. It is also refused on
        // a parameter-count mismatch: an empty argument needs none, any other exactly one.
        if (target == null || parameters == null || parameters.Length != (argument == "" ? 0 : 1))
            return false;
        // As Unity's console does, an exception is reported and the game goes on.
        try
        {
            // The text is converted with the invariant culture, so 0.5 reads the same everywhere.
            // A text that does not convert throws and is reported below.
            var args = parameters.Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // DoNotWrapExceptions lets the game's own exception reach the catch, so its message is
            // printed instead of a TargetInvocationException's.
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"{typeName}.{methodName}({argument}): {e.Message}");
        }
        // The method returns true even after an exception, so the token is not reported as skipped
        // a second time.
        return true;
    }

    /// <summary>
    /// MainMenu.sharedInstance is used without a null check, so Status throws while that static is
    /// null, as the constructor leaves it.
    /// </summary>
    public string Status()
    {
        var menu = MainMenu.sharedInstance;
        // Active panels appear in the fixed order main, pause, options, death, lower-cased and
        // joined with +, for example panels=pause+options.
        var panels = new[] { menu.mainMenu, menu.pauseMenu, menu.GetComponent<PauseMenu>().OptionsMenu, menu.DeathMenu }
            .Where(p => p.activeInHierarchy).Select(p => p.name.ToLower());
        // When nothing has set Volume, the mixer returns false and volume stays 0, which prints as
        // volume=0.0.
        mixer.GetFloat("Volume", out float volume);
        var r = Screen.currentResolution;
        var s = new List<string>
        {
            "scene=" + Engine.scenes[Engine.scene].name,
            "panels=" + (panels.Any() ? string.Join("+", panels) : "none"),
            "time=" + Time.timeScale,
            "cursor=" + Cursor.lockState + (Cursor.visible ? "+visible" : ""),
            "fullscreen=" + Screen.fullScreen,
            "quality=" + QualitySettings.level,
            $"resolution={r.width}x{r.height}@{r.refreshRate}",
            "volume=" + volume.ToString("0.0", CultureInfo.InvariantCulture),
        };
        // Without a Player-tagged object, as in the menu scene, only the general fields and
        // discord are printed.
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var attack = player.GetComponentInChildren<Attack>();
            var look = player.GetComponentInChildren<PlayerLook>();
            s.Add("player=" + player.transform.position);
            s.Add("velocity=" + player.GetComponent<Rigidbody>().velocity);
            s.Add("bars=" + player.GetComponent<Player>().readonlyHealthBars);
            s.Add("height=" + player.GetComponent<CapsuleCollider>().height);
            s.Add("sword=" + (attack.sword.transform.GetChild(0).gameObject.activeInHierarchy ? "shown" : "thrown"));
            s.Add("projectiles=" + Object.FindObjectsOfType<SwordProjectile>().Length);
            // Each live enemy adds a field such as soldier=health@x,y,z.
            s.AddRange(Object.FindObjectsOfType<Enemy>().Select(e => $"{e.gameObject.name}={e.health}@{e.transform.position}"));
            s.Add("crate=" + GameObject.FindGameObjectWithTag("InteractiveRigidbody").transform.position);
            // Index 0 needs at least one live Cloud; Level1 builds exactly one.
            s.Add("cloud=" + Object.FindObjectsOfType<Cloud>()[0].transform.position.z.ToString("0.00", CultureInfo.InvariantCulture));
            s.Add($"look={look.mouseSensibilityX}/{look.mouseSensibilityY}");
        }
        // With no Discord instance the field prints as discord="". Otherwise it shows the State of
        // the last activity handed to the manager.
        s.Add($"discord=\"{DiscordController.discord?.GetActivityManager().shown.State}\"");
        return string.Join(" ", s);
    }

    /// <summary>
    /// Main reads lines until standard input ends or the game quits, printing one status line per
    /// input line.
    /// </summary>
    static void Main()
    {
        var host = new Host();
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Console.WriteLine(host.Run(line));
    }
}
