// The host's part: starts the Start scene, runs the frames, feeds typed keys in and prints the screen.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Session drives the game through Host. The constructor loads the Start scene. Do turns one typed
/// command into input for a single frame, then runs frames until the game settles. Screen reads the
/// result back as text.
/// </summary>
public class Session
{
    // A binary fraction, so that a move's steps add up to the tile exactly.
    public const float Step = 1f / 64;
    /// <summary>
    /// These names go straight to Input.PressButton, so each press lasts for one frame only.
    /// </summary>
    static readonly string[] Buttons = { "Submit", "Cancel", "Pause", "Flip", "Generate", "Reset" };
    /// <summary>
    /// Set by the quitting handler that the constructor hooks up. Main stops reading input once it
    /// is true.
    /// </summary>
    public bool Quit;

    public Session(int seed)
    {
        Host.Reset();
        UnityEngine.Random.InitState(seed);
        Scenes.Install();
        Application.quitting += () => Quit = true;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Start");
        // Two frames. The load swaps in the Start scene at the end of the first frame, so the
        // second frame already runs with it.
        Run(Step * 2);
    }

    public void Run(float seconds)
    {
        // Runs one frame for each Step that fits below seconds. For example, Run(0.1) runs 7
        // frames, since 0.1 × 64 = 6.4. Zero or negative seconds run none. Step is a binary
        // fraction, so t adds up exactly.
        for (float t = 0; t < seconds; t += Step) Host.Frame(Step);
    }

