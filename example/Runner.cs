// The runner's part of Unity: builds the scenes MainMenu and Level_1 with the scripts of src/ wired
// as the editor would, plays input lines as frames and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text lines: Begin registers the two scene builders with Engine and loads
/// MainMenu, and Play turns one line into held keys, a mouse position, a pending click and a frame
/// count, runs those frames and returns a one-line screen description. Each builder recreates its
/// scene's objects, fills script fields through Set and records every button with the handler it
/// calls. The nested EventSystem fires the pending click during Update. The button list is refilled
/// on every build, and Screen reads powerBar, ampIcon and waveLooper only while Level_1 is loaded.
/// </summary>
public static class Runner
{
    /// <summary>
    /// Each button's object with the handler its click calls. Every builder clears it, so it holds
    /// only the current scene's buttons.
    /// </summary>
    static readonly List<(GameObject button, Action click)> buttons = new List<(GameObject, Action)>();
    /// <summary>
    /// Set only by BuildLevel, and read by Screen only when the scene is Level_1.
    /// </summary>
    static Image powerBar;
    static Image ampIcon;
    static Renderer waveLooper;
    /// <summary>
    /// Name of the button to click at the next EventSystem Update, or null when no click is
    /// pending.
    /// </summary>
    static string click;

    // Unity's EventSystem: a click reaches its button in the Update phase.
    class EventSystem : MonoBehaviour
    {
        void Update()
        {
            // A name with no shown match gives the default tuple, whose null Action makes the call
            // do nothing. If several shown buttons share the name, the first one added wins.
            Shown().FirstOrDefault(b => b.button.name == click).click?.Invoke();
            // Cleared whether or not it matched, so a click fires at most once, even when the line
            // runs for several frames.
            click = null;
        }
    }

    public static void Begin()
    {
        // Makes float.Parse of mouse coordinates and the formatted screen numbers use '.' decimals
        // on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        click = null;
        Engine.scenes["MainMenu"] = BuildMainMenu;
        Engine.scenes["Level_1"] = BuildLevel;
        Engine.Load("MainMenu");
    }

