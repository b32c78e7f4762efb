using System.Reflection;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.Triggers;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class CodeEventsTests {
    static void set(object target, string name, object value) =>
      target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .SetValue(target, value);

    static Collider2D collider(string tag) {
      var go = new GameObject(tag);
      go.tag = tag;
      return go.AddComponent<CircleCollider2D>();
    }

    // As a level's scene holds them: a trigger zone for the player that shows a hidden object.
    [Fact]
    public void aTriggerZoneRunsItsCodeEventsOnceWhenThePlayerEntersIt() {
      EngineHost.reset();
      var hidden = new GameObject("Bridge");
      hidden.SetActive(false);
      var zone = new GameObject("Zone");
      var show = zone.AddComponent<EnableDisableGameObject>();
      set(show, "_gameObject", hidden);
      set(show, "_enabled", true);
      var trigger = zone.AddComponent<UnityEventOnTriggerTag>();
      set(trigger, "tag", "Player");
      set(trigger, "codeEvents", new CodeEvent[] { show });
      EngineHost.runFrames(1);

      EngineHost.sendMessage("OnTriggerEnter2D", collider("Enemy"), zone);
      Assert.False(hidden.activeSelf);
      EngineHost.sendMessage("OnTriggerEnter2D", collider("Player"), zone);
      Assert.True(hidden.activeSelf);

      // Only once: a second entry after the object was hidden again leaves it hidden.
      hidden.SetActive(false);
      EngineHost.sendMessage("OnTriggerEnter2D", collider("Player"), zone);
      Assert.False(hidden.activeSelf);
    }
  }
}
