using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELAdWaterfall.Ads;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.ObroVia.Ads;
using com.beltelor.LORVARELLib.Unity;
using com.beltelor.LORVARELLib.Logger;
namespace com.beltelor.ObroVia.Configuration {
	public struct AppodealCfg {
		public readonly string appKey;

		public AppodealCfg(string appKey) {
			this.appKey = appKey;
		}

		/// <summary>
		/// Prints the key in plain text, so this output ends up wherever the struct gets logged.
		/// </summary>
		public override string ToString() {
			return $"{nameof(AppodealCfg)}[{nameof(appKey)}: {appKey}]";
		}
	}

	public struct AdBuddizCfg {
		public readonly string publisherKey;

		public AdBuddizCfg(string publisherKey) {
			this.publisherKey = publisherKey;
		}

		/// <summary>
		/// Like AppodealCfg, prints the publisher key as it stands.
		/// </summary>
		public override string ToString() {
			return $"{nameof(AdBuddizCfg)}[{nameof(publisherKey)}: {publisherKey}]";
		}
	}
}