    /// <summary>
    /// One input line: the key and button names held, "mouse X Y", "click NAME" and "xN" to hold
    /// the line for N frames. Returns what the screen shows after it.
    /// </summary>
    public static string Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var held = new List<string>();
        int frames = 1;
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i] == "mouse")
            {
                // Takes the next two words as X and Y. A line that ends early throws
                // IndexOutOfRangeException, and a word that is not a number throws
                // FormatException.
                Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0f);
            }
            else if (words[i] == "click")
            {
                click = words[++i];
            }
            else if (words[i][0] == 'x' && int.TryParse(words[i].Substring(1), out int n))
            {
                // A word like x30 runs the line for 30 frames, and a later xN replaces an earlier
                // one. A lone "x" or a word like "xa" fails TryParse and is held as a name
                // instead.
                frames = n;
            }
            else
            {
                held.Add(words[i]);
            }
        }
        // Stops once a script calls Application.Quit, so no frames run after it.
        for (int frame = 0; frame < frames && !Engine.quit; frame++)
        {
            // Set on every frame because Input keeps the previous frame's set. With "Space x3",
            // Space reads as pressed down only on the first frame, and not at all if the line
            // before also held it.
            Input.SetHeld(held);
            Engine.Frame();
        }
        return Screen();
    }

    /// <summary>
    /// Drops buttons that are destroyed (they compare equal to null) or inactive, for example those
    /// on a hidden panel.
    /// </summary>
    static IEnumerable<(GameObject button, Action click)> Shown() => buttons.Where(b => b.button != null && b.button.activeInHierarchy);

    static string Screen()
    {
        var parts = new List<string> { Engine.scene };
        // The text of every active object that has a Text component, with line breaks shown as " /
        // ".
        parts.AddRange(Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null)
            .Select(t => t.text.Replace("\n", " / ")));
        parts.AddRange(Shown().Select(b => "[" + b.button.name + "]"));
        if (Engine.scene == "Level_1")
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            parts.Add($"bar {powerBar.rectTransform.offsetMax.x:0.0}");
            parts.Add($"amp {ampIcon.rectTransform.sizeDelta.x:0.0}x{ampIcon.rectTransform.sizeDelta.y:0.0}");
            parts.Add($"looper {waveLooper.material.GetTextureScale("_MainTex").x:0.00} {waveLooper.transform.localScale.y:0.00}");
            // Facing comes from the sign of localScale.x. Zero or negative prints left.
            parts.Add("player " + At(player) + (player.transform.localScale.x > 0 ? " right" : " left"));
            parts.Add("camera " + At(Camera.main.gameObject));
            // Lists only active objects tagged Bullet. The wave prefab is not in Engine.objects,
            // so only its copies appear.
            parts.Add("waves" + string.Concat(GameObject.FindGameObjectsWithTag("Bullet").Select(w => " " + At(w))));
        }
        return string.Join(" | ", parts);
    }

    static string At(GameObject go) => $"{go.transform.position.x:0.00},{go.transform.position.y:0.00}";

    static void BuildMainMenu()
    {
        buttons.Clear();
        Make("EventSystem").AddComponent<EventSystem>();
        Make("GameController").AddComponent<GameController>();
        MenuController menu = Make("MenuController").AddComponent<MenuController>();
        buttons.Add((Make("Start"), menu.StartGame));
        buttons.Add((Make("Quit"), menu.QuitGame));
    }

    static void BuildLevel()
    {
        buttons.Clear();
        Make("EventSystem").AddComponent<EventSystem>();
        Make("GameController").AddComponent<GameController>();

        // The HUD, and the panels hidden at first.
        GameplayController game = Make("GameplayController").AddComponent<GameplayController>();
        // Set finds fields by name. A misspelled name makes GetField return null, and SetValue
        // then throws.
        Set(game, "targetText", Label("Targets"));
        Set(game, "timeText", Label("Time"));
        Set(game, "powerUsedText", Label("PowerUsed"));
        Text waveText = Label("WaveText");
        GameObject pause = Panel(game, "pausePanel");
        Label("Paused", pause).text = "Paused";
        buttons.Add((Make("Resume", pause), game.ResumeGame));
        GameObject gameOver = Panel(game, "gameOverPanel");
        Set(game, "causeOfDeathText", Label("CauseOfDeath", gameOver));
        Set(game, "gameOverScoreText", Label("Score", gameOver));
        GameObject victory = Panel(game, "victoryPanel");
        Set(game, "victoryScoreText", Label("Score", victory));
        // Each panel gets its own Restart and Menu buttons, then is hidden. The buttons are its
        // children, so Shown skips them until the panel is shown again.
        foreach (GameObject panel in new[] { pause, gameOver, victory })
        {
            buttons.Add((Make("Restart", panel), game.RestartGame));
            buttons.Add((Make("Menu", panel), game.GoToMenu));
            panel.SetActive(false);
        }

        // The player, its booster, the gun and its muzzle.
        GameObject playerObject = Make("Player", null, 0f, 0f, "Player");
        // Mass 2 halves the velocity each AddForce adds in Physics2D.Simulate.
        playerObject.AddComponent<Rigidbody2D>().mass = 2f;
        Box(playerObject, 1f, 1f, false);
        playerObject.AddComponent<Animator>();
        PlayerScript player = playerObject.AddComponent<PlayerScript>();
        Set(player, "animboost", Make("Booster", playerObject).AddComponent<Animator>());
        Set(player, "waveInfoText", waveText);
        GameObject gun = Make("Gun", playerObject, 0f, 0.2f, "Gun");
        GunScript gunScript = gun.AddComponent<GunScript>();
        gun.AddComponent<Animator>();
        Set(player, "gscript", gunScript);
        Set(gunScript, "myTransParent", playerObject.transform);
        // The muzzle sits dist along the gun's local x. The value is read from the newly added
        // component, so it is that field's initial value.
        Set(gunScript, "myTransChild", Make("Muzzle", gun, gunScript.dist, 0f).transform);
        Set(gunScript, "pscript", player);

        // The sound wave prefab, kept out of the scene.
        GameObject wave = Make("SoundWave", null, 0f, 0f, "Bullet");
        wave.AddComponent<Rigidbody2D>().gravityScale = 0f;
        wave.AddComponent<Animator>();
        SoundScript sound = wave.AddComponent<SoundScript>();
        // A small solid box and a larger trigger box on the same object.
        Set(sound, "collide", Box(wave, 0.2f, 0.2f, false));
        Set(sound, "trigger", Box(wave, 0.8f, 0.8f, true));
        sound.speed = 10f;
        Set(gunScript, "bullet", wave);
        // Taken out of the scene after wiring, so no frame updates, moves or collides it, and Load
        // sends it no Awake. Copies made by Instantiate are placed in the scene.
        Engine.objects.Remove(wave);

        // The camera follows the player; its child box collects waves that leave the screen.
        GameObject cam = Make("Main Camera", null, 0f, 0f, "MainCamera");
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
        // Gravity is off so Simulate does not pull the camera down.
        cam.AddComponent<Rigidbody2D>().gravityScale = 0f;
        CameraScript cameraScript = cam.AddComponent<CameraScript>();
        Set(cameraScript, "myTrans", playerObject.transform);
        cameraScript.moveCamera = true;
        GameObject collector = Make("BulletCollector", cam);
        // A child of the camera, so the trigger box moves with it.
        Box(collector, 1f, 1f, true);
        collector.AddComponent<BulletCollectorScript>();

        // The ground, a red and a blue door, and a target behind each.
        Box(Make("Ground", null, 0f, -1f, "Ground"), 30f, 1f, false);
        // Only the red door gets a script; the blue one is a plain solid box.
        Box(Make("RedDoor", null, 2.5f, 1f, "Red Door"), 0.5f, 3f, false).gameObject.AddComponent<RedDoorScript>();
        Box(Make("BlueDoor", null, -2.5f, 1f, "Blue Door"), 0.5f, 3f, false);
        foreach (float x in new[] { 6f, -6f })
        {
            // A trigger target at x = 6 and another at x = -6.
            Box(Make("Target", null, x, 0f, "Target"), 1f, 1f, true).gameObject.AddComponent<TargetScript>();
        }

        powerBar = Make("PowerBar").AddComponent<Image>();
        Set(powerBar.gameObject.AddComponent<PowerScript>(), "pscript", player);
        ampIcon = Make("AmpIcon").AddComponent<Image>();
        Set(ampIcon.gameObject.AddComponent<BulletHUDScript>(), "pscript", player);
        waveLooper = Make("WaveLooper").AddComponent<Renderer>();
        Set(waveLooper.gameObject.AddComponent<WaveLooperScript>(), "pscript", player);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // A null parent makes a root object.
        go.transform.parent = parent?.transform;
        // For a child, this position is relative to its parent.
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Text Label(string name, GameObject parent = null) => Make(name, parent).AddComponent<Text>();

    /// <summary>
    /// Names the object after the controller field and puts it in that field.
    /// </summary>
    static GameObject Panel(GameplayController game, string field)
    {
        GameObject panel = Make(field);
        Set(game, field, panel);
        return panel;
    }

    // Sets a field as the inspector does, private [SerializeField] ones too.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
