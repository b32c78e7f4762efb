// The mini games, in their plainest form (no art): each game's scene, registered by name and named
// by the Mini Games screen's scene refs, holds its binding at its root, blank (see Filler), with the
// data the game reads. The games' cameras see the screen in pixels (a world unit is a pixel), so a
// screen point and an object's position are the same point.
//
// - memory: two pairs of cards, `card1` and `card2`, `card3` and `card4` (each shows the car it
//   holds; a pair is one car);
// - match shapes: two shapes, `shape1` at 400 300 and `shape2` at 400 700, and their holes at
//   1400 300 and 1400 700 (each game pairs shapes and holes anew);
// - balloon popping: four balloons, one each 15 s, half of them popped to win;
// - puzzle: one puzzle (`puzzle1`) of two parts, which fall into place let go at 410 240 and 1010 240;
// - colouring: one page (`page1`): two colours (`red`, `blue`) and an area at 960 540, 100 across.
using System;
using System.Reflection;
using Assets.Code.GameType;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.puzzle;
using Assets.modules.puzzle;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

static partial class Program {
  // A mini game's scene: its root holds the binding, with what build sets on it, the rest blank.
  static void miniGameScene<B>(object sceneRef, string name, Action<B> build) where B : MonoBehaviour {
    var path = "Assets/Scenes/MiniGames/" + name + ".unity";
    set(sceneRef, "_scenePath", path);
    EngineHost.registerScene(path, () => {
      var root = go(name);
      root.SetActive(false);
      build(Filler.fill(root.AddComponent<B>()));
      root.SetActive(true);
    });
  }

  static GameObject at(GameObject g, float x, float y) {
    g.transform.position = new Vector3(x, y);
    return g;
  }

  // a camera that sees the screen in pixels
  static Camera pixelCamera(Component root) {
    var camera = at(go("camera", root.transform), Screen.width / 2f, Screen.height / 2f).AddComponent<Camera>();
    camera.transform.position += new Vector3(0, 0, -10);
    camera.orthographic = true;
    camera.orthographicSize = Screen.height / 2f;
    return camera;
  }

  // a mini game's or a page's button, clicked by its own name
  static MiniGameSelectButton gameButton(Component root, string name) {
    var button = go(name, root.transform).AddComponent<MiniGameSelectButton>();
    return Filler.fill(with(button, "_button", button.gameObject.AddComponent<UIClickForwarder>()));
  }

  static void quitButton(Component binding) =>
    some(get(binding, "quitButton"), go("quitButton", binding.transform).AddComponent<UIClickForwarder>());

