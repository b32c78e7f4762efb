/*
 * Places a screen-space button over a world object. After the play screen initializes, Start
 * creates the button from a prefab and places it in the standard play UI. It wraps the button with
 * the controller's y action and fires the code events on press or click. LateUpdate keeps it over
 * the object each frame, and enabling or disabling the component shows or hides it.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.UI {
  public class WorldUIButton : MonoBehaviour, IMB_Start, IMB_LateUpdate, IMB_OnDisable, IMB_OnEnable {
    [SerializeField, AdvancedInspector.DontAllowSceneObject]
    UIDownUpForwarder prefab;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived, FormerlySerializedAs("codeEvents")]
    CodeEvent[] onDownCodeEvents = CodeEvent.empty;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] onEnableCodeEvents = CodeEvent.empty;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] onDisableCodeEvents = CodeEvent.empty;

    [SerializeField] bool disableOnClick;
    [SerializeField] bool turnOnButtonOnEnable;
    [SerializeField] bool onlyTouch;

    /// <summary>
    /// Set at the end of the initialization callback; LateUpdate does nothing until then.
    /// </summary>
    bool initialized;
    UIDownUpForwarder uiDownUpForwarder;
    Camera camera;

    public void Start() {
      PlayScreen.onPlayScreenInitialized(instance => {
        camera = instance.mainCamera;
        uiDownUpForwarder = Instantiate(prefab);

        // Parenting happens only when the play UI is a StandardPlayUI.
        foreach (var init in opt(instance.playUIInit as StandardPlayUI.Init)) {
          var parentTransform = init.backing.transform;
          uiDownUpForwarder.transform.SetParent(parentTransform, false);
          // Placed right after goZone; later siblings draw on top.
          uiDownUpForwarder.transform.SetSiblingIndex(init.backing.goZone.transform.GetSiblingIndex() + 1);
        }

        var button = new PlayUI.PlayUIButton(
          uiDownUpForwarder, new[] { uiDownUpForwarder.gameObject},
          new[] { InputController.playerActions.y}, null,
          () => uiDownUpForwarder.enabled && uiDownUpForwarder.gameObject.activeInHierarchy
        );

        // Subscribed to onClick when onlyTouch is set, otherwise to onDown.
        System.Action buttonAction = () => {
          onDownCodeEvents.invoke();
          // Disabling the component runs OnDisable, which hides the button.
          if (disableOnClick) enabled = false;
        };

        (onlyTouch ? button.onClick : button.onDown).subscribe(gameObject, _ => buttonAction());
        initialized = true;
      });
    }

    public void LateUpdate() {
      if (initialized && uiDownUpForwarder) {
        var screenPos = camera.WorldToViewportPoint(transform.position);
        var uiRect = (RectTransform)uiDownUpForwarder.transform;
        var parentSize = ((RectTransform) uiRect.parent).rect.size;
        float xPos = screenPos.x * parentSize.x;
        // Assumes an anchor at the parent's top-left: viewport (0.5, 0.25) in an 800×600 parent
        // gives (400, -450).
        float yPos = (screenPos.y - 1) * parentSize.y;
        uiRect.anchoredPosition = new Vector2(xPos, yPos);
      }
    }

    public void OnDisable() {
      if (uiDownUpForwarder) {
        // Disable events fire only once the button exists.
        uiDownUpForwarder.gameObject.SetActive(false);
        onDisableCodeEvents.invoke();
      }
    }
    public void OnEnable() {
      // After a disable, the button comes back only when turnOnButtonOnEnable is set.
      if (uiDownUpForwarder && turnOnButtonOnEnable) {
        uiDownUpForwarder.gameObject.SetActive(true);
        onEnableCodeEvents.invoke();
      }
    }
  }
}
