/*
 * Sets the path terrain's vertex colour to a sprite's colour and rebuilds the terrain. This
 * happens on enable, and optionally every Update or FixedUpdate as chosen by update. The colour
 * found in Awake is kept so that RestoreColor can put it back.
 */
namespace Assets.MiniScripts.Util {
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;

    [RequireComponent(typeof(Ferr2DT_PathTerrain))]
    internal class FerTerrainColorFromSprite : MonoBehaviour, IMB_Awake, IMB_OnEnable, IMB_Update, IMB_FixedUpdate {

        public enum UpdateType {
            None,
            FixedUpdate,
            Update,
        }

        [SerializeField] private UpdateType update;
        [SerializeField] private SpriteRenderer colorFromSprite;
        
        private Ferr2DT_PathTerrain fer;
        private Color startColor;

        public void Awake() {
            fer = gameObject.GetComponent<Ferr2DT_PathTerrain>();
            // Awake runs before OnEnable, so startColor holds the terrain's own colour before any
            // sprite colour is applied.
            startColor = fer.vertexColor;
        }

        public void OnEnable() {
            ChangeColor(colorFromSprite.color);
        }

        public void RestoreColor() {
            ChangeColor(startColor);
        }

        /// <summary>
        /// Every colour change triggers a full terrain rebuild, so the per-frame modes rebuild the
        /// terrain each frame.
        /// </summary>
        private void ChangeColor(Color col) {
            fer.vertexColor = col;
            fer.Build(true);
        }

        private string
            GetRecursiveNameOfGameObject(GameObject go) { // rekurencyjne pobranie stosu nazw obiektu od  danego w gore
            // Example: an object "child" under "Parent" gives "child <- Parent".
            return go.name + (go.transform.parent ? " <- " + GetRecursiveNameOfGameObject(go.transform.parent.gameObject) : "");
        }

        public void Update() {
            if (update == UpdateType.Update)
                ChangeColor(colorFromSprite.color);
        }

        public void FixedUpdate() {
            if (update == UpdateType.FixedUpdate)
                ChangeColor(colorFromSprite.color);
        }
    }
}
