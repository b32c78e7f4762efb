/*
 * Prototype car that moves right at a constant speed, moves vertically with the arrow keys and
 * fires the selected bullet prefab on a repeating timer. Start must find the bindings child, which
 * supplies the muzzle position and the prefire particles used by every shot.
 */
namespace Assets.MiniScripts.Util {
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;
    using System.Collections;

    internal class DragonCarPrototype : MonoBehaviour {

        [SerializeField] private Rigidbody2D carBody;
        [SerializeField] private float forceVertical;
        [SerializeField] private float forceRight;
        [SerializeField] private GameObject[] bullets;
        [SerializeField] private float bulletShootDelay;

        private Transform shootPostion;
        private DragonCarPrototypeBindings shootingBindings;
        private int currentBullet;


        // Use this for initialization
        void Start() {
            shootingBindings = GetComponentInChildren<DragonCarPrototypeBindings>();
            shootPostion = shootingBindings.transform;
            StartCoroutine("FireBullet");
        }

        public void AddBulletUpgrade(int amount) {
            // Rejects any change that would leave the index outside bullets. Example: with 3
            // bullets at index 2, adding 1 is ignored.
            if (currentBullet + amount < 0 || currentBullet + amount >= bullets.Length)
                return;
            currentBullet += amount;
        }

        // Update is called once per frame
        void FixedUpdate() {
            float y = 0;
            if (Input.GetKey(KeyCode.UpArrow)) {
                y = forceVertical;
            }
            // Down is checked after up, so holding both keys moves the car down.
            if (Input.GetKey(KeyCode.DownArrow)) {
                y = -forceVertical;
            }
            carBody.velocity = new Vector2(forceRight, y);
        }

        private IEnumerator FireBullet() {
            Instantiate(bullets[currentBullet], shootPostion.position, Quaternion.identity);
            shootingBindings.prefireParticles.Play();
            yield return new WaitForSeconds(bulletShootDelay);
            StartCoroutine("FireBullet");
        }
    }
}
