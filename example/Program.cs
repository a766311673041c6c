// Plays the engine's part for the game's scripts: builds the scene that they look up, runs one frame
// when it loads, then one line of standard input after another at 1/60 s a frame, and prints a status
// line after each. A line is an optional frame count (default 1), then the keys held in those frames
// (D, A, RightArrow, LeftArrow, Space, B); "start" presses the start button, "turn" turns the player.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// Shared with the tests, which read and set these between input lines, and read by Run's
    /// status line.
    /// </summary>
    public static SkyManager sky;
    public static PlayerControllerScript player;
    public static Transform background;
    public static MeshRenderer stars;

    static void Main()
    {
        Load();
        // Reads until end of input; every line, even an empty one, runs at least one frame unless
        // it begins with a count of zero or less.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Load()
    {
        Engine.Clear();
        // This static flag outlives the scene, so each new Load (every test calls it) must clear
        // it by hand.
        SkyManager.GlobalVariables.fallStarted = false;

        var playerObject = new GameObject("Player");
        player = playerObject.AddComponent<PlayerControllerScript>();
        player.playerSpeed = 3;
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<SpriteRenderer>();
        var tino = new GameObject("Tino");
        tino.transform.parent = playerObject.transform;
        tino.AddComponent<Animator>();
        tino.AddComponent<SpriteRenderer>();

        var face = new GameObject("Face");
        face.AddComponent<FaceController>();
        face.AddComponent<Animator>();
        background = new GameObject("Background").transform;
        new GameObject("bedPosition").transform.position = new Vector3(0, -4, 0);
        var starField = new GameObject("Stars");
        stars = starField.AddComponent<MeshRenderer>();
        starField.AddComponent<StarScript>();

        var music = new GameObject("Music").AddComponent<MusicManager>();
        music.musicSource = music.gameObject.AddComponent<AudioSource>();
        music.effectsSource = music.gameObject.AddComponent<AudioSource>();
        music.tracks = new[] { new AudioClip { name = "calm" }, new AudioClip { name = "fall" } };
        music.inhaleSound = new AudioClip { name = "inhale" };
        music.collisionSound = new AudioClip { name = "collision" };

        sky = new GameObject("SkyManager").AddComponent<SkyManager>();
        sky.initialSpeed = 1;
        sky.multiplier = 1.001f;
        sky.maxSpeed = 5;
        // These are created as prefabs, so they stay out of Engine.scene and the status line
        // counts only their clones.
        sky.cloudPrefabs = new List<GameObject> { new GameObject("Cloud1", true), new GameObject("Cloud2", true) };
        sky.shootingStarPrefab = new GameObject("ShootingStar", true);
        sky.shootingStarPrefab.AddComponent<ShootingStarScript>();
        sky._mManager = music;
        // One empty frame runs every Start and a first Update before any input, so after Load
        // Time.frameCount is 1.
        Run("");
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        // A failed TryParse leaves frames at 0, hence the reset to 1; for "3 jump 2" the count is
        // 3, and both "jump" and "2" are reported as unknown.
        if (words.Count > 0 && int.TryParse(words[0], out frames)) words.RemoveAt(0);
        else frames = 1;

        var keys = new List<KeyCode>();
        foreach (var word in words)
        {
            // Words act in order before any frame runs, so "start turn D" starts the game, turns
            // the player, then holds D through the line's frames.
            if (word == "start")
            {
                sky.StartFall();
                player.StartGame();
            }
            else if (word == "turn") player.ChangeDirection();
            else if (Enum.GetNames<KeyCode>().Contains(word)) keys.Add(Enum.Parse<KeyCode>(word));
            else Console.WriteLine($"unknown word: {word}");
        }
        // The same keys are held in each of these frames, so a key counts as newly pressed only in
        // the first of them.
        for (int i = 0; i < frames; i++) Engine.Frame(keys);

        var position = player.transform.position;
        // An offset that was never set reads as zero.
        var offset = stars.material.GetTextureOffset("_MainTex");
        Console.WriteLine($"frame {Time.frameCount}: speed {SkyManager.GlobalVariables.currentSpeed:0.000}, " +
            $"background y {background.position.y:0.000}, player ({position.x:0.000}, {position.y:0.000}) " +
            $"alpha {player.GetComponent<SpriteRenderer>().color.a:0.000}, stars offset ({offset.x:0.000}, {offset.y:0.000}), " +
            $"shooting stars {Engine.scene.Count(o => o.name == "ShootingStar(Clone)")}, " +
            $"clouds {Engine.scene.Count(o => o.name.StartsWith("Cloud"))}");
    }
}
