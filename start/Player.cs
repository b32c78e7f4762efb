// The player's screen and finger: between commands it runs frames until the game waits, then
// prints what is on screen; it reads the player's commands from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Components.DebugConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Player {
  // frames a command may run until the screen settles; the screen counts as settled when it
  // stays the same for QUIET frames
  const int BOUND = 6000, QUIET = 600, STEP = 10;
  const string HELP = "commands: click NAME | drag NAME X Y | touch X Y | send NAME MESSAGE [OTHER] | wait N | quit";

  public static void play(TextReader input) {
    settle();
    string line;
    while (!EngineHost.quitRequested && (line = input.ReadLine()) != null) {
      var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (w.Length == 0) continue;
      Console.WriteLine("> " + line);
      if (w[0] == "quit") return;
      // what the game throws on the player's input is logged, as the engine does
      missed = false;
      try { if (!command(w)) { Console.WriteLine(HELP); continue; } }
      catch (Exception e) { Debug.LogException(e); }
      if (!missed) settle();
    }
  }

  static bool command(string[] w) {
    float num(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
    switch (w[0]) {
      case "click" when w.Length == 2: {
        if (!(find(w[1], clickables()) is GameObject target)) return true;
        var e = pointer(target.transform.position);
        ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerClickHandler);
        return true;
      }
      // a finger on the object, moved to the point and lifted there, over frames: the pointer's
      // drag (EventSystems) and the mouse (Input) both see it; a name may hold spaces
      case "drag" when w.Length >= 4: {
        if (!(find(string.Join(" ", w[1..^2]), visible()) is GameObject target)) return true;
        Vector3 from = target.transform.position, to = new Vector3(num(w.Length - 2), num(w.Length - 1));
        Input.press(from, hold: true);
        EngineHost.runFrames(2);
        ExecuteEvents.ExecuteHierarchy(target, pointer(from), ExecuteEvents.beginDragHandler);
        Input.move(to);
        ExecuteEvents.ExecuteHierarchy(target, pointer(to), ExecuteEvents.dragHandler);
        EngineHost.runFrames(2);
        Input.release();
        ExecuteEvents.ExecuteHierarchy(target, pointer(to), ExecuteEvents.endDragHandler);
        EngineHost.runFrames(2);
        return true;
      }
      case "touch" when w.Length == 3:
        Input.press(new Vector3(num(1), num(2)));
        EngineHost.runFrames(2);
        return true;
      case "send" when w.Length == 3 || w.Length == 4: {
        if (!(find(w[1], visible()) is GameObject target)) return true;
        object other = null;
        if (w.Length == 4) {
          if (!(find(w[3], visible()) is GameObject o)) return true;
          other = (object) o.GetComponent<Collider2D>() ?? o.GetComponent<Collider>();
        }
        EngineHost.sendMessage(w[2], other, target);
        return true;
      }
      case "wait" when w.Length == 2:
        EngineHost.runFrames(int.Parse(w[1]));
        return true;
      default: return false;
    }
  }

  static PointerEventData pointer(Vector2 at) =>
    new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = at };

  static GameObject[] visible() => UnityEngine.Object.FindObjectsOfType<GameObject>();

  // what a finger can act on: enabled pointer and drag handlers, and interactable controls
  static GameObject[] clickables() => visible().Where(go => go.GetComponents<Component>().Any(c =>
    (c is IPointerClickHandler || c is IPointerDownHandler || c is IBeginDragHandler)
    && (!(c is Behaviour b) || b.isActiveAndEnabled) && (!(c is Selectable s) || s.interactable)
  )).ToArray();

  // Each object by its name, or name#N for the N-th of a name that several share.
  static string[] names(GameObject[] among) => among.Select((go, i) => {
    var same = among.Count(o => o.name == go.name);
    return same == 1 ? go.name : go.name + "#" + (among.Take(i).Count(o => o.name == go.name) + 1);
  }).ToArray();

  // A name that matches nothing changes nothing (not even the frame): the names that would are printed.
  static bool missed;
  static GameObject find(string name, GameObject[] among) {
    var i = Array.IndexOf(names(among), name);
    if (i < 0) i = Array.FindIndex(among, go => go.name == name);
    if (i < 0) {
      missed = true;
      Console.WriteLine($"no {name}; there are: {string.Join(" ", names(among))}");
    }
    return i < 0 ? null : among[i];
  }

  static string screen() {
    var lines = new List<string> { "screen " + LORVARELSettings.currentScreen.getOrElse("Loader") };
    foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
      if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) lines.Add($"text {text.name}: {text.text}");
    // the colour of each area to paint
    foreach (var area in UnityEngine.Object.FindObjectsOfType<Assets.Code.MiniGames.Colorable>())
      if (area.isActiveAndEnabled && area.GetComponent<Graphic>() is Graphic look) lines.Add($"color {area.name}: {look.color}");
    foreach (var name in names(clickables())) lines.Add("click " + name);
    // the debug console, once open, lists its commands over the screen
    if (DConsole.instance.isShown) foreach (var command in DConsole.instance.commands) lines.Add("console " + command);
    return string.Join(Environment.NewLine, lines);
  }

  // Runs frames until the screen stays the same a while (or the bound is reached), and prints it.
  static void settle() {
    var last = screen();
    for (int frames = 0, same = 0; frames < BOUND && same < QUIET && !EngineHost.quitRequested; frames += STEP) {
      EngineHost.runFrames(STEP);
      var now = screen();
      same = now == last ? same + STEP : 0;
      last = now;
    }
    Console.WriteLine(last);
  }
}
