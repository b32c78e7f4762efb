using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The partner's legal texts: buttons that open them in popups, and links that open web pages.
  /// </summary>
  public class RalletecLegalInfoBinding : MonoBehaviour {
    /// <summary>A legal text the player opens with a button and closes again.</summary>
    [Serializable]
    public class InfoPanel {
      public enum PanelType : byte { UserAgreement, PrivacyPolicy }

#pragma warning disable 649
      [SerializeField] PanelType _type;
      [SerializeField, NotNull] Button _open, _close;
      [SerializeField, NotNull] GameObject _popup;
#pragma warning restore 649

      public PanelType type => _type;
      public Button open => _open;
      public Button close => _close;
      public GameObject popup => _popup;
    }

    /// <summary>A button that opens a web page.</summary>
    [Serializable]
    public class Link {
#pragma warning disable 649
      [SerializeField] string _url;
      [SerializeField, NotNull] Button _button;
#pragma warning restore 649

      public string url => _url;
      public Button button => _button;
    }

#pragma warning disable 649
    [SerializeField] InfoPanel[] _panels = new InfoPanel[0];
    [SerializeField] Link[] _links = new Link[0];
#pragma warning restore 649

    public class Init {
      readonly IRxRef<bool> _popupActive = RxRef.a(false);
      /// <summary>Whether one of the legal texts is open.</summary>
      public IRxVal<bool> popupActive => _popupActive;
      /// <summary>Closes the open legal text.</summary>
      public readonly Subject<Unit> disablePopup = new Subject<Unit>();

      /// <summary>onOpen, when given, hears which text the player opened.</summary>
      public Init(
        RalletecLegalInfoBinding backing, Act<string> openUrl, Act<InfoPanel.PanelType> onOpen = null
      ) {
        void show(Option<InfoPanel> shown) {
          foreach (var panel in backing._panels) panel.popup.SetActive(shown.exists(panel));
          _popupActive.value = shown.isSome;
        }

        show(Option<InfoPanel>.None);
        foreach (var panel in backing._panels) {
          var thisPanel = panel;
          thisPanel.open.onClick.AddListener(() => {
            show(F.some(thisPanel));
            onOpen?.Invoke(thisPanel.type);
          });
          thisPanel.close.onClick.AddListener(() => show(Option<InfoPanel>.None));
        }
        foreach (var link in backing._links) {
          var thisLink = link;
          thisLink.button.onClick.AddListener(() => openUrl(thisLink.url));
        }
        disablePopup.subscribe(backing.gameObject, _ => show(Option<InfoPanel>.None));
      }
    }
  }
}
