/*
 * Two immutable value types each hold one ad provider key string and print it through ToString;
 * neither checks the key, so an empty or null key is kept as given.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
namespace com.beltelor.ObroVia.Configuration {
	/// <summary>
	/// default(AppodealCfg) skips this constructor and leaves appKey null, which ToString then
	/// prints as an empty value.
	/// </summary>
	public struct AppodealCfg {
		public readonly string appKey;

		public AppodealCfg(string appKey) {
			this.appKey = appKey;
		}

		public override string ToString() {
			return $"{nameof(AppodealCfg)}[{nameof(appKey)}: {appKey}]";
		}
	}

	public struct AdBuddizCfg {
		public readonly string publisherKey;

		public AdBuddizCfg(string publisherKey) {
			this.publisherKey = publisherKey;
		}

		public override string ToString() {
			return $"{nameof(AdBuddizCfg)}[{nameof(publisherKey)}: {publisherKey}]";
		}
	}
}
