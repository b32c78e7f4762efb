/*
 * When fired, passes the serialized speed to changeSpeed on each car in PlayScreen.carInstance
 * that is a SolvoNorHeroCar, logging an error for any other car type. The speed is kept at zero or
 * above whenever the component is validated or reset in the editor.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Assets.Code.Cars;
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using Assets.modules.code_events.Events;

namespace Assets.Code.SolvoNor {
    public class SolvoNorEventChangeSpeed : CodeEvent, IMB_OnValidate {
        /// <summary>
        /// Negative values are raised to 0 by resetSpeed, so onEvent never sends a negative speed
        /// from a validated component.
        /// </summary>
        [SerializeField] private float speed;

        public override void onEvent() {
            foreach (var _car in PlayScreen.carInstance) {
                SolvoNorHeroCar _solvonorCar;
                if ((_solvonorCar = _car as SolvoNorHeroCar) != null) {
                    _solvonorCar.changeSpeed(speed);
                } else {
                    // A wrong car type does not end the loop; later cars still get the speed.
                    Log.d.error($"Wrong car physics, should be {typeof (SolvoNorHeroCar).Name}");
                }
            }
        }

        public void OnValidate() {
            resetSpeed();
        }

        protected override void Reset() {
            base.Reset();
            resetSpeed();
        }

        private void resetSpeed() {
            if (speed < 0) speed = 0;
        }
    }
}
