// The host: builds the scenes in code (blank placeholder clips for sounds) and feeds input to the stand-in.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Makes float.Parse read input such as 0.5, and the 0.00 formats in Status write a dot, whatever
// the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Registers the scene builders and builds the persistent objects and the loader; none of their
// behaviours wake until the first Engine.Frame runs.
Scenes.Boot();
string line;
while ((line = Console.ReadLine()) != null)
{
    // Each input line is one command: "send <object> <method>" messages an object, "<control path>
    // <value>" sets a control, and a lone number runs that many frames and prints one status line.
    // For example, "<Gamepad>/leftStick/x 1" then "20" holds the stick for 0.4 s. Lines of any
    // other shape are ignored.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 3 && words[0] == "send")
    {
        GameObject.Find(words[1])?.SendMessage(words[2]);
    }
    else if (words.Length == 2)
    {
        InputSystem.Set(words[0], float.Parse(words[1]));
    }
    else if (words.Length == 1)
    {
        Engine.Frame(int.Parse(words[0]));
        Console.WriteLine(Scenes.Status());
    }
}

public static class Scenes
{
    public static void Boot()
    {
        // Keys are build indexes: 1 builds the main menu, and 2 and 3 share the level builder;
        // index 0 has no entry, since Boot builds its own objects.
        SceneManager.builders[1] = MainMenu;
        SceneManager.builders[2] = SceneManager.builders[3] = Level;
        // Persistent carries the level, audio and UI-sound controllers, holds the pause and
        // options menus as children, and is given to the loader as notToDestroy.
        GameObject keep = At("Persistent", 0, 0);
        LevelController levels = keep.AddComponent<LevelController>();
        levels.loadDelay = 1;
        levels.pauseMenu = At("PauseMenu", 0, 0, keep);
        levels.menus = new[] { At("Options", 0, 0, keep) };
        levels.pauseMenu.SetActive(false);
        levels.menus[0].SetActive(false);
        AudioController audio = keep.AddComponent<AudioController>();
        audio.musicSource = keep.AddComponent<AudioSource>();
        audio.sfxSource = keep.AddComponent<AudioSource>();
        audio.musicSource.clip = Clip("MenuSong", 90);
        audio.musicSource.Play();
        UISounds ui = keep.AddComponent<UISounds>();
        ui.open = Clip("Open");
        ui.close = Clip("Close");
        At("Loader", 0, 0).AddComponent<ChangeFirstScene>().notToDestroy = keep;
    }

    // Main menu: the ground ends at x = ±4; a zone at x = -2 reveals the button, a door at x = 3.
    static void MainMenu()
    {
        // Ground on layer 6 with width 8 spans x -4 to 4 and y -0.5 to 0.5, so White rests at y 1
        // above it and Black at y -1 below it.
        Area("Ground", 0, 0, false, 6, null, 8);
        Players();
        GameObject button = At("PlayButton", -2, 3);
        button.AddComponent<Button>();
        button.SetActive(false);
        // Only White's row (y 1) reaches this trigger; Black at y -1 passes beneath it.
        Area("MenuZone", -2, 1, true).AddComponent<MenuButtonController>().button = button;
        Area("Door", 3, 1, true).AddComponent<OnTriggerClearLevel>().keySound = Clip("Key");
    }

    // Levels 2 and 3: ground from x = -10 to 10; left, a box and spikes (Black); right, the song changer,
    // the cage (reached by a jump), the end points and, past the edge, a lift.
    static void Level()
    {
        Area("Ground", 0, 0, false, 6, null, 20);
        GameObject[] players = Players();
        GameObject view = At("Camera", 0, 0);
        view.AddComponent<Camera>();
        CameraDistanceController zoom = view.AddComponent<CameraDistanceController>();
        zoom.p1 = players[0].transform;
        zoom.p2 = players[1].transform;
        zoom.minSize = 5;
        zoom.maxSize = 8;
        zoom.speed = 2;
        zoom.minDistanceChange = 4;
        Area("SongChanger", 2, 1, true).AddComponent<SongChanger>().song = Clip("LevelSong", 90);
        GameObject points = At("EndPoints", 0, 0);
        EndPointsController ePC = points.AddComponent<EndPointsController>();
        foreach (float y in new[] { 1f, -1f })
        {
            EndPoint end = Area("EndPoint", 6, y, true, 0, points).AddComponent<EndPoint>();
            end.whiteP = players[0];
            end.blackP = players[1];
            end.ePC = ePC;
            end.sound = Clip("Arrived");
        }
        // While EndPoints is inactive, its children's triggers are not live and Find cannot see
        // it; the cage pick-up holds it as endPoints.
        points.SetActive(false);
        // At y 2.8 the cage sits above White's head (top at 1.5), so it can be reached only by
        // jumping.
        GameObject cage = At("Cage", 4, 2.8f);
        cage.AddComponent<SpriteRenderer>();
        cage.AddComponent<CircleCollider2D>().isTrigger = true;
        Pickable pick = cage.AddComponent<Pickable>();
        pick.axolotl = At("Axolotl", 4, 2.8f);
        pick.axolotl.SetActive(false);
        pick.enableAxolotl = true;
        pick.endPoints = points;
        pick.particles = At("Particles", 4, 2.8f);
        pick.cage = Clip("Cage");
        pick.victorySound = Clip("Victory", 2);
        // The spikes at y -1 lie in Black's row on layer 0, so they are not ground for the feet
        // check.
        Area("Spikes", -7, -1, true).AddComponent<OnTriggerDeath>().deathClip = Clip("Death");
        // The box is solid, on the ground layer and in White's row at x -3, so White runs into it
        // when walking left.
        GameObject box = Area("Box", -3, 1, false, 6);
        box.tag = "Box";
        box.AddComponent<Rigidbody2D>();
        // Past the ground's right edge at 10, the 2-wide lift spans x 10 to 12 and travels between
        // y 0 and y 3.
        GameObject lift = Area("Lift", 11, 0, false, 6, null, 2);
        lift.tag = "MobilePlatform";
        MobilePlatform mobile = lift.AddComponent<MobilePlatform>();
        mobile.p1 = At("LiftBottom", 11, 0).transform;
        mobile.p2 = At("LiftTop", 11, 3).transform;
        mobile.minDistance = 0.1f;
        mobile.speed = 2;
        mobile.waitTime = 3;
    }

