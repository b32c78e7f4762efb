using UnityEngine;
using UnityEngine.UI;
using ZalreLia;

namespace com.beltelor.ObroVia.welvinor {
  public class DemoUI : MonoBehaviour {
    [SerializeField] private Button MoreGamesButton;


    /// <summary>
    /// The plugin manager is initialized in Awake so it is ready before OnEnable subscribes to its
    /// events.
    /// </summary>
    private void Awake() {
      //Initilise ZalreLia Manager
      ZalreLiaManager.Initialize();
    }

    private void Start() { }


    //Register to events
    private void OnEnable() {
      // Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled object gets no
      // callbacks and leaves no handlers behind.
      RGMoreGameManger.OnInitilise += OnMoreGameInitialise;
      RGMoreGameManger.OnMoreGameClose += OnMoreGameCloseBtn;
    }

    //Unregister to events
    private void OnDisable() {
      RGMoreGameManger.OnInitilise -= OnMoreGameInitialise;
      RGMoreGameManger.OnMoreGameClose -= OnMoreGameCloseBtn;
    }

    //MoreGames Button
    public void Show() { RGMoreGameManger.Instance.ShowMoreGames(); }

    //Show MoreGames on launch
    private void OnMoreGameInitialise() {
      RGMoreGameManger.Instance.ShowMoreGamesOnLaunch();
      // The preview texture is only fetched after initialization, when the manager can supply it.
      SetMoreGameBtnTexture();
    }

    //Get Cross promotion button
    private void SetMoreGameBtnTexture() {
      Texture2D previewTexture = RGMoreGameManger.Instance.GetMoreGamePreviewImage();
      // Builds a new sprite covering the whole texture, centered on its pivot; each refresh
      // creates another one.
      MoreGamesButton.image.sprite = Sprite.Create(
        previewTexture,
        new Rect(0, 0, previewTexture.width, previewTexture.height),
        new Vector2(0.5f, 0.5f)
      );
    }

    //Event will be called on more game close
    private void OnMoreGameCloseBtn() { SetMoreGameBtnTexture(); }
  }
}
