/*
 * Holds a RectTransform and an Image for a subscription window icon.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
	public class SubscriptionWindowIconBinding : MonoBehaviour {
		/// <summary>
		/// This field hides the inherited Component.transform property when it is accessed through
		/// this type.
		/// </summary>
		[NotNull] public RectTransform transform;
		[NotNull] public Image         image;
	}
}
