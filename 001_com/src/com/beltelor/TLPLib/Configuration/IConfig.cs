/*
 * Extension methods over IConfig and over config parsers. A parser is a function from a path and a
 * raw node to either a ConfigLookupError or a value. map, flatMap, flatMapTry, flatMapParser and
 * and combine parsers, stop at the first error, and pass the same path along so errors point at
 * the node being read. The IConfig getters run a parser through eitherGet or eitherAs and turn a
 * Left into a thrown ConfigLookupException. The either-variants return the error without throwing.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Configuration {
  /// <summary>A config node that values are read from by key. The getters throw <see cref="ConfigLookupException"/>.</summary>
  public interface IConfig {
    ConfigPath scope { get; }
    Either<ConfigLookupError, A> eitherGet<A>(string key, Config.Parser<object, A> parser);
    /// <summary>Reads this whole node with the parser.</summary>
    Either<ConfigLookupError, A> eitherAs<A>(Config.Parser<object, A> parser);
  }

  public static class ConfigExts {
    /// <summary>
    /// Every throwing getter goes through here. A Left becomes a ConfigLookupException that carries
    /// the same error, and a Right is unwrapped.
    /// </summary>
    static A orThrow<A>(Either<ConfigLookupError, A> e) {
      if (e.isLeft) throw new ConfigLookupException(e.__unsafeGetLeft);
      return e.__unsafeGetRight;
    }

    #region IConfig

    /// <summary>
    /// Throws on any error, including a missing key. Use optGet to treat absence as None.
    /// </summary>
    public static A get<A>(this IConfig cfg, string key, Config.Parser<object, A> parser) =>
      orThrow(cfg.eitherGet(key, parser));

    /// <summary>None when the key is missing; throws when it holds something the parser refuses.</summary>
    public static Option<A> optGet<A>(this IConfig cfg, string key, Config.Parser<object, A> parser) {
      var e = cfg.eitherGet(key, parser);
      if (e.isRight) return F.some(e.__unsafeGetRight);
      // Only a missing key gives None. A wrong type or an exception still throws, so a value that
      // is present but bad is never silently skipped.
      if (e.__unsafeGetLeft.kind == ConfigLookupError.Kind.KEY_NOT_FOUND) return Option<A>.None;
      throw new ConfigLookupException(e.__unsafeGetLeft);
    }

    public static A as_<A>(this IConfig cfg, Config.Parser<object, A> parser) => orThrow(cfg.eitherAs(parser));

    public static string getString(this IConfig cfg, string key) => cfg.get(key, Config.stringParser);
    public static int getInt(this IConfig cfg, string key) => cfg.get(key, Config.intParser);
    public static uint getUInt(this IConfig cfg, string key) => cfg.get(key, Config.uintParser);
    public static long getLong(this IConfig cfg, string key) => cfg.get(key, Config.longParser);
    public static float getFloat(this IConfig cfg, string key) => cfg.get(key, Config.floatParser);
    public static bool getBool(this IConfig cfg, string key) => cfg.get(key, Config.boolParser);
    public static IConfig getSubConfig(this IConfig cfg, string key) => cfg.get(key, Config.configParser);

    public static Either<ConfigLookupError, float> eitherFloat(this IConfig cfg, string key) =>
      cfg.eitherGet(key, Config.floatParser);

    public static Either<ConfigLookupError, IConfig> eitherSubConfig(this IConfig cfg, string key) =>
      cfg.eitherGet(key, Config.configParser);

    public static ImmutableList<A> getList<A>(this IConfig cfg, string key, Config.Parser<object, A> parser) =>
      cfg.get(key, Config.immutableListParser(parser));

    /// <summary>An object whose keys go through keyParser and values through valueParser.</summary>
    public static Dictionary<K, V> getDict<K, V>(
      this IConfig cfg, string key, Config.Parser<object, K> keyParser, Config.Parser<object, V> valueParser
    ) {
      // The node is first read raw, with no conversion, so the dictionary check below can report
      // what was actually there.
      var sub = cfg.get(key, Config.idParser<object>());
      var dict = sub as Dictionary<string, object>;
      var path = cfg.scope[key];
      // Anything other than a string-keyed dictionary, null included, is a WRONG_TYPE error that
      // names Dictionary<K, V> as the expected type.
      if (dict == null) throw new ConfigLookupException(ConfigLookupError.wrongType(path, typeof(Dictionary<K, V>), sub));
      var result = new Dictionary<K, V>();
      foreach (var kv in dict) {
        // Each key is parsed as a string at the entry's own path, so scope "a" and key "x" give
        // path "a.x". The first key or value that fails throws, and no dictionary is returned.
        var k = orThrow(keyParser(path[kv.Key], kv.Key));
        // If two raw keys parse to the same K, the later one in enumeration order overwrites the
        // earlier value.
        result[k] = orThrow(valueParser(path[kv.Key], kv.Value));
      }
      return result;
    }

    /// <summary>An object with integer "from" and "to".</summary>
    public static Range getIRange(this IConfig cfg, string key) {
      var sub = cfg.getSubConfig(key);
      // Both ends must be present integers. from is read before to, so a config missing both
      // reports from.
      return new Range(sub.getInt("from"), sub.getInt("to"));
    }

    /// <summary>An object with number "from" and "to".</summary>
    public static FRange getFRange(this IConfig cfg, string key) {
      var sub = cfg.getSubConfig(key);
      return new FRange(sub.getFloat("from"), sub.getFloat("to"));
    }

    #endregion

    #region Parser

    /// <summary>
    /// This overload lets f use the path the value came from. f runs only when p succeeded.
    /// </summary>
    public static Config.Parser<From, B> map<From, A, B>(this Config.Parser<From, A> p, System.Func<ConfigPath, A, B> f) =>
      (path, node) => p(path, node).mapRight<B>(a => f(path, a));

    public static Config.Parser<From, B> map<From, A, B>(this Config.Parser<From, A> p, System.Func<A, B> f) =>
      (path, node) => p(path, node).mapRight<B>(a => f(a));

    /// <summary>None from f makes the value wrong for this parser.</summary>
    public static Config.Parser<From, B> flatMap<From, A, B>(
      this Config.Parser<From, A> p, System.Func<ConfigPath, A, Option<B>> f
    ) => (path, node) => {
      var e = p(path, node);
      // An earlier error passes through unchanged, and f is not called.
      if (e.isLeft) return Either<ConfigLookupError, B>.Left(e.__unsafeGetLeft);
      var b = f(path, e.__unsafeGetRight);
      return b.isSome
        ? Either<ConfigLookupError, B>.Right(b.__unsafeGetValue)
        : Either<ConfigLookupError, B>.Left(ConfigLookupError.wrongType(path, typeof(B), node));
    };

    public static Config.Parser<From, B> flatMap<From, A, B>(this Config.Parser<From, A> p, System.Func<A, Option<B>> f) =>
      p.flatMap((path, a) => f(a));

    /// <summary>f may call the throwing getters; what they throw becomes this parser's error.</summary>
    public static Config.Parser<From, B> flatMapTry<From, A, B>(
      this Config.Parser<From, A> p, System.Func<ConfigPath, A, B> f
    ) => (path, node) => {
      var e = p(path, node);
      if (e.isLeft) return Either<ConfigLookupError, B>.Left(e.__unsafeGetLeft);
      try {
        return Either<ConfigLookupError, B>.Right(f(path, e.__unsafeGetRight));
      }
      catch (ConfigLookupException ex) {
        return Either<ConfigLookupError, B>.Left(ex.error);
      }
      catch (System.Exception ex) {
        // Any other exception becomes an EXCEPTION error at this parser's path, carrying the
        // exception's full text.
        return Either<ConfigLookupError, B>.Left(ConfigLookupError.fromException(path, ex));
      }
    };

    /// <summary>Feeds this parser's value to the next one.</summary>
    public static Config.Parser<From, B> flatMapParser<From, A, B>(
      this Config.Parser<From, A> p, Config.Parser<A, B> next
    ) => (path, node) => {
      var e = p(path, node);
      // Both parsers get the same path, so errors from next point at the node that p read.
      return e.isLeft ? Either<ConfigLookupError, B>.Left(e.__unsafeGetLeft) : next(path, e.__unsafeGetRight);
    };

    public static Config.Parser<object, Option<A>> opt<A>(this Config.Parser<object, A> p) => Config.opt(p);

    /// <summary>Both parsers on the same node.</summary>
    public static Config.Parser<From, Tpl<A, B>> and<From, A, B>(
      this Config.Parser<From, A> pa, Config.Parser<From, B> pb
    ) => (path, node) => {
      var a = pa(path, node);
      if (a.isLeft) return Either<ConfigLookupError, Tpl<A, B>>.Left(a.__unsafeGetLeft);
      // pb runs only if pa succeeded. The first error wins, and the second parser is never
      // evaluated after a failure.
      var b = pb(path, node);
      if (b.isLeft) return Either<ConfigLookupError, Tpl<A, B>>.Left(b.__unsafeGetLeft);
      return Either<ConfigLookupError, Tpl<A, B>>.Right(F.t(a.__unsafeGetRight, b.__unsafeGetRight));
    };

    #endregion
  }
}
