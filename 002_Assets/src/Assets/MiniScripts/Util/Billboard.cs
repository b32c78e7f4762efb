/*
 * Turns the object to face the main camera each frame, then replaces each locked axis of its local
 * rotation with the matching lockRotation angle. The camera is fetched only once the play screen
 * reports initialization, and until then Update does nothing.
 */
namespace Assets.MiniScripts.Util {
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;

    internal class Billboard : MonoBehaviour, IMB_Update, IMB_Start {
        [SerializeField] private Vector3 lockRotation;
        [SerializeField] private bool lockX, lockY, lockZ;

        private Camera mainCamera;
        
        public void Start() {
            Assets.Code.Screens.PlayScreen.onPlayScreenInitialized(_ => {
                mainCamera = Camera.main;
            });
        }

        public void Update() {
            if (!mainCamera)
                return;
            transform.LookAt(this.mainCamera.transform.position, Vector3.up);
            transform.localRotation = Quaternion.Euler(
                lockX ? lockRotation.x : transform.localRotation.eulerAngles.x,
                lockY ? lockRotation.y : transform.localRotation.eulerAngles.y,
                lockZ ? lockRotation.z : transform.localRotation.eulerAngles.z
            );
        }
    }
}
