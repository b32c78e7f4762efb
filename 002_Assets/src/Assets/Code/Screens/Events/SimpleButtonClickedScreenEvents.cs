/*
 * Declares the screen events raised by buttons. Each simple-button event has a private constructor
 * and a single static instance, so every raise of that click is the same object, and the base
 * ToString prints its class name. The refill event differs: it derives from ScreenEvent directly
 * and is built per click with a mode and an analytics screen name.
 */
namespace Assets.Code.Screens.Events {
	public class ScreenEventStartScreenPlayClicked : ScreenEventSimpleButtonClicked {
		/// <summary>
		/// Static readonly initialization creates the sole instance once per type, and the private
		/// constructor below keeps any other from being made.
		/// </summary>
		public static readonly ScreenEventStartScreenPlayClicked instance =
			new ScreenEventStartScreenPlayClicked();

		private ScreenEventStartScreenPlayClicked() {}
	}

	public class ScreenEventBuyBoxClicked : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();

		private ScreenEventBuyBoxClicked() {}
	}

	public class ScreenEventOpenBuyCoinsScreen : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventOpenBuyCoinsScreen instance =
			new ScreenEventOpenBuyCoinsScreen();

		private ScreenEventOpenBuyCoinsScreen() {}
	}

	public class ScreenEventNeedMoreCoins : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventNeedMoreCoins instance = new ScreenEventNeedMoreCoins();

		private ScreenEventNeedMoreCoins() {}
	}

	public class ScreenEventNeedMorePremiumCurrency : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventNeedMorePremiumCurrency instance =
			new ScreenEventNeedMorePremiumCurrency();

		private ScreenEventNeedMorePremiumCurrency() {}
	}

	public class ScreenEventOpenUpgradeScreen : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventOpenUpgradeScreen instance =
			new ScreenEventOpenUpgradeScreen();

		private ScreenEventOpenUpgradeScreen() {}
	}

	public class ScreenEventRefillClicked : ScreenEvent {
		/// <summary>
		/// Which refill option was clicked: free, buy, or watch an ad.
		/// </summary>
		public enum Mode {
			Free,
			Buy,
			WatchAd
		}

		public readonly Mode mode;

		public readonly string analyticsScreenName;

		public ScreenEventRefillClicked(Mode mode, string analyticsScreenName) {
			this.mode = mode;
			this.analyticsScreenName = analyticsScreenName;
		}


		/// <summary>
		/// Prints both fields, so Mode.WatchAd with the name Shop gives
		/// ScreenEventRefillClicked[mode: WatchAd, analyticsScreenName: Shop].
		/// </summary>
		public override string ToString() {
			return $"{nameof(ScreenEventRefillClicked)}"
				+ $"[{nameof(mode)}: {mode}, "
				+ $"{nameof(analyticsScreenName)}: {analyticsScreenName}]";
		}
	}

	public class ScreenEventNoAdsClicked : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventNoAdsClicked instance = new ScreenEventNoAdsClicked();

		private ScreenEventNoAdsClicked() {}
	}

	public class ScreenEventBuyExpBoostClicked : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventBuyExpBoostClicked instance =
			new ScreenEventBuyExpBoostClicked();

		private ScreenEventBuyExpBoostClicked() {}
	}

	/// <summary>
	/// Follows the same singleton pattern as the other simple-button events, and its ToString
	/// yields [ScreenEventCarSelectClicked].
	/// </summary>
	public class ScreenEventCarSelectClicked : ScreenEventSimpleButtonClicked {
		public static readonly ScreenEventCarSelectClicked instance =
			new ScreenEventCarSelectClicked();

		private ScreenEventCarSelectClicked() {}
	}
}
