/*
 * Keeps a stack of screens whose top is the current screen, and shows, hides or unloads the Unity
 * scenes tied to those screens to match. Pushing hides the outgoing screen's scene and shows the
 * new one's. Replacing and popping dispose the removed screens and unload any scene that no
 * remaining screen uses. Pop chooses its target with a PopPredicate tested from the top down. The
 * stack keeps at least one screen, so current never peeks an empty stack.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.scenes;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable 693

namespace Assets.modules.screen_controller {
  public class HistoryStack<TScreen> where TScreen : IUsableScreen {
    private readonly Stack<TScreen> stack = new Stack<TScreen>();
    /// <summary>
    /// Scene loaded in place of the last loaded scene when that scene has to go.
    /// </summary>
    private readonly SceneName emptySceneName;

    public TScreen current => stack.Peek();
    public int size => stack.Count;

    public HistoryStack(TScreen current, SceneName emptySceneName) {
      this.emptySceneName = emptySceneName;
      stack.Push(current);
    }

    public bool contains(TScreen screen) => stack.Contains(screen);

    public void push(TScreen newScreen, ILog log) {
      if (log.isDebug()) {
        logStackState(log, Log.Level.DEBUG, $"Pushing to top of history stack, {nameof(newScreen)}={newScreen}");
      }

      TScreen oldScreen = this.stack.Peek();
      // Hides the old screen's scene only when the new screen uses a different one, so a shared
      // scene stays visible; the old screen stays on the stack undisposed so a later pop can
      // unhide it.
      if (oldScreen.associatedScene != newScreen.associatedScene) {
        foreach (var associatedScene in oldScreen.associatedScene) {
          associatedScene.hide(log);
        }
      }
      this.stack.Push(newScreen);
      setupScreen(newScreen, log);
    }

    public void replace(TScreen newScreen, ILog log) {
      int loadedSceneCount = getLoadedSceneCount(log);

      if (log.isDebug()) {
        logStackState(log, Log.Level.DEBUG, $"Replacing top of history stack, {nameof(newScreen)}={newScreen}, " +
                                            $"{nameof(loadedSceneCount)}={loadedSceneCount}");
      }

      // The old screen is popped before cleanup, so cleanupScreen's check of the remaining screens
      // no longer counts it.
      TScreen oldScreen = this.stack.Pop();
      cleanupScreen(oldScreen, ref loadedSceneCount, log);
      this.stack.Push(newScreen);
      setupScreen(newScreen, log);
    }

    /// <summary>
    /// currentScreenIndex is how many screens above this one would be popped, so 0 is the current
    /// screen.
    /// </summary>
    public interface PopPredicate {
      bool matches(uint currentScreenIndex, TScreen screen);
    }

    public class Once : PopPredicate {
      public static readonly Once instance = new Once();
      Once() {}
      /// <summary>
      /// Matches the screen one below the top, so exactly one screen is popped.
      /// </summary>
      public bool matches(uint currentScreenIndex, TScreen screen) => currentScreenIndex == 1;
      public override string ToString() => "Once";
    }

    public class ToScreen : PopPredicate {
      private readonly IUsableScreen screen;

      public ToScreen(IUsableScreen screen) { this.screen = screen; }
      /// <summary>
      /// Both sides are typed IUsableScreen, so == is reference equality; this can match the
      /// current screen at index 0.
      /// </summary>
      public bool matches(uint currentScreenIndex, TScreen screen) => screen.upcast(default(IUsableScreen)) == this.screen;
      public override string ToString() => $"{nameof(ToScreen)}({screen})";
    }

    public delegate ImmutableSortedSet<Tag> GetTags<Tag>(TScreen screen);

    public class ByScreenTags<Tag> : PopPredicate {
      readonly ImmutableSortedSet<Tag> tags;
      readonly GetTags<Tag> getScreenTags;
      readonly bool shouldMatchTag;

      public ByScreenTags(ImmutableSortedSet<Tag> tags, GetTags<Tag> getScreenTags, bool shouldMatchTag) {
        this.tags = tags;
        this.getScreenTags = getScreenTags;
        this.shouldMatchTag = shouldMatchTag;
      }

      /// <summary>
      /// Skips the current screen, then matches the first screen whose tags do, or with
      /// shouldMatchTag false do not, overlap tags.
      /// </summary>
      public bool matches(uint currentScreenIndex, TScreen screen) =>
        currentScreenIndex != 0 && getScreenTags(screen).anyGCFree(tag => tags.Contains(tag)) == shouldMatchTag;

      public override string ToString() => $"{nameof(ByScreenTags<Tag>)}({tags.mkStringEnum()}, match={shouldMatchTag})";
    }

    public void pop(PopPredicate predicate, ILog log) {
      int loadedSceneCount = getLoadedSceneCount(log);

      if (log.isDebug()) {
        logStackState(log, Log.Level.DEBUG, $"Popping history stack, {nameof(predicate)}={predicate}, " +
                                            $"{nameof(loadedSceneCount)}={loadedSceneCount}");
      }

      // Stack enumeration runs top first. Example: for [A top, B, C] with Once, A at index 0 fails
      // and B at index 1 matches, so screensToPop is 1 and B becomes current.
      uint screensToPop = 0;
      foreach (TScreen screen in stack) {
        if (predicate.matches(screensToPop, screen)) break;
        ++screensToPop;
      }

      // With no match every screen was counted; lowering by one keeps the bottom screen, so 3
      // becomes 2 and C remains.
      if (screensToPop == stack.Count) {
        logStackState(log, Log.Level.ERROR, $"Unable to find a screen in stack by {predicate}! Going back to first screen.");
        --screensToPop;
      }

      // At 0 nothing is popped and onLeave is skipped, but the top screen is still set up again
      // below.
      if (screensToPop != 0) {
        current.onLeave();
      } else {
        logStackState(log, Log.Level.ERROR, $"Trying to go back to same screen with {predicate}!");
      }

      for (var i = 0; i < screensToPop; i++) {
        var oldScreen = this.stack.Pop();
        cleanupScreen(oldScreen, ref loadedSceneCount, log);
      }

      setupScreen(stack.Peek(), log);
    }

    string debugStackState => stack.Select(a => a.analyticsScreenName()).mkStringEnum(", ", "[", "]");

    public void logStackState(ILog log, Log.Level level, string message) {
      log.log(level, $"{message}\n" +
                     $"Current stack state is: {debugStackState}");
    }

    static int getLoadedSceneCount(ILog log) {
      int loadedSceneCount = SceneManager.sceneCount;
      if (loadedSceneCount == 0) log.error("WTF Unity, we have 0 loaded scenes!");
      return loadedSceneCount;
    }

    /// <summary>
    /// Disposes the screen, then deactivates and removes each of its scenes that no screen still on
    /// the stack uses. loadedSceneCount is shared by ref across one pop, so each unload lowers the
    /// count the next cleanup sees.
    /// </summary>
    void cleanupScreen(IUsableScreen oldScreen, ref int loadedSceneCount, ILog log) {
      if (log.isDebug()) log.debug($"Cleaning up {oldScreen}.");
      oldScreen.Dispose();
      foreach (var oldScene in oldScreen.associatedScene) {
        if (this.stack.collect(s => s.associatedScene).All(s => s != oldScene)) {
          foreach (GameObject root in SceneManager.GetSceneByPath(oldScene.sceneRef.scenePath).GetRootGameObjects()) {
            root.SetActive(false);
          }
          // Unity cannot unload the only loaded scene, so loading the empty scene replaces it
          // instead.
          if (loadedSceneCount == 1) {
            if (log.isDebug()) log.debug("Unloading last scene by loading empty scene");
            SceneManager.LoadScene(emptySceneName);
          }
          else  {
            if (log.isDebug()) log.debug($"Unloading scene {oldScene.sceneRef.scenePath}, current loaded scenes = {loadedSceneCount}");
            SceneManager.UnloadSceneAsync(oldScene.sceneRef.scenePath);
            --loadedSceneCount;
          }
        }
      }
    }

    static void setupScreen(IUsableScreen currentScreen, ILog log) {
      foreach (var associatedScene in currentScreen.associatedScene) {
        if (log.isDebug()) log.debug($"Setting up associated scene {associatedScene} for {currentScreen}");
        associatedScene.unhide(log);
      }
    }
  }
}