  static void miniGamesData(DataForGameType data) {
    var miniGames = named<MiniGamesData>("MiniGames");
    some(get(data, "_miniGamesData"), miniGames);
    var screen = miniGames.screenPrefab;
    object sceneRef(string game) => get(get(screen, game), "_sceneRef");

    miniGameScene<MemoryScreenBinding>(sceneRef("memory"), "Memory", memory => {
      MemoryCard card(int i) {
        var toggleable = at(go("card" + i, memory.transform), 300 * i, 540).AddComponent<TwoStateToggleable>();
        // a card turns over, and back
        foreach (var turn in new[] { "_transitionForward", "_transitionBackwards" })
          set(toggleable, turn, with(go(turn.TrimStart('_'), toggleable.transform).AddComponent<DOTweenAnimation>(),
            "animationType", DOTweenAnimationType.Scale, "endValueV3", Vector3.one, "duration", 0.25f,
            "autoPlay", false, "autoKill", false));
        return Filler.fill(with(toggleable.gameObject.AddComponent<MemoryCard>(), "_toggleable", toggleable));
      }
      set(memory, "_parts", new[] { new MemoryCardPair(card(1), card(2)), new MemoryCardPair(card(3), card(4)) });
      quitButton(memory);
    });

    miniGameScene<MatchShapesScreenBinding>(sceneRef("matchShapes"), "MatchShapes", shapes => {
      HoleAndShape part(int i, float y) => new HoleAndShape(
        at(go("shape" + i, shapes.transform), 400, y).AddComponent<Shape>(), at(go("hole" + i, shapes.transform), 1400, y).AddComponent<Hole>()
      );
      set(shapes, "_camera", pixelCamera(shapes));
      set(shapes, "_parts", new[] { part(1, 300), part(2, 700) });
      quitButton(shapes);
    });

    miniGameScene<BalloonPoppingScreenBinding>(sceneRef("balloonPopping"), "BalloonPopping", balloons => {
      var balloon = prefab("balloon");
      var popped = Filler.fill(with(balloon.AddComponent<Balloon>(), "collider", balloon.AddComponent<CircleCollider2D>()));
      asPrefab(balloon);
      with(balloons, "_balloonPrefabs", new[] { popped }, "amountOfBalloons", with((object) new URange(), "_from", 4u, "_to", 4u),
        "howManyBalloonsToPopToWin", new Percentage(0.5f), "spawnBalloonEverySeconds", 15f, "spawnWidth", 1000f);
    });

    var puzzleSolve = new PuzzleSolveScreenRef();
    miniGameScene<PuzzleSelectionScreenBinding>(sceneRef("puzzle"), "PuzzleSelection", selection => {
      var button = typeof(PuzzleSelectionScreenBinding).GetNestedType("PuzzleSelectionButton", BindingFlags.NonPublic);
      var solve = with(new PuzzleSelectionScreenBinding.MiniGameButtonWithPuzzleSolveScreenRef(),
        "_button", gameButton(selection, "puzzle1"), "_sceneRef", puzzleSolve);
      var buttons = Array.CreateInstance(button, 1);
      buttons.SetValue(Filler.fillUnder(with(Activator.CreateInstance(button, true), "_puzzleSolve", solve,
        "_puzzle", named<PuzzleBox>("Puzzle", "puzzleColumnCount", 2, "puzzleRowCount", 1)), selection.transform), 0);
      set(selection, "_puzzleButtons", buttons);
    });
    miniGameScene<PuzzleSolveScreenBinding>(puzzleSolve, "PuzzleSolve", puzzle => {
      var solveBinding = (PuzzleSolveBinding) get(puzzle, "puzzleSolveBinding");
      at(solveBinding.gameObject, Screen.width / 2f, Screen.height / 2f);
      // the puzzle's area, and the edge that parts share: a tab halfway along it
      ((RectTransform) get(solveBinding, "puzzleZone")).sizeDelta = new Vector2(1200, 600);
      var edge = go("edge", solveBinding.transform).AddComponent<Ferr2D_Path>();
      edge.pathVerts.AddRange(new[] { new Vector2(0, 0), new Vector2(40, 0), new Vector2(40, 15), new Vector2(60, 15), new Vector2(60, 0), new Vector2(100, 0) });
      set(get(solveBinding, "polylines"), "_polylines", new[] { edge });
      var part = (Component) get(solveBinding, "puzzlePartPrefab");
      var look = part.gameObject.AddComponent<MeshRenderer>();
      look.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
      set(part, "_renderer", look);
    });

    var coloringPage = new ColoringScreenRef();
    miniGameScene<ColoringBookBinding>(sceneRef("coloring"), "ColoringBook", book => set(book, "_colorableImages", new[] {
      with(new ColoringBookBinding.MiniGameButtonWithColoringScreenRef(), "_button", gameButton(book, "page1"), "_sceneRef", coloringPage)
    }));
    miniGameScene<ColoringScreenBinding>(coloringPage, "Coloring", coloring => {
      ClickableColor color(string name, Color value) {
        var clickable = go(name, coloring.transform).AddComponent<ClickableColor>();
        return with(clickable, "forwarder", clickable.gameObject.AddComponent<UIClickForwarder>(), "_color", value);
      }
      ColoringScreenBinding.UnityEitherRenderers image(GameObject g) =>
        new ColoringScreenBinding.UnityEitherRenderers(Either<Renderer, Graphic>.Right(g.AddComponent<Image>()));
      // the area to paint, and where the colour picked shows
      var area = at(go("area", coloring.transform), 960, 540);
      set(area.AddComponent<Colorable>(), "renderers", new[] { image(area) });
      area.AddComponent<CircleCollider2D>().radius = 50;
      with(coloring, "clickableColors", new[] { color("red", Color.red), color("blue", Color.blue) },
        "pickedColor", image(go("pickedColor", coloring.transform)), "camera", pixelCamera(coloring));
    });
  }
}