    // White stands on the ground (layer 6), Black under it upside down.
    static GameObject[] Players()
    {
        // Index 0 is White and index 1 is Black; Level relies on this order for the end points and
        // the camera.
        return new[] { false, true }.Select(invert =>
        {
            // s mirrors every vertical setting for Black, so its gravity, jump force and feet all
            // point the other way.
            float s = invert ? -1 : 1;
            // Players are on layer 3, outside the ground mask, so neither counts the other as
            // ground.
            GameObject p = Area(invert ? "Black" : "White", 0, s, false, 3);
            p.tag = "Player";
            p.AddComponent<Rigidbody2D>().gravityScale = 2 * s;
            p.AddComponent<Animator>();
            p.AddComponent<SpriteRenderer>();
            PlayerMovementController m = p.AddComponent<PlayerMovementController>();
            m.dontSuscribeUI = m.invert = invert;
            m.moveSpeed = 5;
            m.acceleration = m.decceleration = 10;
            m.velPower = 0.9f;
            m.frictionAmount = 0.2f;
            m.jumpForce = 8 * s;
            m.jumpCutMultiplier = 0.5f;
            m.jumpCoyoteTime = m.jumpBufferTime = 0.1f;
            m.gravityMultiplier = 2;
            // The feet sit on the edge that faces the ground: world y 0.5 for White at 1, and -0.5
            // for Black at -1.
            m.overlapCenter = At("Feet", 0, -0.5f * s, p).transform;
            m.overlapSize = new Vector2(0.8f, 0.2f);
            m.groundLayer = 1 << 6;
            m.rHandPos = At("RightHand", 0.6f, 0, p).transform;
            m.lHandPos = At("LeftHand", -0.6f, 0, p).transform;
            m.handOverlapSize = new Vector2(0.2f, 0.5f);
            m.leftStep = Clip("LeftStep");
            m.rightStep = Clip("RightStep");
            m.jump = Clip("Jump");
            m.fall = Clip("Fall");
            m.push = Clip("Push");
            return p;
        }).ToArray();
    }

    static GameObject At(string name, float x, float y, GameObject parent = null)
    {
        // The parent is set before localPosition, so x and y are relative to it; for example,
        // At("Feet", 0, -0.5f, p) with p at (0, 1) lands at (0, 0.5).
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static GameObject Area(string name, float x, float y, bool trigger, int layer = 0, GameObject parent = null, float width = 1)
    {
        GameObject o = At(name, x, y, parent);
        o.layer = layer;
        BoxCollider2D box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, 1);
        box.isTrigger = trigger;
        return o;
    }

    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip { name = name, length = length };

    public static string Status()
    {
        AudioSource sfx = AudioController.instance.sfxSource, music = AudioController.instance.musicSource;
        GameObject white = GameObject.Find("White");
        // White converts to false when missing or destroyed, giving "-"; otherwise the Animator
        // flags that are true are listed in this fixed order, followed by flipX.
        string flags = white ? string.Join(" ", new[] { "moving", "jumping", "grounded", "pushing" }.Where(white.GetComponent<Animator>().GetBool))
            + (white.GetComponent<SpriteRenderer>().flipX ? " flipX" : "") : "-";
        string line = $"level {LevelController.instance.currentLevel}{(Time.timeScale == 0 ? " paused" : "")} | White {Position(white)}"
            + $" | Black {Position(GameObject.Find("Black"))} | camera {(Camera.main ? Camera.main.orthographicSize.ToString("0.00") : "-")}"
            + $" | music {music.clip.name}{(music.mute ? " muted" : "")} | sfx {string.Join(",", sfx.played.Select(c => c.name))}"
            + $" | {flags} | button {(Button.selected ? Button.selected.name : "-")}";
        // Clearing makes each status line list only the effects played since the previous one; the
        // music source's list is never cleared.
        sfx.played.Clear();
        return line;
    }

    static string Position(GameObject o) => o ? $"{o.transform.position.x:0.00},{o.transform.position.y:0.00}" : "-";
}
