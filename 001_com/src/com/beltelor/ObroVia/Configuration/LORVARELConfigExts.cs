/*
 * Reads a width and height from a nested config section and returns them as a Size.
 */
using com.beltelor.TLPLib.Configuration;
using Newtonsoft.Json.Linq;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
	public static class LORVARELConfigExts {
		/// <summary>
		/// Expects the integer entries "w" and "h" in the section.
		/// </summary>
		static Size asSize(this IConfig cfg) {
			return new Size(cfg.getInt("w"), cfg.getInt("h"));
		}
		/// <summary>
		/// Looks up the sub-config under key first and then reads its size, so {"w": 320, "h": 50}
		/// under key gives Size(320, 50).
		/// </summary>
		public static Size getSize(this IConfig cfg, string key) {
			return cfg.getSubConfig(key).asSize();
		}
	}
}
