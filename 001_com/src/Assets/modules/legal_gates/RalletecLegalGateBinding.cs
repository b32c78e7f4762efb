/*
 * Builds the partner's legal gate from a prefab. start clones the gate and loads its background,
 * music and panel sprites from Resources paths. It then clones the age panel, shown, and the user
 * agreement panel, hidden, into the panel container. Button listeners move the player from the age
 * panel to the agreement panel, and accepting the agreement stops the music and completes
 * onRemoved. The prefab wrapper class passes its own prefab and every other argument straight to
 * the static start.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The partner's own legal gate screen: the player confirms the game's age rating, then accepts
  /// the user agreement. Declining either leaves the gate up, so the game goes on only past both.
  /// </summary>
  public class RalletecLegalGateBinding : MonoBehaviour {
    /// <summary>The age the game is rated for; picks the rating logo shown.</summary>
    public enum AgeRating : byte { Age12Plus, Age18Plus, Age25Plus }

#pragma warning disable 649
    [SerializeField, NotNull] Image _background;
    [SerializeField, NotNull] AudioSource _music;
    [SerializeField, NotNull] Transform _logoContainer, _panelContainer;
    /// <summary>
    /// This is set in the inspector and decides which of the three logo paths start loads.
    /// </summary>
    [SerializeField] AgeRating _ageRating;
#pragma warning restore 649

    /// <summary>
    /// This never completes unless start replaces it, so read onRemoved from the gate that start
    /// returns.
    /// </summary>
    Future<Unit> _onRemoved = Future<Unit>.unfulfilled;
    /// <summary>Completes when the player is through the gate; the caller destroys it then.</summary>
    public Future<Unit> onRemoved => _onRemoved;

    /// <summary>
    /// Loads both button sprites and tints the text; the two panels share it so they are set up the
    /// same way.
    /// </summary>
    static void setUp(
      RalletecLegalGatePanel panel, string buttonLeftSpritePath, string buttonRightSpritePath, Color textColor
    ) {
      panel.buttonLeft.image.sprite = Resources.Load<Sprite>(buttonLeftSpritePath);
      panel.buttonRight.image.sprite = Resources.Load<Sprite>(buttonRightSpritePath);
      panel.text.color = textColor;
    }

    /// <summary>
    /// The light button of each panel goes on: the right one of the age panel, the left one of the
    /// user agreement panel.
    /// </summary>
    public static RalletecLegalGateBinding start(
      RalletecLegalGateBinding prefab, AudioListener audioListener, GameObject logo,
      string backgroundMusicPath, string staticBackgroundSpritePath,
      string ralletec12PlusLogoSpritePath, string ralletec18PlusLogoSpritePath, string ralletec25PlusLogoSpritePath,
      RalletecLegalGatePanel agePanel, string agePanelButtonLeftSpritePath, string agePanelButtonRightSpritePath,
      Color ageTextColor,
      RalletecLegalGatePanel userAgreementPanel, string userAgreementPanelButtonLeftSpritePath,
      string userAgreementPanelButtonRightSpritePath, Color userAgreementPanelTextColor,
      Act<RalletecLegalInfoBinding.InfoPanel.PanelType> openPane
    ) {
      var gate = prefab.clone();
      gate._background.sprite = Resources.Load<Sprite>(staticBackgroundSpritePath);
      if (logo) Instantiate(logo, gate._logoContainer);
      // The listener is turned on so the looping gate music can be heard.
      audioListener.enabled = true;
      gate._music.clip = Resources.Load<AudioClip>(backgroundMusicPath);
      gate._music.loop = true;
      gate._music.Play();

      var age = agePanel.clone(parent: gate._panelContainer, setActive: true);
      setUp(age, agePanelButtonLeftSpritePath, agePanelButtonRightSpritePath, ageTextColor);
      // Age25Plus and Age18Plus pick their own paths, and Age12Plus or any other value falls back
      // to the 12+ path. The logo is set only when the panel has one.
      if (age.ageLogo) age.ageLogo.sprite = Resources.Load<Sprite>(
        gate._ageRating == AgeRating.Age25Plus ? ralletec25PlusLogoSpritePath
        : gate._ageRating == AgeRating.Age18Plus ? ralletec18PlusLogoSpritePath
        : ralletec12PlusLogoSpritePath
      );

      // Cloned hidden; it is shown only when the age panel's right button is pressed.
      var agreement = userAgreementPanel.clone(parent: gate._panelContainer, setActive: false);
      setUp(
        agreement, userAgreementPanelButtonLeftSpritePath, userAgreementPanelButtonRightSpritePath,
        userAgreementPanelTextColor
      );
      // Links in the legal texts open through Application.OpenURL, and openPane hears which text
      // the player opened.
      if (agreement.legalInfo) new RalletecLegalInfoBinding.Init(agreement.legalInfo, Application.OpenURL, openPane);

      // Replaces the unfulfilled future, and from here the agreement's left button is the only
      // listener that completes it.
      gate._onRemoved = Future<Unit>.async(out var removed);
      age.buttonRight.onClick.AddListener(() => {
        age.gameObject.SetActive(false);
        agreement.gameObject.SetActive(true);
      });
      // Declining the age only logs at debug level, so the age panel stays up.
      age.buttonLeft.onClick.AddListener(() => {
        if (Log.d.isDebug()) Log.d.debug($"[{nameof(RalletecLegalGateBinding)}] Age not confirmed, the gate stays");
      });
      // The music stops before onRemoved completes, so the caller that then destroys the gate
      // finds it already silent.
      agreement.buttonLeft.onClick.AddListener(() => {
        gate._music.Stop();
        removed.tryComplete(F.unit);
      });
      agreement.buttonRight.onClick.AddListener(() => {
        if (Log.d.isDebug()) Log.d.debug($"[{nameof(RalletecLegalGateBinding)}] User agreement declined, the gate stays");
      });
      return gate;
    }
  }

  /// <summary>A panel of the partner's legal gate: a text and two buttons.</summary>
  public class RalletecLegalGatePanel : MonoBehaviour {
#pragma warning disable 649
    [SerializeField, NotNull] Text _text;
    [SerializeField, NotNull] Button _buttonLeft, _buttonRight;
    /// <summary>The age panel's rating logo.</summary>
    [SerializeField, CanBeNull] Image _ageLogo;
    /// <summary>The user agreement panel's legal texts.</summary>
    [SerializeField, CanBeNull] RalletecLegalInfoBinding _legalInfo;
#pragma warning restore 649

    /// <summary>
    /// These are read-only views of the serialized parts so start can wire them. ageLogo and
    /// legalInfo may be null, and start checks them before use.
    /// </summary>
    public Text text => _text;
    public Button buttonLeft => _buttonLeft;
    public Button buttonRight => _buttonRight;
    [CanBeNull] public Image ageLogo => _ageLogo;
    [CanBeNull] public RalletecLegalInfoBinding legalInfo => _legalInfo;
  }

  public partial class RalletecLegalGateBindingPrefab {
#pragma warning disable 649
    /// <summary>
    /// These are panels a caller can hand to start.
    /// </summary>
    [SerializeField, NotNull] RalletecLegalGatePanel _agePanel, _userAgreementPanel;
#pragma warning restore 649

    public RalletecLegalGatePanel agePanel => _agePanel;
    public RalletecLegalGatePanel userAgreementPanel => _userAgreementPanel;

    /// <summary>
    /// The agePanel and userAgreementPanel parameters, not the properties of the same names, are
    /// what get forwarded.
    /// </summary>
    public RalletecLegalGateBinding start(
      AudioListener audioListener, GameObject logo,
      string backgroundMusicPath, string staticBackgroundSpritePath,
      string ralletec12PlusLogoSpritePath, string ralletec18PlusLogoSpritePath, string ralletec25PlusLogoSpritePath,
      RalletecLegalGatePanel agePanel, string agePanelButtonLeftSpritePath, string agePanelButtonRightSpritePath,
      Color ageTextColor,
      RalletecLegalGatePanel userAgreementPanel, string userAgreementPanelButtonLeftSpritePath,
      string userAgreementPanelButtonRightSpritePath, Color userAgreementPanelTextColor,
      Act<RalletecLegalInfoBinding.InfoPanel.PanelType> openPane
    ) => RalletecLegalGateBinding.start(
      prefab, audioListener, logo, backgroundMusicPath, staticBackgroundSpritePath,
      ralletec12PlusLogoSpritePath, ralletec18PlusLogoSpritePath, ralletec25PlusLogoSpritePath,
      agePanel, agePanelButtonLeftSpritePath, agePanelButtonRightSpritePath, ageTextColor,
      userAgreementPanel, userAgreementPanelButtonLeftSpritePath, userAgreementPanelButtonRightSpritePath,
      userAgreementPanelTextColor, openPane
    );
  }
}
