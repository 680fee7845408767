/*
 * Plays the game headlessly: each test resets the engine, rebuilds everything with Scenes.Boot,
 * then sets controls through InputSystem.Set and advances 0.02-second frames before it checks
 * positions, velocities, animator flags, played clips and level state. The helpers look the
 * players up by name on every call, so a destroyed or hidden player reads as missing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string South = "<Gamepad>/buttonSouth", Start = "<Gamepad>/start", East = "<Gamepad>/buttonEast";

    static GameObject White => GameObject.Find("White");
    static GameObject Black => GameObject.Find("Black");
    static Vector3 At(GameObject o) => o.transform.position;
    static Vector2 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>().velocity;
    static bool Flag(string name) => White.GetComponent<Animator>().GetBool(name);
    static int Level => LevelController.instance.currentLevel;
    static AudioSource Music => AudioController.instance.musicSource;
    static bool Played(string clip) => AudioController.instance.sfxSource.played.Any(c => c.name == clip);

    static void Boot(bool toLevel = false)
    {
        Engine.Reset();
        Scenes.Boot();
        // Three frames run Awake and Start on the booted objects; afterwards the main menu exists,
        // as the first test checks.
        Engine.Frame(3);
        if (toLevel)
        {
            // Walks into the menu's door at x 3 until level 2 has loaded, then idles 60 frames so
            // the new scene can settle.
            Walk(1, () => Level == 2);
            Walk(0, 60);
        }
    }

    static void Press(string control, float value = 1, int frames = 0)
    {
        InputSystem.Set(control, value);
        Engine.Frame(frames);
    }

    static void Jump(int frames)
    {
        // Releasing first raises canceled and pressing raises performed; the button then stays
        // held for the given frames.
        Press(South, 0);
        Press(South, 1, frames);
    }

    static void Walk(float stick, int frames) => Press("<Gamepad>/leftStick/x", stick, frames);

    static void Walk(float stick, Func<bool> until)
    {
        Walk(stick, 0);
        // Gives up after 500 frames, which is 10 s of game time, and fails if the condition still
        // does not hold.
        for (int i = 0; i < 500 && !until(); i++)
        {
            Engine.Frame(1);
        }
        Assert.True(until());
    }

    static void ToCage()
    {
        Boot(true);
        Walk(1, () => At(White).x > 3.5f);
        Walk(0, 20);
        Jump(20);
    }

    [Fact]
    public void BootOpensTheMainMenu()
    {
        Boot();
        Assert.True(Level == 1 && LevelController.instance.isMainMenu && White && Black && GameObject.Find("Persistent") && !GameObject.Find("Loader"));
        Assert.Equal("MenuSong", Music.clip.name);
    }

    [Fact]
    public void StickWalksBothPlayers()
    {
        Boot();
        Walk(1, 20);
        Assert.True(Velocity(White).x > 4 && At(Black).x == At(White).x);
        Walk(-1, 15);
        Assert.True(Velocity(White).x < 0 && White.GetComponent<SpriteRenderer>().flipX);
        Walk(0, 20);
        Assert.Equal(0, Velocity(White).x);
    }

    [Fact]
    public void JumpIsCutOnReleaseAndFallsHeavierMirrored()
    {
        Boot();
        Jump(3);
        float rising = Velocity(White).y;
        Assert.True(rising > 0 && Velocity(Black).y == -rising);
        Press(South, 0);
        // jumpCutMultiplier 0.5 halves the rising speed on release; the check is to three
        // decimals.
        Assert.Equal(rising / 2, Velocity(White).y, 3);
        Engine.Frame(15);
        // 4 matches gravityScale 2 times gravityMultiplier 2 while falling; Black's is mirrored to
        // -4.
        Assert.True(Velocity(White).y < 0 && White.GetComponent<Rigidbody2D>().gravityScale == 4);
        Assert.Equal(-4, Black.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(6, false)]
    public void CoyoteTime(int frames, bool jumps)
    {
        Boot();
        Walk(-1, () => !Flag("grounded"));
        Engine.Frame(frames);
        Jump(1);
        Assert.Equal(jumps, Velocity(White).y > 0);
    }

    [Fact]
    public void JumpBufferAndNoJumpInTheAir()
    {
        Boot();
        Jump(10);
        float rising = Velocity(White).y;
        Jump(1);
        Assert.True(Velocity(White).y < rising);
        Engine.Frame(60);
        Assert.True(Flag("grounded") && Velocity(White).y == 0);
        Jump(10);
        Press(South, 0);
        // Releases in the air and waits until White falls below y 1.3, just above its resting
        // height of 1, so the next press comes before landing and is still honoured.
        Walk(0, () => Velocity(White).y < 0 && At(White).y < 1.3f);
        Jump(6);
        Assert.True(Velocity(White).y > 0);
    }

    [Fact]
    public void AnimatorFlagsAndAnimationEventSounds()
    {
        Boot(true);
        Walk(1, 10);
        Assert.True(Flag("moving") && Flag("grounded") && !Flag("jumping"));
        Jump(5);
        Assert.True(Flag("jumping") && !Flag("moving") && !Flag("grounded"));
        Press(South, 0);
        // 60 frames to the left take White from x 0 into the box at x -3.
        Walk(-1, 60);
        Assert.True(Flag("pushing"));
        White.SendMessage("LeftSound");
        Assert.True(Played("LeftStep"));
    }

    [Fact]
    public void MovingPlatformWaitsAndCarriesThePlayer()
    {
        Boot(true);
        // Past x 10.8 White stands on the lift; with the lift at its top (y 3), White rests at
        // about 3 + 1 = 4.
        Walk(1, () => At(White).x > 10.8f);
        Walk(0, () => At(White).y > 3.99f);
        // 100 frames are 2 s, inside the 3 s wait, so the lift is still at the top.
        Engine.Frame(100);
        Assert.Equal(4, At(White).y, 2);
        Walk(0, () => At(White).y < 1.01f);
        Walk(-1, 50);
        Assert.Null(White.transform.parent);
    }

    [Fact]
    public void CameraZoomsByDistance()
    {
        Boot(true);
        Assert.Equal(5, Camera.main.orthographicSize);
        // A 20-frame jump sends White up and Black down, widening the gap between them and so the
        // view; once both land, the size shrinks back.
        Jump(20);
        float wide = Camera.main.orthographicSize;
        Engine.Frame(40);
        Assert.True(wide > 5.5f && Camera.main.orthographicSize < wide);
    }

    [Fact]
    public void CageFreesTheAxolotlAndMutesMusicDuringVictory()
    {
        ToCage();
        Assert.True(GameObject.Find("Axolotl") && GameObject.Find("EndPoints") && !GameObject.Find("Particles"));
        Assert.True(Played("Cage") && Played("Victory") && Music.mute);
        // 100 frames are 2 s, the length of the Victory clip.
        Engine.Frame(100);
        Assert.False(Music.mute);
    }

    [Fact]
    public void EndPointsLoadTheNextLevelOnce()
    {
        ToCage();
        Walk(1, () => Played("Arrived"));
        Walk(0, 5);
        Jump(40);
        Assert.Equal(3, Level);
        Walk(0, 60);
        Assert.Equal(0, At(White).x);
    }

    [Fact]
    public void DoorLoadsTheNextLevelOnce()
    {
        Boot();
        Walk(1, () => Played("Key"));
        Walk(-1, 20);
        Walk(1, 20);
        Assert.Equal(2, Level);
        Walk(0, 60);
        Assert.True(!LevelController.instance.isMainMenu && Camera.main && GameObject.Find("Persistent"));
    }

    [Fact]
    public void DeathZoneHidesAndReloads()
    {
        Boot(true);
        // The spikes at x -7 sit in Black's row, so only Black is removed.
        Walk(-1, () => !Black);
        Assert.True(White && Played("Death"));
        Walk(0, 60);
        Assert.True(Level == 2 && At(Black).x == 0);
    }

    [Fact]
    public void MenuZoneRevealsAndSelectsItsButton()
    {
        Boot();
        Walk(-1, () => GameObject.Find("PlayButton"));
        Assert.Equal("PlayButton", Button.selected.name);
        // 25 more frames carry White out of the zone, which hides the button again.
        Walk(-1, 25);
        Assert.Null(GameObject.Find("PlayButton"));
    }

    [Fact]
    public void SongChangerSwitchesOnce()
    {
        Boot(true);
        Walk(1, () => Music.clip.name == "LevelSong");
        Walk(-1, 30);
        Walk(1, 30);
        // One Play comes from Boot's menu song and one from the changer; crossing back and forth
        // adds none.
        Assert.Equal(2, Music.played.Count);
    }

    [Fact]
    public void UISounds()
    {
        Boot();
        GameObject.Find("Persistent").SendMessage("OpenSound");
        Assert.True(Played("Open"));
    }

    [Fact]
    public void PauseAndBack()
    {
        Boot();
        Press(Start);
        Assert.Equal(1, Time.timeScale);
        Boot(true);
        Press(Start);
        Assert.True(Time.timeScale == 0 && GameObject.Find("PauseMenu"));
        LevelController.instance.menus[0].SetActive(true);
        Press(East);
        Assert.True(Time.timeScale == 0 && !GameObject.Find("Options"));
        Press(East, 0);
        Press(East);
        Assert.True(Time.timeScale == 1 && !GameObject.Find("PauseMenu"));
        Press("<Keyboard>/escape");
        Assert.Equal(0, Time.timeScale);
    }
}
