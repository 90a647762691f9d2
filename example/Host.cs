/*
 * Start resets the engine, can seed the random generator, builds either the game scene or the
 * tetrimo generator scene, and runs one second of frames. Run turns one typed line into a closure
 * that sets the input for a frame, advances the engine and returns Screen's text. Screen describes
 * the current state as text. For the game that is a 10 by 10 grid of characters, the three spawn
 * points with their tetrimos, the tutorial state and any failed-move sound. For the generator it
 * is the clicked cells and the built tetrimos. The static generator flag that Start sets decides
 * which of the two reports Screen writes.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

// Runs the frames, feeds the commands typed on standard input and prints what the screen shows.
public static class Host
{
    /// <summary>
    /// Set by Start from the arguments and read by Screen to choose between the generator report
    /// and the game report.
    /// </summary>
    static bool generator;

    public static string Start(string[] args)
    {
        // The tests call Start again and again, so the engine and the input handler's touch id are
        // reset before anything is built.
        Engine.Reset();
        InputHandler.touch_Id = -1;
        // The value after "--seed" seeds UnityEngine.Random, so with {"--seed", "7"} the random
        // draws repeat from run to run.
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0)
            UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Scenes.RegisterResources();
        // Any argument equal to "generator" switches to the generator scene, and the flag stays
        // set until the next Start.
        generator = args.Contains("generator");
        if (generator)
            Scenes.BuildGenerator();
        else
            Scenes.BuildGame();
        // One second of frames runs before the first screen is taken.
        Engine.Run(1f);
        return Screen();
    }

    /// <summary>
    /// Parsing and running are kept apart, and only exceptions raised while the words are parsed
    /// become "bad command". Examples are "wait x" (FormatException), "touch began 5" (a missing
    /// word, IndexOutOfRangeException) and "touch hop 1 2" (ArgumentException from Enum.Parse).
    /// Exceptions thrown while the command runs are not caught here.
    /// </summary>
    public static string Run(string line)
    {
        Func<string> command;
        try
        {
            command = Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "bad command: " + line;
        }
        // A null from Command means the first word is none of touch, click, button or wait.
        return command == null ? "unknown command: " + line : command();
    }

    // Reads a command's words; what it gives back runs the frames and answers with the screen.
    static Func<string> Command(string[] words)
    {
        switch (words[0])
        {
            case "touch":
                // The touch is built at parse time, so bad numbers fail before any frame runs. The
                // phase is matched ignoring case, so "began" gives TouchPhase.Began, and the
                // finger id is always 0.
                Touch touch = new Touch { fingerId = 0, phase = Enum.Parse<TouchPhase>(words[1], true), position = new Vector2(float.Parse(words[2]), float.Parse(words[3])) };
                return () =>
                {
                    // The touch is present for exactly one frame and is cleared afterwards, so the
                    // next frame does not see the same phase again. A drag therefore needs
                    // separate began, moved and ended commands.
                    Input.touches = new[] { touch };
                    Engine.Frame();
                    Input.touches = new Touch[0];
                    return Screen();
                };
            case "click":
                // click x y sets the mouse position with z 0 and holds the button down for a
                // single frame.
                Vector3 position = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
                return () =>
                {
                    Input.mousePosition = position;
                    Input.mouseButtonDown = true;
                    Engine.Frame();
                    Input.mouseButtonDown = false;
                    return Screen();
                };
            case "button":
                string name = words[1];
                return () =>
                {
                    // The button is looked up by object name when the command runs, not when it is
                    // parsed, so it must exist at that moment. Its handler comes from
                    // Scenes.onClick and is invoked directly, then one frame runs to show the
                    // effect.
                    UnityEngine.UI.Button button = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == name);
                    if (button == null)
                        return "no button " + name + " on the screen";
                    Scenes.onClick[button]();
                    Engine.Frame();
                    return Screen();
                };
            case "wait":
                float seconds = float.Parse(words[1]);
                return () =>
                {
                    // wait runs the engine for the given seconds, which lets timed movement, such
                    // as a tetrimo going back to its spawn point, finish.
                    Engine.Run(seconds);
                    return Screen();
                };
            default:
                return null;
        }
    }

    /// <summary>
    /// Projects a world point through the main camera and rounds it to whole pixels, so a screen
    /// point (134.6, 339.4) gives "135,339". Screen compares these strings, so positions that round
    /// to the same pixel count as equal.
    /// </summary>
    static string At(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return Math.Round(p.x) + "," + Math.Round(p.y);
    }

    // The shape of a tetrimo from its pieces, rows from the top joined by '/'.
    static string Shape(Tetrimo t)
    {
        // Local positions are doubled and rounded so the half-unit offsets of a centred tetrimo
        // become exact integers, and y is negated so rows grow downwards. Neighbouring pieces then
        // lie 2 apart, hence the /2 and the steps of 2. Pieces at (-0.5, 0.5), (-0.5, -0.5) and
        // (0.5, -0.5) give cells (-1,-1), (-1,1) and (1,1), width and height 2, and the result
        // "#./##".
        var cells = t.tetrimoPieces.Select(p => ((int)Math.Round(p.transform.localPosition.x * 2), (int)Math.Round(-p.transform.localPosition.y * 2))).ToList();
        int left = cells.Min(c => c.Item1), top = cells.Min(c => c.Item2);
        int width = (cells.Max(c => c.Item1) - left) / 2 + 1, height = (cells.Max(c => c.Item2) - top) / 2 + 1;
        return string.Join("/", Enumerable.Range(0, height).Select(r => new string(Enumerable.Range(0, width).Select(c => cells.Contains((left + 2 * c, top + 2 * r)) ? '#' : '.').ToArray())));
    }

    /// <summary>
    /// Writes a header of column numbers, then ten rows of ten characters. Grid pieces are read
    /// row-major, so row r holds pieces r*10 to r*10+9.
    /// </summary>
    static void AppendGrid(StringBuilder s, Func<GridPiece, char> cell)
    {
        s.AppendLine("   0 1 2 3 4 5 6 7 8 9");
        for (int r = 0; r < 10; r++)
            s.AppendLine(r + "  " + string.Join(" ", Grid.instance.gridPieces.Skip(r * 10).Take(10).Select(cell)));
    }

    public static string Screen()
    {
        var s = new StringBuilder();
        if (generator)
        {
            // The generator report takes the clicked pieces of the first TetrimoGenerator found,
            // draws filled cells as '#', and gives each tetrimo's world position, piece offsets
            // and box collider.
            s.AppendLine("cells clicked: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<TetrimoGenerator>()[0].clickedGridPieces.Select(p => p.name)));
            AppendGrid(s, p => p.isFilled ? '#' : '.');
            foreach (Tetrimo t in UnityEngine.Object.FindObjectsOfType<Tetrimo>())
            {
                BoxCollider2D box = t.GetComponent<BoxCollider2D>();
                s.AppendLine($"{t.name} at {(Vector2)t.transform.position}: pieces {string.Join(" ", t.tetrimoPieces.Select(p => (Vector2)p.transform.localPosition))}; collider offset {box.offset} size {box.size}");
            }
            return s.ToString();
        }

        s.AppendLine($"score {ScoreHandler.instance.score} | {BramerexGameManager.instance.gameState} | music {(BackgroundMusic.instance.audio.isPlaying ? "playing" : "off")} | banner {(CAdMobManager.s_oAdMobManager.bannerShown ? "shown" : "hidden")}");
        // Filled cells drawn with this sprite are the highlighted ones, reported as '*'.
        Sprite light = Resources.Load<Sprite>("fangkuai1_light");
        TutorialManager tutorial = TutorialManager.instance;
        // While the tutorial shows, something counts as lit when its sorting order is above the
        // tutorial shadow's, that is, when it is drawn over the shadow.
        Func<int, bool> lit = order => tutorial.isShowingTutorial && order > tutorial.tutorialShadow.SortingOrder;
        // The first matching case wins. 'x' is a cell whose block shader is on, as under a dragged
        // tetrimo; '*' is a highlighted filled cell; '#' is filled; 'o' is an empty cell lit above
        // the tutorial shadow; '.' is anything else.
        AppendGrid(s, p => p.blockShader.enabled ? 'x' : p.isFilled && p.graphicWhenFilled.sprite == light ? '*' : p.isFilled ? '#' : lit(p.graphicWhenFilled.sortingOrder) ? 'o' : '.');
        for (int i = 0; i < 3; i++)
        {
            TetrimoSpawnPoint point = TetrimoSpawner.instance.tetrimoSpawnPoints[i];
            Tetrimo t = point.assignedTetrimo;
            s.Append($"spawn {i + 1} at {At(point.transform.position)}: ");
            // "now at" appears only when the tetrimo's rounded screen position differs from its
            // spawn point's, as while it is dragged or moving back.
            s.Append(t == null ? "empty" : t.name + " " + Shape(t) + (At(t.transform.position) == At(point.transform.position) ? "" : " now at " + At(t.transform.position)));
            // During the tutorial, a spawn point not drawn above the shadow is marked obscured.
            s.AppendLine(tutorial.isShowingTutorial && !lit(point.SortingOrder) ? " (obscured)" : "");
        }
        if (tutorial.isShowingTutorial)
        {
            // Passing true also searches inactive children, so the canvas is found even when it is
            // inactive.
            bool completed = tutorial.GetComponentInChildren<TutorialManagerCanvas>(true).tutorialCompletedElements.activeSelf;
            // Tutorial and step indexes are printed counting from 1, and the hand counts as hidden
            // when its sprite's alpha is 0.
            s.AppendLine($"tutorial {tutorial.tutorialToShowIndex + 1} step {tutorial.tutorialStepToShowIndex + 1}: hand " + (tutorial.tutorialhand.GetComponent<SpriteRenderer>().color.a > 0 ? "at " + At(tutorial.tutorialhand.transform.position) : "hidden") + (completed ? "; completed! button next or skip" : "; button skip"));
        }
        if (SoundsManager.instance.moveFailedSound.isPlaying)
            s.AppendLine("sound: move failed");
        // Stopping the sound after reporting it keeps the next screen from reporting the same
        // failed move again.
        SoundsManager.instance.moveFailedSound.Stop();
        return s.ToString();
    }
}
