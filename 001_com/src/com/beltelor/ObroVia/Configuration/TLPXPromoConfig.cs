/*
 * Holds cross-promotion settings, with a shared base URL and, for each app, grid button settings,
 * an installed flag and a stored "new" flag. The stateful config bundles the per-app entries with
 * the shared part.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.Configuration {
	public struct TLPXPromoSharedConfig {
		public readonly Url baseUrl;

		public TLPXPromoSharedConfig(Url baseUrl) {
			this.baseUrl = baseUrl;
		}
	}

	public class TLPXPromoStatefulConfig {
		public readonly ImmutableArray<XPromoGridButtonStatefulSettings> apps;
		public readonly TLPXPromoSharedConfig shared;

		public TLPXPromoStatefulConfig(ImmutableArray<XPromoGridButtonStatefulSettings> apps, TLPXPromoSharedConfig shared) {
			this.apps = apps;
			this.shared = shared;
		}
	}

	public struct XPromoGridButtonStatefulSettings {
		public readonly XPromoGridButtonSettings gridButtonSettings;
		public readonly IRxRef<bool> isNew;
		public readonly bool isInstalled;

		public XPromoGridButtonStatefulSettings(
			XPromoGridButtonSettings gridButtonSettings, bool isFirstLoad, bool isInstalled
		) {
			this.gridButtonSettings = gridButtonSettings;
			this.isInstalled = isInstalled;
			// The flag is stored per player under a key built from the bundle identifier, so
			// bundle "a.b" uses "a.bXPromoButton". Entries with the same identifier share one
			// stored flag. !isFirstLoad is passed as the initial value.
			this.isNew = PrefVal.player.boolean($"{gridButtonSettings.bundleIdentifier}XPromoButton", !isFirstLoad);
		}
	}
}
