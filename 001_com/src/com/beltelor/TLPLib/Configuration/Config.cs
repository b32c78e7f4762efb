/*
 * Turns JSON text into a tree of plain values and reads typed values from it by dotted key.
 * parseJson converts Json.NET tokens with fromJToken and requires an object root. eitherGet finds
 * a node with lookup and hands it, with its ConfigPath, to a Parser. The static parsers check a
 * node's runtime type and build on each other: int and uint narrow longParser, opt and the list
 * parser wrap other parsers, and configParser makes a nested Config scoped to its path so that
 * later errors name the full path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.beltelor.TLPLib.Configuration {
  /// <summary>
  /// A JSON object read as a config. Nodes are plain values: Dictionary&lt;string, object&gt; for
  /// objects, List&lt;object&gt; for arrays, long, double, string, bool and null. Keys with dots
  /// reach into nested objects ("ads.banner").
  /// </summary>
  public class Config : IConfig {
    /// <summary>Reads a value of type A from a node.</summary>
    public delegate Either<ConfigLookupError, A> Parser<From, A>(ConfigPath path, From node);

    /// <summary>
    /// Keeps the whole JSON text with the message so that both can be attached to a log entry
    /// through getExtras.
    /// </summary>
    public class ParsingError {
      public readonly string message, json;
      public ParsingError(string message, string json) {
        this.message = message;
        this.json = json;
      }

      public ImmutableArray<Tpl<string, string>> getExtras() =>
        ImmutableArray.Create(F.t("message", message), F.t("json", json));

      public override string ToString() => $"{nameof(ParsingError)}({message})";
    }

    readonly Dictionary<string, object> node;
    public ConfigPath scope { get; }

    public Config(Dictionary<string, object> node, ConfigPath scope = null) {
      this.node = node;
      // A null scope means the root path, which is the prefix for every path this config reports.
      this.scope = scope ?? ConfigPath.root;
    }

    public static Either<ParsingError, IConfig> parseJson(string json) {
      try {
        var value = fromJToken(JToken.Parse(json));
        // A valid document whose root is not an object, such as "[1,2]" or "5", also gives a Left.
        var dict = value as Dictionary<string, object>;
        return dict != null
          ? Either<ParsingError, IConfig>.Right(new Config(dict))
          : Either<ParsingError, IConfig>.Left(new ParsingError("JSON root is not an object", json));
      }
      catch (JsonException e) {
        return Either<ParsingError, IConfig>.Left(new ParsingError(e.Message, json));
      }
    }

    static object fromJToken(JToken t) {
      switch (t.Type) {
        case JTokenType.Object: {
          var dict = new Dictionary<string, object>();
          foreach (var p in (JObject) t) dict[p.Key] = fromJToken(p.Value);
          return dict;
        }
        case JTokenType.Array: {
          var list = new List<object>();
          foreach (var e in (JArray) t) list.Add(fromJToken(e));
          return list;
        }
        // Integers stay long and fractions stay double, so longParser can accept both 3 and 3.0
        // while rejecting 3.5.
        case JTokenType.Integer: return t.Value<long>();
        case JTokenType.Float: return t.Value<double>();
        case JTokenType.Boolean: return t.Value<bool>();
        case JTokenType.Null:
        case JTokenType.Undefined: return null;
        // Strings and any other token type come back as the token's ToString text.
        default: return t.ToString();
      }
    }

    /// <summary>The node at a dotted key, or false when some part is missing.</summary>
    bool lookup(string key, out object value) {
      // Walks one dictionary per dotted part: "ads.banner" reads node["ads"]["banner"], and if
      // "ads" is missing or not an object the lookup fails. A key that is present with a JSON null
      // counts as found, with the value null.
      object current = node;
      foreach (var part in key.Split('.')) {
        var dict = current as Dictionary<string, object>;
        if (dict == null || !dict.TryGetValue(part, out current)) {
          value = null;
          return false;
        }
      }
      value = current;
      return true;
    }

    public Either<ConfigLookupError, A> eitherGet<A>(string key, Parser<object, A> parser) {
      var path = scope[key];
      var found = lookup(key, out var value);
      var result = parser(path, value);
      // A missing key reaches the parser as null, and the error becomes keyNotFound only when the
      // parser rejects that null. This is how opt turns a missing key into Right(None).
      return !found && result.isLeft
        ? Either<ConfigLookupError, A>.Left(ConfigLookupError.keyNotFound(path))
        : result;
    }

    /// <summary>
    /// Parses this config's own node, and reports it under scope.
    /// </summary>
    public Either<ConfigLookupError, A> eitherAs<A>(Parser<object, A> parser) => parser(scope, node);

    public override string ToString() => $"{nameof(Config)}({scope})";

    #region parsers

    static Either<ConfigLookupError, A> ok<A>(A a) => Either<ConfigLookupError, A>.Right(a);
    static Either<ConfigLookupError, A> wrong<A>(ConfigPath path, object node) =>
      Either<ConfigLookupError, A>.Left(ConfigLookupError.wrongType(path, typeof(A), node));

    /// <summary>Hands the node on as it is.</summary>
    public static Parser<A, A> idParser<A>() => (path, node) => ok(node);

    public static readonly Parser<object, IConfig> configParser = (path, node) => {
      var dict = node as Dictionary<string, object>;
      return dict != null ? ok<IConfig>(new Config(dict, path)) : wrong<IConfig>(path, node);
    };

    public static readonly Parser<object, string> stringParser = (path, node) =>
      node is string s ? ok(s) : wrong<string>(path, node);

    public static readonly Parser<object, long> longParser = (path, node) => {
      if (node is long l) return ok(l);
      // A double counts only when it is whole and within long's range; for example, 3.0 gives 3.
      if (node is double d && Math.Floor(d) == d && d >= long.MinValue && d <= long.MaxValue) return ok((long) d);
      return wrong<long>(path, node);
    };

    public static readonly Parser<object, int> intParser = (path, node) => {
      var l = longParser(path, node);
      // Values outside int's range, such as 3000000000, fail as a wrong type and carry the
      // original node.
      return l.isRight && l.__unsafeGetRight >= int.MinValue && l.__unsafeGetRight <= int.MaxValue
        ? ok((int) l.__unsafeGetRight) : wrong<int>(path, node);
    };

    public static readonly Parser<object, uint> uintParser = (path, node) => {
      var l = longParser(path, node);
      // Negative numbers fail here; the cast happens only after the range check.
      return l.isRight && l.__unsafeGetRight >= 0 && l.__unsafeGetRight <= uint.MaxValue
        ? ok((uint) l.__unsafeGetRight) : wrong<uint>(path, node);
    };

    public static readonly Parser<object, float> floatParser = (path, node) => {
      if (node is double d) return ok((float) d);
      if (node is long l) return ok((float) l);
      return wrong<float>(path, node);
    };

    public static readonly Parser<object, bool> boolParser = (path, node) =>
      node is bool b ? ok(b) : wrong<bool>(path, node);

    public static readonly Parser<object, Url> urlParser = stringParser.map(s => new Url(s));

    /// <summary>A URL whose characters that may not stand in a URI (spaces, ...) are escaped.</summary>
    public static readonly Parser<object, Url> uriEscapedUrlParser =
      stringParser.map(s => new Url(Uri.EscapeUriString(s)));

    /// <summary>A missing or null value is None; any other goes through the parser.</summary>
    public static Parser<object, Option<A>> opt<A>(Parser<object, A> parser) => (path, node) =>
      node == null ? ok(Option<A>.None) : parser(path, node).mapRight(a => F.some(a));

    public static Parser<object, ImmutableList<A>> immutableListParser<A>(Parser<object, A> parser) =>
      (path, node) => {
        var list = node as List<object>;
        if (list == null) return wrong<ImmutableList<A>>(path, node);
        var b = ImmutableList.CreateBuilder<A>();
        for (var i = 0; i < list.Count; i++) {
          // Each element is parsed under its indexed path. The first element that fails ends the
          // parse with its error, and an empty list gives an empty result.
          var e = parser(path.indexed(i), list[i]);
          if (e.isLeft) return Either<ConfigLookupError, ImmutableList<A>>.Left(e.__unsafeGetLeft);
          b.Add(e.__unsafeGetRight);
        }
        return ok(b.ToImmutable());
      };

    /// <summary>Reads the value under key of a config node.</summary>
    public static Parser<object, A> configPathedParser<A>(string key, Parser<object, A> parser) =>
      (path, node) => {
        // The node must be an object; the key is then looked up inside it, with path as the new
        // scope.
        var cfg = configParser(path, node);
        return cfg.isLeft
          ? Either<ConfigLookupError, A>.Left(cfg.__unsafeGetLeft)
          : cfg.__unsafeGetRight.eitherGet(key, parser);
      };

    #endregion
  }
}
