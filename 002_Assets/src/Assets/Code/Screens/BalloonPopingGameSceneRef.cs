/*
 * Concrete serializable scene reference whose loaded scene yields a BalloonPoppingScreenBinding.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Screens {
	[Serializable]
	public class BalloonPopingGameSceneRef : RuntimeSceneRefWithComponent<BalloonPoppingScreenBinding> { }
}
