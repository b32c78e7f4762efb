/*
 * Each FixedUpdate shows or hides each health sprite by comparing the sibling MonsterHealth's
 * current hp with the threshold at the same index in onHpDisable. A sprite is hidden while hp is
 * at or below its threshold.
 */
namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager {
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;

    [RequireComponent(typeof(MonsterHealth))]
    internal class MonsterHealthBarController : MonoBehaviour, IMB_FixedUpdate, IMB_Awake {
        private MonsterHealth mh;
        public SpriteRenderer[] sprites;
        public int[] onHpDisable;

        public void Awake() {
            mh = gameObject.GetComponent<MonsterHealth>();
        }

        public void FixedUpdate() {
            var index = 0;
            foreach (var sprite in sprites) {
                ControlHealthSprite(onHpDisable[index],sprite);
                index++;
            }
        }

        private void ControlHealthSprite(int hp, SpriteRenderer sr) {
            if (mh.hp.value <= hp)
                sr.enabled = false;
            else
                sr.enabled = true;
        }
    }
}
