/*
 * Holds scene references for one day's cell in a daily reward display: backgrounds, checkmark
 * objects, per-tier reward objects and two labels, with no logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
	public class DailyRewardDayBinding: MonoBehaviour {
		public GameObject activeBackground;
		public GameObject passiveBackground;

		public GameObject checkmark;
		public GameObject checkmarkBox;

		public List<GameObject> coinRewardTiers;
		public List<GameObject> boxesRewardTiers;


		public Text dayText;
		public Text dayAmount;
	}
}
