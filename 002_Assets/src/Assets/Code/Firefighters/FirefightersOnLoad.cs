/*
 * On level load, gives every FirefighterFire that lacks an extinguishedSound this shared one;
 * fires that already have a sound keep it.
 */
using Assets.Code.Models;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.Firefighters {
	public class FirefightersOnLoad : MonoBehaviour, IOnLevelLoad {
		public SoundInfo extinguishedSound;
		
		public void run() {
			foreach (var f in Object.FindObjectsOfType<FirefighterFire>()) {
				if (!f.extinguishedSound) f.extinguishedSound = extinguishedSound;
			}
		}
	}
}
