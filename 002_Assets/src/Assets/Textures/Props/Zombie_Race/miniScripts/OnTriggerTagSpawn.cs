/*
 * When a collider with the chosen tag enters, spawns each prefab in objectToSpawn at this object's
 * position. It can optionally parent the copies to the entering object and scatter them
 * horizontally across its bounds. With onlyOnce, later entries spawn nothing.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Textures.Props.Zombie_Race.miniScripts {
    class OnTriggerTagSpawn : MonoBehaviour, IMB_OnTriggerEnter2D {
        public bool onCollidingObject = false;

        public bool onlyOnce = true;
        public bool RandomXInCol = false;

        [TextField(TextFieldType.Tag)]
        public string tagMask;

        public GameObject[] objectToSpawn;
        bool triggered;

        public void OnTriggerEnter2D(Collider2D collision) {
            // if not enabled, dont do anything
            if (!enabled) return;
            // if no object to spawn, dont do anything
            if (objectToSpawn == null) return;
            // check if triggered only one
            if (onlyOnce && triggered) return;
            // check tag
            if (collision.gameObject.tag != tagMask) return;

            // Set on every match, but it only blocks later entries when onlyOnce is true.
            triggered = true;
            foreach (var obj in objectToSpawn) {
                // Each copy starts at this object's position with no rotation.
                var spawnedObject = Instantiate(obj, gameObject.transform.position, Quaternion.identity);
                if (onCollidingObject) {
                    // Setting parent keeps the copy's world position, so it then moves with the
                    // entering object.
                    spawnedObject.transform.parent = collision.transform;
                }
                if (RandomXInCol) {
                    // Picks x within the entering collider's world bounds and keeps y and z;
                    // bounds from x 2 to x 6 give x between 2 and 6.
                    spawnedObject.transform.position = new Vector3(Random.Range(collision.bounds.min.x, collision.bounds.max.x), spawnedObject.transform.position.y, spawnedObject.transform.position.z);
                }
            }
        }
    }
}