    // Runs one command; what it started (a move, a fade, a growing sphere) gets the frames to finish.
    public string Do(string command)
    {
        // The limit of 2 keeps everything after the first space as one word, so a button name may
        // contain spaces.
        var words = command.Split(' ', 2);
        // A "wait" whose argument does not parse falls through every branch and is reported as an
        // unknown command. A good wait only runs frames and does not wait for the game to settle.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            Run(seconds);
            return null;
        }
        if (words[0] == "click" && words.Length == 2)
        {
            // GameObject.Find sees active objects only, so a button on a hidden canvas is reported
            // as not showing. The click calls the listeners directly, with no input frame.
            var button = GameObject.Find(words[1])?.GetComponent<Button>();
            if (button == null) return "no button " + words[1] + " shows";
            button.onClick.Invoke();
        }
        else if (command == "left" || command == "right") Input.SetAxis("Horizontal", command == "left" ? -1 : 1);
        else if (command == "up" || command == "down") Input.SetAxis("Vertical", command == "down" ? -1 : 1);
        else if (Array.IndexOf(Buttons, command) >= 0) Input.PressButton(command);
        else return "unknown command: " + command;
        // The input is held for this frame only, because Input clears buttons and axes when the
        // frame ends. Left and down give -1; right and up give +1.
        Host.Frame(Step);
        // Keeps stepping while Busy reports work in progress, for at most 20 seconds of steps
        // (1280 frames), so a state that never settles still returns.
        for (float t = 0; Busy() && t < 20; t += Step) Host.Frame(Step);
        // A fixed tail of five frames (5/64 s) runs whether or not anything was busy.
        Run(Step * 5);
        return null;
    }

    /// <summary>
    /// Busy is true during a transition, while the active player moves, or while any
    /// ObjectChangingSphere exists. The player check uses the engine's bool operator, so a missing
    /// or destroyed player counts as not moving.
    /// </summary>
    static bool Busy()
    {
        var game = GameManager.Instance;
        return game.CurrentState == GameState.Transitioning || (game.ActivePlayer && game.ActivePlayer.IsMoving)
            || UnityEngine.Object.FindObjectsOfType<ObjectChangingSphere>().Length > 0;
    }

    /// <summary>
    /// The screen starts with "state: X". Next comes each active direct child of the manager,
    /// treated as a canvas, in brackets with its widgets. Last come the key line and the grid. The
    /// grid's top row is the highest z. Each cell is a pillar letter, a mark and a space: "C@ " is
    /// an up close pillar with the player on it, and "f  " is an empty down far pillar.
    /// </summary>
    public string Screen()
    {
        var game = GameManager.Instance;
        var screen = new StringBuilder("state: " + game.CurrentState + "\n");
        // selected stays null when no active EventSystem exists, and then no button is shown in
        // angle brackets.
        var selected = GameObject.Find("EventSystem")?.GetComponent<EventSystem>().currentSelectedGameObject;
        for (int i = 0; i < game.transform.childCount; i++)
        {
            var canvas = game.transform.GetChild(i);
            if (canvas.gameObject.activeSelf) Widgets(canvas, selected, screen.Append('[').Append(canvas.name).Append(']'));
        }
        // Until a stage's pillars and player exist, only the header and the widgets print.
        if (game.pillars == null || !game.ActivePlayer) return screen.Append('\n').ToString();
        screen.Append("\nkey: ").Append(game.ActivePlayer.HasKey ? "held" : "not held").Append('\n');
        // An unset cell holds '\0', which means no mark.
        var marks = new char[game.CurrentStage.XTiles, game.CurrentStage.ZTiles];
        foreach (var item in UnityEngine.Object.FindObjectsOfType<Collectable>())
            Mark(marks, item.transform.position, item is Key ? (game.ActivePlayer.HasKey ? ' ' : 'k') : item is TimeClock ? '+' : '~');
        // The player is marked last, so '@' overwrites an item on the same tile.
        Mark(marks, game.ActivePlayer.transform.position, '@');
        for (int z = game.CurrentStage.ZTiles - 1; z >= 0; z--)
        {
            for (int x = 0; x < game.CurrentStage.XTiles; x++)
            {
                var pillar = game.pillars[x, z];
                // The letter is picked by the pillar type's enum value and must follow the
                // Legend's order. A missing pillar prints '?', which ToLower leaves as it is.
                char letter = pillar ? "CFOSGUTXY"[(int)pillar.PillarType] : '?';
                char mark = marks[x, z];
                // A tick pillar with no other mark shows the first character of its TickText, such
                // as '3'. The path must match the nesting that Scenes builds, because
                // Transform.Find looks only at direct children.
                if (mark == 0 && pillar is TickPillar) mark = pillar.transform.Find("TickUI").Find("TickText").GetComponent<Text>().text[0];
                screen.Append(pillar && pillar.IsUp ? letter : char.ToLower(letter)).Append(mark == 0 ? ' ' : mark).Append(' ');
            }
            screen.Append('\n');
        }
        return screen.ToString();
    }

    /// <summary>
    /// Walks the tree depth first and skips inactive children along with their subtrees. A Text
    /// prints as "name: text" with line breaks flattened. A button prints its name, and the
    /// selected one is shown in angle brackets. A child with both a Text and a Button prints both.
    /// </summary>
    static void Widgets(Transform parent, GameObject selected, StringBuilder screen)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            var text = child.GetComponent<Text>();
            if (text) screen.Append(' ').Append(child.name).Append(": ").Append(text.text.Replace('\n', ' '));
            if (child.GetComponent<Button>()) screen.Append(child.gameObject == selected ? " <" + child.name + ">" : " " + child.name);
            Widgets(child, selected, screen);
        }
    }

    static void Mark(char[,] marks, Vector3 position, char mark)
    {
        // Rounds the world x and z to the nearest tile index. Math.Round rounds halves to even, so
        // 2.5 gives 2 and 3.5 gives 4. Positions off the grid and the blank mark ' ' are dropped.
        int x = (int)Math.Round(position.x), z = (int)Math.Round(position.z);
        if (x >= 0 && z >= 0 && x < marks.GetLength(0) && z < marks.GetLength(1) && mark != ' ') marks[x, z] = mark;
    }

    public const string Legend = "pillars: C close, F far, O one-use, S start, G goal, U used, T tick, X static, Y time-toggle;"
        + " upper case up, lower case down; @ player, k key, + time clock, ~ slow time, a digit a tick count";

    static void Main(string[] args)
    {
        // A seed is taken only from exactly "--seed N"; anything else uses Environment.TickCount.
        // A seed that is not a number makes int.Parse throw.
        int seed = args.Length == 2 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
        var session = new Session(seed);
        Console.WriteLine(Legend);
        Console.Write(session.Screen());
        string line;
        // Each non-blank line is trimmed and echoed after "> ". Then a refusal, "quit" or the new
        // screen is printed. The loop ends on quit or at the end of input.
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line.Trim());
            var refusal = session.Do(line.Trim());
            Console.Write(refusal != null ? refusal + "\n" : session.Quit ? "quit\n" : session.Screen());
        }
    }
}
