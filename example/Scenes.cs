/*
 * Builds by hand the objects a Unity project would load. RegisterResources turns each text shape
 * into a tetrimo prefab and must run before either Build method: the game's tutorials load those
 * prefabs, and the generator hangs its seed piece under the same hidden holder. Each Build method
 * puts its whole tree under an inactive root and activates it once at the end. That way every
 * Awake sees the finished scene, and every Start waits for the engine's next frame. The small
 * helpers build cells, pieces and renderers the same way for both scenes. Button handlers go into
 * onClick, which is shared across builds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Unity's part: the assets under Resources and the two scenes, laid out as the editor would.
public static class Scenes
{
    /// <summary>
    /// The game grid's centre sits at y = GridY with cells CellSize apart, and the three spawn
    /// points sit below it at y = SpawnY.
    /// </summary>
    public const float GridY = 3f, CellSize = 1.32f, SpawnY = -6f;

    // The 29 tetrimos: name, weight (108 in all) and shape, rows from the top.
    static readonly (string name, int weight, string shape)[] tetrimos =
    {
        ("Dot", 3, "#"), ("I2h", 4, "##"), ("I2v", 4, "#/#"), ("I3h", 4, "###"), ("I3v", 4, "#/#/#"),
        ("I4h", 4, "####"), ("I4v", 4, "#/#/#/#"), ("I5h", 3, "#####"), ("I5v", 3, "#/#/#/#/#"),
        ("O2", 4, "##/##"), ("O3", 3, "###/###/###"), ("L3a", 4, "#./##"), ("L3b", 4, ".#/##"),
        ("L3c", 4, "##/#."), ("L3d", 4, "##/.#"), ("L5a", 3, "#../#../###"), ("L5b", 3, "..#/..#/###"),
        ("L5c", 3, "###/#../#.."), ("L5d", 3, "###/..#/..#"), ("T4u", 4, ".#./###"), ("T4d", 4, "###/.#."),
        ("T4l", 4, ".#/##/.#"), ("T4r", 4, "#./##/#."), ("S4h", 4, ".##/##."), ("S4v", 4, "#./##/.#"),
        ("Z4h", 4, "##./.##"), ("Z4v", 4, ".#/##/#."), ("L4", 4, "#./#./##"), ("J4", 4, ".#/.#/##"),
    };

    /// <summary>
    /// Holder of every prefab. It is kept inactive, so no prefab runs Awake or Start, while
    /// Instantiate, which checks only the source's own activeSelf, still returns active clones.
    /// </summary>
    static GameObject assets;
    /// <summary>
    /// The one sprite given to every renderer built here.
    /// </summary>
    static Sprite blank;

    // What each button is wired to, as its onClick would be in the editor.
    public static Dictionary<UnityEngine.UI.Button, System.Action> onClick = new Dictionary<UnityEngine.UI.Button, System.Action>();

    public static void RegisterResources()
    {
        // Cleared so that handlers of buttons from an earlier build don't linger.
        onClick.Clear();
        assets = new GameObject("Resources");
        assets.SetActive(false);
        blank = new Sprite { name = "blank" };
        Resources.Register("fangkuai1_light", new Sprite { name = "fangkuai1_light" });

        foreach (var (name, weight, shape) in tetrimos)
        {
            GameObject go = Child(assets, name, Vector3.zero);
            Tetrimo tetrimo = go.AddComponent<Tetrimo>();
            string[] rows = shape.Split('/');
            var pieces = new List<TetrimoPiece>();
            // Centres each shape on the prefab's origin with x = c - (width - 1) / 2 and y =
            // (height - 1) / 2 - r, so rows go down. For T4u (".#./###", 3 wide, 2 high) the
            // pieces sit at (0, 0.5), (-1, -0.5), (0, -0.5) and (1, -0.5). Width is taken from the
            // first row, which holds since every row in the table is as wide as its first.
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] == '#')
                        pieces.Add(Piece(go, new Vector3(c - (rows[0].Length - 1) / 2f, (rows.Length - 1) / 2f - r)));
            tetrimo.weight = weight;
            tetrimo.tetrimoPieces = pieces.ToArray();
            // Matches the sorting order 10 that Piece gives each piece's renderer.
            tetrimo.originalSortingOrder = 10;
            // Tutorial here and GridPiece.ShowFilledLook look prefabs up under this path.
            Resources.Register("Tetrimos/" + name, go);
        }
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition, params System.Type[] types)
    {
        var go = new GameObject(name, types);
        // Attached without keeping world position, so the localPosition set next is exactly where
        // the child sits relative to its parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static T Renderer<T>(GameObject go, int sortingOrder, bool enabled = true) where T : SpriteRenderer, new()
    {
        T sr = go.AddComponent<T>();
        sr.sprite = blank;
        sr.sortingOrder = sortingOrder;
        sr.enabled = enabled;
        return sr;
    }

    static TetrimoPiece Piece(GameObject parent, Vector3 localPosition)
    {
        GameObject go = Child(parent, "piece", localPosition);
        TetrimoPiece piece = go.AddComponent<TetrimoPiece>();
        Renderer<SpriteRenderer>(go, 10);
        // Tetrimo.GenerateCollider reads the first piece's collider size through coll.
        piece.coll = go.AddComponent<BoxCollider2D>();
        return piece;
    }

    static void Button(GameObject parent, string name, System.Action handler)
    {
        // Handlers live only in onClick, keyed by the button.
        onClick[Child(parent, name, Vector3.zero).AddComponent<UnityEngine.UI.Button>()] = handler;
    }

    static Vector3 CellPosition(int r, int c)
    {
        // The centre of cell (r, c) on screen, with the ten cells spread evenly around x = 0 and y
        // = GridY. For example, CellPosition(5, 4) = (1.32 × -0.5, 3 + 1.32 × -0.5) = (-0.66,
        // 2.34).
        return new Vector3(CellSize * (c - 4.5f), GridY + CellSize * (4.5f - r));
    }

    // An InspectorGrid of 10 x 10 cells, its private field set as the inspector sets it.
    static InspectorGrid Cells(System.Func<int, int, bool> enabled)
    {
        var grid = new InspectorGrid { rows = 10, columns = 10 };
        bool[] bools = new bool[100];
        for (int i = 0; i < 100; i++)
            bools[i] = enabled(i / 10, i % 10);
        typeof(InspectorGrid).GetField("enabledBools", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(grid, bools);
        return grid;
    }

    // A step: drag the tetrimo of spawn point `point` onto the cells from (r, c) to (r + rows - 1, c + columns - 1).
    static TutorialStep Step(GameObject point, int r, int c, int rows, int columns)
    {
        // The hand starts at the spawn point's local position, which is also its world position
        // because the spawner sits at the origin, e.g. (-4.5, -6). It ends at the midpoint of the
        // first and last cell: for Step(points[0], 5, 4, 1, 3) that is (CellPosition(5, 4) +
        // CellPosition(5, 6)) / 2 = ((-0.66 + 1.98) / 2, 2.34) = (0.66, 2.34).
        return new TutorialStep
        {
            clickableSpawnPoint = point.GetComponent<TetrimoSpawnPoint>(),
            handStartPosition = point.transform.localPosition,
            handEndPosition = (CellPosition(r, c) + CellPosition(r + rows - 1, c + columns - 1)) / 2,
            fillableGridPieces = Cells((i, j) => i >= r && i < r + rows && j >= c && j < c + columns),
        };
    }

    static TutorialSettings Tutorial(GameObject completedElements, string[] tetrimoNames, System.Func<int, int, bool> filled, params TutorialStep[] steps)
    {
        // Each tutorial gets its own OnCompletedGraphic under the shared completed-elements panel.
        // Tetrimos are loaded by name, so RegisterResources must have run first.
        return new TutorialSettings
        {
            tetrimoToSpawn = tetrimoNames.Select(n => Resources.Load<Tetrimo>("Tetrimos/" + n)).ToArray(),
            tutorialGridPiecesConfiguration = Cells(filled),
            tutorialSteps = steps,
            onCompletedGraphic = Child(completedElements, "OnCompletedGraphic", Vector3.zero, typeof(RectTransform)).AddComponent<OnCompletedGraphic>(),
        };
    }

    static void Camera(GameObject root)
    {
        Child(root, "Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
    }

    // A Grid of 10 x 10 pieces, one unit apart in its container, a cell `scale` units wide on screen.
    static GridPiecesContainer Grid(GameObject root, Vector3 position, float scale)
    {
        GameObject grid = Child(root, "Grid", position);
        grid.transform.localScale = Vector3.one * scale;
        grid.AddComponent<Grid>();
        GameObject container = Child(grid, "GridPiecesContainer", Vector3.zero);
        // Pieces are created row by row, column by column. This is the row-major order Grid.Awake
        // relies on when it indexes them as r * size + c.
        for (int r = 0; r < 10; r++)
        {
            for (int c = 0; c < 10; c++)
            {
                GameObject go = Child(container, r + "," + c, new Vector3(c, -r));
                GridPiece piece = go.AddComponent<GridPiece>();
                go.AddComponent<BoxCollider2D>();
                // Both renderers start hidden, and the shader draws one order above the filled
                // graphic, as GridPiece.SetIlluminated also keeps it.
                piece.graphicWhenFilled = Renderer<SpriteRenderer>(Child(go, "graphic", Vector3.zero), 1, false);
                piece.blockShader = Renderer<SpriteRenderer>(Child(go, "shader", Vector3.zero), 2, false);
            }
        }
        return container.AddComponent<GridPiecesContainer>();
    }

    public static void BuildGame()
    {
        var root = new GameObject("Game");
        // Inactive while being built: Grid's Awake counts the GridPieces, which are added only
        // after the Grid component, so it must not run before root.SetActive(true).
        root.SetActive(false);
        Camera(root);
        GridPiecesContainer container = Grid(root, new Vector3(0, GridY), CellSize);

        GameObject spawner = Child(root, "TetrimoSpawner", Vector3.zero);
        spawner.AddComponent<TetrimoSpawner>().scaleFactorOnSpawnPoint = 0.6f;
        var points = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Spawn points at x = -4.5, 0 and 4.5, all at y = SpawnY.
            GameObject point = points[i] = Child(spawner, "SpawnPoint" + (i + 1), new Vector3(4.5f * (i - 1), SpawnY));
            point.AddComponent<TetrimoSpawnPoint>();
            Renderer<SpriteRenderer>(point, 5);
            point.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
        }

        Child(root, "InputHandler", Vector3.zero).AddComponent<InputHandler>();

        GameObject tutorial = Child(root, "TutorialManager", Vector3.zero);
        TutorialManager manager = tutorial.AddComponent<TutorialManager>();
        manager.displayObjects = Child(tutorial, "DisplayObjects", Vector3.zero);
        manager.displayObjects.SetActive(false);
        GameObject hand = Child(manager.displayObjects, "TutorialHand", Vector3.zero);
        hand.AddComponent<TutorialHand>();
        // The hand, at order 60, draws above the pieces (10); the shadow, at 3, lies below them.
        Renderer<SpriteRenderer>(hand, 60);
        GameObject shadow = Child(manager.displayObjects, "TutorialShadow", Vector3.zero);
        shadow.AddComponent<TutorialShadow>();
        Renderer<SpriteRenderer>(shadow, 3);
        GameObject canvas = Child(manager.displayObjects, "TutorialManagerCanvas", Vector3.zero, typeof(RectTransform));
        TutorialManagerCanvas tutorialCanvas = canvas.AddComponent<TutorialManagerCanvas>();
        tutorialCanvas.tutorialCompletedElements = Child(canvas, "TutorialCompletedElements", Vector3.zero, typeof(RectTransform));
        tutorialCanvas.tutorialCompletedElements.SetActive(false);
        Button(canvas, "skip", tutorialCanvas.OnSkipButtonClick);
        Button(tutorialCanvas.tutorialCompletedElements, "next", tutorialCanvas.OnNextStepButtonClick);
        // includeInactive is needed because the panel holding the button was just deactivated.
        tutorialCanvas.nextStepButton = tutorialCanvas.tutorialCompletedElements.GetComponentInChildren<UnityEngine.UI.Button>(true);
        // In each tutorial the filled cells leave open exactly the cells of its steps, so each
        // placement completes a line. The first tutorial's steps close row 5 (columns 4 to 6, an
        // I3h's shape) and row 8 (columns 0 and 1, an I2h's). The second tutorial's step closes
        // column 3 (rows 2 to 4, an I3v's).
        manager.tutorialsSettings = new[]
        {
            Tutorial(tutorialCanvas.tutorialCompletedElements, new[] { "I3h", "I2h", "Dot" }, (r, c) => r == 5 && (c < 4 || c > 6) || r == 8 && c > 1,
                Step(points[0], 5, 4, 1, 3), Step(points[1], 8, 0, 1, 2)),
            Tutorial(tutorialCanvas.tutorialCompletedElements, new[] { "Dot", "I2h", "I3v" }, (r, c) => c == 3 && (r < 2 || r > 4),
                Step(points[2], 2, 3, 3, 1)),
        };

        GameObject gui = Child(root, "GUIManager", Vector3.zero);
        GameObject inGameGUI = Child(gui, "InGameGUI", Vector3.zero, typeof(RectTransform));
        // InGameGUI records this 100 in its Awake as the order to reset to.
        inGameGUI.AddComponent<Canvas>().sortingOrder = 100;
        gui.AddComponent<GUIManager>().inGameGUI = inGameGUI.AddComponent<InGameGUI>();

        GameObject sounds = Child(root, "SoundsManager", Vector3.zero);
        sounds.AddComponent<SoundsManager>().moveFailedSound = sounds.AddComponent<AudioSource>();
        GameObject music = Child(root, "BackgroundMusic", Vector3.zero);
        music.AddComponent<BackgroundMusic>().audio = music.AddComponent<AudioSource>();
        Child(root, "ScoreHandler", Vector3.zero).AddComponent<ScoreHandler>();
        Child(root, "BramerexGameManager", Vector3.zero).AddComponent<BramerexGameManager>();
        Child(root, "AdMobManager", Vector3.zero).AddComponent<CAdMobManager>();

        root.SetActive(true);
        // Called only after activation, once every Awake has run.
        container.MoveToCenter();
    }

    public static void BuildGenerator()
    {
        var root = new GameObject("Generator");
        root.SetActive(false);
        Camera(root);
        GridPiecesContainer container = Grid(root, Vector3.zero, 1);
        GameObject generator = Child(root, "TetrimoGenerator", Vector3.zero);
        TetrimoGenerator tetrimoGenerator = generator.AddComponent<TetrimoGenerator>();
        // The seed piece lives under the hidden prefab holder, so it stays inactive.
        tetrimoGenerator.seedTetrimoPiece = Piece(assets, Vector3.zero).gameObject;
        tetrimoGenerator.generationSpot = Child(root, "GenerationSpot", new Vector3(0, -8));
        Button(generator, "generate", tetrimoGenerator.OnGenerateButtonClick);
        root.SetActive(true);
        container.MoveToCenter();
    }
}
