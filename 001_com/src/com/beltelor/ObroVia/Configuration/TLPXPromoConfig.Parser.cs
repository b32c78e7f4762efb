/*
 * Builds a parser that reads the "apps" list using settings parsers bound to a base URL. When an
 * own bundle identifier is given, entries with that identifier are dropped. The remaining entries
 * are paired with shared settings built from the same URL.
 */
namespace com.beltelor.ObroVia.Configuration {
	using System.Collections.Generic; using System.Linq; using com.beltelor.ObroVia.Data; using System.Collections.Immutable; using com.beltelor.TLPLib.Configuration; using com.beltelor.TLPLib.Data; using com.beltelor.TLPLib.Functional;
	public struct TLPXPromoConfig {
		public readonly ImmutableArray<XPromoGridButtonSettings> apps;
		public readonly TLPXPromoSharedConfig shared;
		public const string VERSION="2";
		public static Config.Parser<object,TLPXPromoConfig> parser(Url baseUrl,Option<string> selfBundleIdentifier){
			return Config.configParser.flatMapTry((_,cfg)=>{
				IEnumerable<XPromoGridButtonSettings> apps=cfg.getList("apps",XPromoGridButtonSettings.parser(baseUrl));
				// Iterating the Option runs zero or one time, so an empty identifier leaves the
				// list unfiltered.
				foreach(var self in selfBundleIdentifier) {
					apps=apps.Where(__=>__.bundleIdentifier!=self);
				}
				var shared=new TLPXPromoSharedConfig(baseUrl);
				// ToImmutableArray evaluates the deferred Where filter once, at this point.
				return new TLPXPromoConfig(apps.ToImmutableArray(),shared);
			});
		}
		public TLPXPromoConfig(ImmutableArray<XPromoGridButtonSettings> apps,TLPXPromoSharedConfig shared){ 
			this.apps=apps;
			this.shared=shared;
		}
		public static readonly CfgVer version=new CfgVer("2");
	}

}
