/*
 * Debug hotkeys that save PNG screenshots to a Screenshots folder beside Application.dataPath. K
 * captures the screen as it is. U does the same with the play UI turned off and works only while
 * PlayScreen exists. P steps through screenshotSizes, setting each resolution and rendering every
 * camera into a render texture. Every capture gets its name from fileName, which uses the shared
 * startNumber counter.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;
using Assets.Code.Screens;
using Assets.Code.Utils;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code {
	/// <summary>
	/// Take screenshots to screenshots directory
	/// </summary>
	public class TakeScreenshot : MonoBehaviour, IMB_Update, IMB_Start {

		/// <summary>
		/// Next numeric suffix to try; fileName moves it forward past existing files.
		/// </summary>
		int startNumber = 1;

		public bool portrait = false;

		bool takingScreenshot = false;

		public List<Vector2> screenshotSizes = new List<Vector2>()
		{
			new Vector2(2208, 1242), new Vector2(1334, 750),
			new Vector2(1136, 640), new Vector2(1024, 768),
			new Vector2(960, 640), new Vector2(1280, 800), new Vector2(1024, 600),
			new Vector2(800, 480)
		};

		public void Update() {
			if (Input.GetKeyDown(KeyCode.K)) {
				StartCoroutine(ScreenshotEncode());
			}
			// takingScreenshot blocks P and U while a multi-resolution run is in progress; K is
			// not blocked.
			if (Input.GetKeyDown(KeyCode.P) && takingScreenshot == false) {
				StartCoroutine(ScreenshotMultiRes());
			}
			if (Input.GetKeyDown(KeyCode.U) && takingScreenshot == false) {
				if (PlayScreen.instance.isSome) {
					TestingShortcuts.playUiEnabled = false;
					// The UI flag is restored through the callback given to ASync.afterThis once
					// the capture coroutine has finished.
					var routine = ASync.afterThis(ScreenshotEncode(),
						() => TestingShortcuts.playUiEnabled = true
					);
					StartCoroutine(routine);
				}
                else if (Log.d.isInfo()) Log.d.info($"Screenshots without UI is only available on {typeof(PlayScreen).Name}");
			}
		}

		IEnumerator ScreenshotMultiRes() {
			takingScreenshot = true;
			float scale = Time.timeScale;
			// Freezing time scale holds the game still while the resolutions change; the saved
			// scale is restored afterwards.
			Time.timeScale = 0;

			foreach (var size in screenshotSizes) {
				var w = Mathf.RoundToInt(size.x);
				var h = Mathf.RoundToInt(size.y);

				// In portrait mode, 2208x1242 becomes 1242x2208.
				if (portrait) {
					var buf = w;
					w = h;
					h = buf;
				}

				Screen.SetResolution(w, h, false);

				// Waits one frame so the new resolution is in place before rendering.
				yield return null;

				yield return StartCoroutine(ScreenshotEncodeV3(w, h));

				// Undoes fileName's increment so that every size shares one index; for example,
				// 2208x1242_3.png and 1334x750_3.png.
				startNumber--;
			}

			Time.timeScale = scale;
			takingScreenshot = false;
		}

		// Create Screenshots directory
		public void Start() {
			Directory.CreateDirectory(string.Format("{0}/../Screenshots", Application.dataPath));
		}

		public static string ScreenShotName(int width, int height) {
			return string.Format("{0}/../Screenshots/{1}x{2}_", Application.dataPath, width, height);
		}

		// "Before V3" way of taking screenshots.
		// Captures everything on screen, including UI's and gizmos.
		private IEnumerator ScreenshotEncode() {
			// Wait for render to complete so everything is added to screen
			yield return new WaitForEndOfFrame();

			var w = Screen.width;
			var h = Screen.height;

			// Read screen contents
			Texture2D texture = new Texture2D(w, h, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, w, h), 0, 0);
			texture.Apply();

			yield return null;

			// Encode texture to PNG
			byte[] bytes = texture.EncodeToPNG();

			// Write to file. This will create filename that isn't in use
			var file = fileName(w, h);

			File.WriteAllBytes(file, bytes);

			Debug.Log(string.Format("Took screenshot to: {0}", file));
			Object.DestroyObject(texture);
		}

		private IEnumerator ScreenshotEncodeV3(int w, int h) {
			string filePath = fileName(w, h);

			yield return new WaitForEndOfFrame();

			RenderTexture rt = new RenderTexture(w, h, 24);
			var screenShot = new Texture2D(w, h, TextureFormat.RGB24, false);

			foreach (var cam in Camera.allCameras) {
				cam.targetTexture = rt;
				cam.Render();
				cam.targetTexture = null;
			}

			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, w, h), 0, 0);
			Camera.main.targetTexture = null;
			RenderTexture.active = null;
			Object.Destroy(rt);

			// Encode texture into PNG
			yield return null;

			byte[] bytes = screenShot.EncodeToPNG();

			File.WriteAllBytes(filePath, bytes);
		}

		private string fileName(int w, int h) {
			var file = ScreenShotName(w, h);
			// With _1 and _2 already on disk, the loop stops at 3, startNumber becomes 4, and the
			// returned name ends in _3.png.
			while (File.Exists(file + startNumber + ".png")) {
				startNumber += 1;
			}
			startNumber += 1;
			file = file + (startNumber - 1) + ".png";
			return file;
		}
	}
}
