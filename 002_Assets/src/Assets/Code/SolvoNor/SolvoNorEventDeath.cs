/*
 * When fired, calls initiateDeath on each PlayScreen instance whose playUIInit is an InitHero,
 * logging an error for any other UI type and continuing with the remaining instances.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Assets.Code.Cars;
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using static Assets.Code.Screens.PlayUI.SolvoNorPlayUI;
using Assets.modules.code_events.Events;

namespace Assets.Code.SolvoNor {
    public class SolvoNorEventDeath : CodeEvent {
        public override void onEvent() {
            foreach (var _init in PlayScreen.instance) {
                InitHero _play;
                if ((_play = _init.playUIInit as InitHero) != null) {
                    _play.initiateDeath();
                } else {
                    Log.d.error($"Wrong play UI type, should be {typeof (InitHero).Name}");
                }
            }
        }
    }
}
