/*
 * Builds the consent and age gate with reflection, wiring each private serialized field to a new
 * child object, and starts it through LegalGatesInitProcess. The test then presses the gate's
 * buttons in order. It checks that the panels switch and that the year text moves. It also checks
 * that the birth date, the analytics events and the stored age appear only after confirming. A
 * second start must return the stored date without calling the gate factory again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.modules.legal_gates;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class LegalGatesTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    // The gate's prefab: its serialized fields point at its panels, buttons and year text.
    static ConsentAndAgeGate prefab() {
      var gate = new GameObject("ConsentAndAgeGate").AddComponent<ConsentAndAgeGate>();
      T child<T>(string field, Func<GameObject, T> make) {
        var go = new GameObject(field);
        go.transform.SetParent(gate.transform);
        var value = make(go);
        // GetField returns null for a name the class does not declare, so each field string must
        // match a private instance field of ConsentAndAgeGate exactly.
        typeof(ConsentAndAgeGate).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gate, value);
        return value;
      }
      child("_consentPanel", go => go);
      child("_agePanel", go => go);
      foreach (var b in new[] { "_acceptConsent", "_previousYear", "_nextYear", "_confirmAge" }) child(b, go => go.AddComponent<Button>());
      child("_year", go => go.AddComponent<Text>());
      return gate;
    }

    static T field<T>(ConsentAndAgeGate gate, string name) =>
      (T) typeof(ConsentAndAgeGate).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gate);

    [Fact]
    public void theGateStaysUntilConsentAndABirthYearAreGivenAndIsNotShownAgain() {
      EngineHost.reset();
      var analytics = new Reported();
      ConsentAndAgeGate gate = null;
      // The factory assigns the created gate to the local variable, so the test can reach the
      // instance the process actually shows.
      var born = LegalGatesInitProcess.startConsentAndAgeGate(() => gate = prefab(), analytics);
      EngineHost.runFrames(3);
      Assert.True(born.value.isNone);
      Assert.True(field<GameObject>(gate, "_consentPanel").activeSelf);
      Assert.False(field<GameObject>(gate, "_agePanel").activeSelf);

      field<Button>(gate, "_acceptConsent").onClick.Invoke();
      Assert.True(field<GameObject>(gate, "_agePanel").activeSelf);
      field<Button>(gate, "_nextYear").onClick.Invoke();
      field<Button>(gate, "_previousYear").onClick.Invoke();
      field<Button>(gate, "_previousYear").onClick.Invoke();
      // One next and two previous presses give a net change of two years back, and the text must
      // show that year.
      var year = DateTime.Now.Year - 2;
      Assert.Equal(year.ToString(), field<Text>(gate, "_year").text);
      Assert.True(analytics.events.Count == 0 && born.value.isNone);

      field<Button>(gate, "_confirmAge").onClick.Invoke();
      EngineHost.runFrames(1);
      Assert.Equal(new DateTime(year, 1, 1), born.value.get);
      // Once the gate's object has been destroyed, Unity's overloaded equality makes it compare
      // equal to null.
      Assert.True(gate == null);
      Assert.Equal(new[] { AE_Generic.Kind.ConsentPassed, AE_Generic.Kind.AgeGatePassed },
        analytics.events.Cast<AE_Generic>().Select(e => e.kind));
      // The stored age is the current year minus the chosen birth year, here 2.
      Assert.Equal(2u, LegalGatesInitProcess.age.value.get.value);

      // This factory throws, so the test fails if a second start tries to show the gate again.
      var again = LegalGatesInitProcess.startConsentAndAgeGate(() => throw new InvalidOperationException("gate shown twice"), analytics);
      Assert.Equal(new DateTime(year, 1, 1), again.value.get);
    }
  }
}
