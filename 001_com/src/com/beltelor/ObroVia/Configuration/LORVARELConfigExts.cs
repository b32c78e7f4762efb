using com.beltelor.LORVARELLib.Configuration;
using Newtonsoft.Json.Linq;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Behaviours;
using com.beltelor.ObroVia.Utils;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Ads;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Data.typed;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
	public static class LORVARELConfigExts {
		static Size asSize(this IConfig cfg) {
			// Reads the "w" and "h" integer keys of this sub-config as width and height; both keys
			// must be present.
			return new Size(cfg.getInt("w"), cfg.getInt("h"));
		}
		/// <summary>
		/// Looks up the sub-config under key, so the settings hold an object such as {"w": 640,
		/// "h": 480}, giving Size(640, 480).
		/// </summary>
		public static Size getSize(this IConfig cfg, string key) {
			return cfg.getSubConfig(key).asSize();
		}
	}
}
