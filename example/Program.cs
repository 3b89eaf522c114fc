// The engine's part of the game: lays out each scene as it is loaded, plays it from commands typed
// one a line, stepping the stand-in engine's frame loop, and prints what a player would see.
using System;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame is 0.02 s, so 50 frames make one second of game time: "right 50" holds the arrow
    /// for exactly one second.
    /// </summary>
    const float Frame = 0.02f;
    /// <summary>
    /// Words a movement command may combine, in pairs of negative then positive direction for the
    /// horizontal and then the vertical axis.
    /// </summary>
    static readonly string[] Directions = { "left", "right", "down", "up" };

    public static int Scene;
    public static bool Quit;
    public static MenuButtons Menu;
    public static GameObject HelpPanel, Player, Camera, Body;
    public static Slider Health, Evolution;
    public static GameObject[] Enemies;

    static Program()
    {
        // The static constructor runs before Start, so the hook is in place when Engine.Step
        // performs the first load; plain assignment replaces any handler set earlier.
        SceneManager.sceneLoaded = Layout;
        Application.quitting += () => Quit = true;
    }

    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        while (!Quit && (line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    // The game starts in the menu.
    public static void Start()
    {
        // Cleared so the game can be started again after quitting, as the tests do.
        Quit = false;
        SceneManager.LoadScene(0);
        // A zero-length frame advances no time, and at its end the pending load empties the world
        // and calls Layout(0).
        Engine.Step(0);
    }

    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A trailing integer is a repeat count only when other words come before it: "right 50"
        // gives count 50 and names ["right"], while "50" alone stays a name and ends up unknown.
        bool counted = words.Length > 1 && int.TryParse(words[^1], out _);
        int count = counted ? int.Parse(words[^1]) : 1;
        var names = counted ? words[..^1] : words;
        int scene = Scene;
        // Every word must be a direction; a repeated word changes nothing, and "left right"
        // cancels to 0 on the horizontal axis.
        if (words.Length > 0 && names.All(Directions.Contains))
        {
            Input.axes["Horizontal"] = Axis(names, "left", "right");
            Input.axes["Vertical"] = Axis(names, "down", "up");
            Steps(count);
            // Cleared so the trailing frame below runs with no arrow held.
            Input.axes.Clear();
        }
        else if (line == "click")
        {
            Input.mouseButtons.Add(0);
            Steps(1);
            // The button is held for one frame only.
            Input.mouseButtons.Remove(0);
        }
        else if (line == "esc")
        {
            Input.keysDown.Add(KeyCode.Escape);
            // Not removed here, since Engine.Step clears pressed keys at the end of each frame.
            Steps(1);
        }
        else if (counted && words.Length == 2 && words[0] == "wait")
            Steps(count);
        else if (Scene == 0 && counted && words.Length == 2 && words[0] == "play" && count is >= 0 and <= 2)
            Menu.LoadLevel(count);
        else if (Scene == 0 && line == "help")
            Menu.Help();
        else if (Scene == 0 && line == "quit")
            Menu.QuitGame();
        else
            return "unknown command: " + line;
        // Every accepted command except wait ends with one input-free frame, so "wait 5" steps
        // exactly 5 frames and "right 50" steps 51. words is never empty here, because an empty
        // line falls through to unknown. After quitting no frame runs, and Main's loop stops.
        if (words[0] != "wait" && !Quit)
            Steps(1);
        // A newly loaded scene runs its first frame before it is shown.
        if (Scene != scene)
            Steps(1);
        return Show();
    }

    /// <summary>
    /// 1 for the positive word, -1 for the negative, 0 for both or neither: "right up" gives 1 on
    /// each axis.
    /// </summary>
    static float Axis(string[] names, string negative, string positive) =>
        (names.Contains(positive) ? 1 : 0) - (names.Contains(negative) ? 1 : 0);

    static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(Frame);
    }

    /// <summary>
    /// Scene 1 is the level and 0 the menu; any other scene shows only the Body.
    /// </summary>
    public static string Show()
    {
        if (Scene == 0)
            return "menu: help " + (HelpPanel.activeSelf ? "shown" : "hidden");
        if (Scene != 1)
            return $"scene {Scene}: body at {Body.transform.position}";
        // A negative x scale means the player faces left.
        return $"level: player at {Player.transform.position} facing {(Player.transform.localScale.x < 0 ? "left" : "right")}, "
            + $"health {Health.value}/{Health.maxValue}, evolution {Evolution.value}/{Evolution.maxValue}, camera at {Camera.transform.position}"
            + string.Concat(Enemies.Select(e => $", {e.name} at {e.transform.position} {e.GetComponent<SpriteRenderer>().sprite.name}"));
    }

    /// <summary>
    /// Called from Engine.Step after every object has been dropped, so each scene is built afresh;
    /// the fields of other scenes keep their dropped objects.
    /// </summary>
    static void Layout(int scene)
    {
        Scene = scene;
        if (scene == 0)
        {
            HelpPanel = new GameObject("Help Panel");
            // Inactive objects get no script calls and no physics from the engine.
            HelpPanel.SetActive(false);
            Menu = new GameObject("Menu").AddComponent<MenuButtons>();
            Menu.helpPanel = HelpPanel;
        }
        else if (scene == 1)
        {
            Player = new GameObject("Player");
            Player.AddComponent<Rigidbody2D>();
            Player.AddComponent<SpriteRenderer>();
            // Solid circle of radius 0.5: it touches an enemy's 0.5 circle when centres are closer
            // than 1, which sends OnCollisionEnter2D.
            Player.AddComponent<CircleCollider2D>();
            // Trigger circle of radius 1.5; with an enemy's 0.5 it overlaps while centres are
            // closer than 2, sending OnTriggerStay2D every such frame.
            var reach = Player.AddComponent<CircleCollider2D>();
            reach.radius = 1.5f;
            reach.isTrigger = true;
            var character = Player.AddComponent<CharacterController>();
            character.healthBar = new GameObject("Health Bar");
            // One Slider serves both as the bar's slider and as Program.Health; Evolution below is
            // wired the same way.
            Health = character.healthBar.AddComponent<HealthBar>().slider = character.healthBar.AddComponent<Slider>();
            character.evolutionBar = new GameObject("Evolution Bar");
            Evolution = character.evolutionBar.AddComponent<EvolutionBar>().slider = character.evolutionBar.AddComponent<Slider>();

            Camera = new GameObject("Main Camera");
            Camera.transform.position = new Vector3(0, 0, -10);
            Camera.AddComponent<CameraController>().player = Player;

            // Order matters: Show and the tests take Enemies[0] as the guard.
            Enemies = new[] { Enemy("guard", 0, 7), Enemy("patrol", 20, 0), Enemy("wanderer", -40, 0) };
            var guard = Enemies[0].AddComponent<Guard>();
            guard.player = Player;
            guard.guardPos = Point(0, 7);
            var patrol = Enemies[1].AddComponent<Patrol>();
            patrol.player = Player;
            // The first waypoint is the patrol's own starting point.
            patrol.patrolWaypoints = new[] { Point(20, 0), Point(20, 8), Point(26, 8) };
            Enemies[2].AddComponent<Wander>().player = Player;
        }
        else if (scene == 2)
        {
            Body = new GameObject("Body");
            Body.AddComponent<Rigidbody2D>();
            Body.AddComponent<PlayerMovement>();
        }
    }

    static GameObject Enemy(string name, float x, float y)
    {
        // Each enemy starts alive, its renderer holding the sprite named live; Show and the tests
        // read these names.
        var enemy = new GameObject(name) { tag = "Enemy" };
        enemy.transform.position = new Vector3(x, y, 0);
        var death = enemy.AddComponent<DeathUpdate>();
        death.liveSprite = new Sprite { name = "live" };
        death.deathSprite = new Sprite { name = "dead" };
        enemy.AddComponent<SpriteRenderer>().sprite = death.liveSprite;
        enemy.AddComponent<CircleCollider2D>();
        enemy.AddComponent<AIPath>();
        return enemy;
    }

    static Transform Point(float x, float y)
    {
        // A bare object in the scene, dropped at the next load like the rest.
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, y, 0);
        return point;
    }
}
