/*
 * Sends a device's account emails, each MD5-hashed, and any Android subscription purchase tokens
 * as one form POST to a subscriptions server, then parses the JSON reply into a CheckResponse.
 * Every failure (a thrown exception, no internet, a non-2xx reply, bad JSON or a field that will
 * not parse) ends up as the LogEntry or NoInternetError branch of one OneOf result instead of a
 * failed future. Tokens are created through a checking factory or read back from storage.
 * AndroidSharedSubscriptionData keeps only hashed emails and an expiration date, plus an MD5
 * checksum over both. The SerializationToFile helpers store and load it, and loading drops any
 * record whose checksum no longer matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.Cryptography;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Concurrent.unity_web_request;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using GenerationAttributes;
using UnityEngine;
using UnityEngine.Networking;

namespace com.beltelor.ObroVia.tlpiab.subscriptions {
  static class ServerSubscriptionValidator {
    const string TLP_SUBSCRIPTIONS_SERVER = "https://subscriptions-server.example/";
    /// <summary>
    /// CHECK_URL is joined to the server root at compile time and is the only endpoint posted to
    /// here.
    /// </summary>
    const string CHECK_URL = TLP_SUBSCRIPTIONS_SERVER + "check-v2";

    /// <summary>
    /// Because the emails are NonEmpty, the form always has at least one hashedEmails field, while
    /// tokens may be empty. Fields repeat under the same keys, so two tokens give appSku,
    /// purchaseSku, purchaseToken, appSku, purchaseSku, purchaseToken in that order, and the server
    /// must pair them by position.
    /// </summary>
    public static Future<OneOf<LogEntry, NoInternetError, CheckResponse>> validateSubscription(
      NonEmpty<ImmutableArray<string>> googleAccountEmails,
      IEnumerable<AndroidSubscriptionToken> tokens
    ) {
      // Only exceptions thrown while the form is built and the request is started land in this
      // catch; anything that happens later travels inside the returned future.
      try {
        var form = new WWWForm();
        foreach (var hashedEmailStr in googleAccountEmails.__unsafeGetRaw) {
          // Although the loop variable is named as a hash, it holds the plain email, and only its
          // MD5 string is added to the form.
          var hashedEmail = CryptoHash.calculate(hashedEmailStr, CryptoHash.Kind.MD5);
          form.AddField("hashedEmails", Str.s(hashedEmail.asString()));
        }

        foreach (var token in tokens) {
          form.AddField("appSku", Str.s(token.appSku));
          form.AddField("purchaseSku", Str.s(token.purchaseSku));
          form.AddField("purchaseToken", Str.s(token.purchaseToken));
        }

        // toFuture accepts only 2xx codes and parses the body in its success callback. The map
        // then flattens two nested choices (a web error holding a LogEntry or NoInternetError, or
        // a parse result holding a LogEntry or CheckResponse) into one three-way OneOf. The
        // explicit cast on each LogEntry branch gives fold its result type, so the other branch
        // converts implicitly.
        return
          UnityWebRequest.Post(Str.s(CHECK_URL), form)
          .toFuture(AcceptedResponseCodes._20X, response => parseResponse(response.downloadHandler.text, CheckResponse.parser))
          .map(e => e.fold(
            webReqErr => webReqErr.message.fold(
              logEntry => (OneOf<LogEntry, NoInternetError, CheckResponse>) logEntry,
              noInternet => noInternet
            ),
            logOrResponse => logOrResponse.fold(
              logEntry => (OneOf<LogEntry, NoInternetError, CheckResponse>) logEntry,
              response => response
            )
          ));
      }
      catch (Exception e) {
        // Returning an already completed future means callers handle synchronous and asynchronous
        // failures through the same OneOf path.
        return Future<OneOf<LogEntry, NoInternetError, CheckResponse>>.successful((OneOf<LogEntry, NoInternetError, CheckResponse>) LogEntry.fromException("validateSubscription", e));
      }
    }

    /// <summary>
    /// Parsing has two stages: raw JSON into a config object, then the typed parser over it. The
    /// first stage's error detail is replaced by a fixed message, and both stages attach the raw
    /// json as a key-value pair so the log shows what the server sent.
    /// </summary>
    static Either<LogEntry, A> parseResponse<A>(string json, Config.Parser<object, A> parser) =>
      Config.parseJson(json)
      .mapLeft(parsingError => new LogEntry("Error while parsing subscription server JSON", ImmutableArray<Tpl<string, string>>.Empty, ImmutableArray.Create(F.t("json", json))))
      .flatMap(cfg => cfg.eitherAs(parser).mapLeft(lookupError => lookupError.toLogEntry($"Error while parsing {typeof(A)} from JSON", F.t("json", json))));

    /// <summary>
    /// Reads the field as a long holding Unix milliseconds and converts it to device local time, so
    /// 60000 comes out one minute after the epoch, shifted by the local offset.
    /// </summary>
    static readonly Config.Parser<object, DateTime> timestampParser =
      Config.longParser
      .flatMapTry((_, milliseconds) => milliseconds.fromUnixTimestampInMilliseconds().ToLocalTime());

    public struct ValidSubscription : IEquatable<ValidSubscription> {
      public readonly DateTime until;
      public readonly bool freeTrial;
      public readonly string purchaseSku;

      public ValidSubscription(DateTime until, bool freeTrial, string purchaseSku) {
        this.until = until;
        this.freeTrial = freeTrial;
        this.purchaseSku = purchaseSku;
      }

      public override string ToString() => $"{nameof(ValidSubscription)}(until: {until}, freeTrial: {freeTrial.ToString()}, purchaseSku: {purchaseSku})";

      /// <summary>
      /// unchecked lets the multiply-xor chain wrap on overflow instead of throwing, and a null
      /// purchaseSku adds 0. This keeps it consistent with Equals, where string.Equals treats two
      /// nulls as equal.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = until.GetHashCode();
          hashCode = (hashCode * 397) ^ freeTrial.GetHashCode();
          hashCode = (hashCode * 397) ^ (purchaseSku != null ? purchaseSku.GetHashCode() : 0);
          return hashCode;
        }
      }

      public bool Equals(ValidSubscription other) =>
        until.Equals(other.until) &&
        freeTrial.Equals(other.freeTrial) &&
        string.Equals(purchaseSku, other.purchaseSku);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is ValidSubscription && Equals((ValidSubscription) obj);
      }

      public static bool operator ==(ValidSubscription left, ValidSubscription right) => left.Equals(right);

      public static bool operator !=(ValidSubscription left, ValidSubscription right) => !left.Equals(right);
    }

    public struct ServerResponseData : IEquatable<ServerResponseData> {
      public readonly ValidSubscription validSubscription;
      public readonly ImmutableArray<string> purchaseSkusThatAreNew;
      public readonly ImmutableArray<NewSubscriptionPayment> newPayments;

      /// <summary>
      /// All five fields are read from the same config object; until goes through timestampParser,
      /// so the server must send it as a millisecond number.
      /// </summary>
      public static readonly Config.Parser<object, ServerResponseData> parser =
        Config.configParser
        .flatMapTry((_, cfg) => new ServerResponseData(
          new ValidSubscription(
            until: cfg.get("until", timestampParser),
            freeTrial: cfg.getBool("freeTrial"),
            purchaseSku: cfg.getString("purchaseSku")
          ),
          purchaseSkusThatAreNew: cfg.getList("purchaseSkusThatAreNew", Config.stringParser).ToImmutableArray(),
          newPayments: cfg.getList("newPayments", NewSubscriptionPayment.parser).ToImmutableArray()
        ));

      public ServerResponseData(ValidSubscription validSubscription, ImmutableArray<string> purchaseSkusThatAreNew, ImmutableArray<NewSubscriptionPayment> newPayments) {
        this.validSubscription = validSubscription;
        this.purchaseSkusThatAreNew = purchaseSkusThatAreNew;
        this.newPayments = newPayments;
      }

      public override string ToString() => $"{nameof(ServerResponseData)}(validSubscription: {validSubscription}, purchaseSkusThatAreNew: [{purchaseSkusThatAreNew.enumerableToString()}], newPayments: [{newPayments.enumerableToString()}])";

      public override int GetHashCode() {
        unchecked {
          var hashCode = validSubscription.GetHashCode();
          // ImmutableArray equality and hashing compare the wrapped array instance rather than its
          // elements. Two values are therefore equal only when they share the same arrays, not
          // when separately parsed arrays have equal contents.
          hashCode = (hashCode * 397) ^ purchaseSkusThatAreNew.GetHashCode();
          hashCode = (hashCode * 397) ^ newPayments.GetHashCode();
          return hashCode;
        }
      }

      public bool Equals(ServerResponseData other) =>
        validSubscription.Equals(other.validSubscription) &&
        purchaseSkusThatAreNew.Equals(other.purchaseSkusThatAreNew) &&
        newPayments.Equals(other.newPayments);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is ServerResponseData && Equals((ServerResponseData) obj);
      }

      public static bool operator ==(ServerResponseData left, ServerResponseData right) => left.Equals(right);

      public static bool operator !=(ServerResponseData left, ServerResponseData right) => !left.Equals(right);

      public struct NewSubscriptionPayment : IEquatable<NewSubscriptionPayment> {
        public readonly long priceAmountMicros;
        public readonly string priceCurrencyCode;
        public readonly string sku;

        /// <summary>
        /// Reads three fields from a payment object; the parser is used element by element for the
        /// newPayments list in ServerResponseData.parser.
        /// </summary>
        public static readonly Config.Parser<object, NewSubscriptionPayment> parser =
          Config.configParser
          .flatMapTry((_, cfg) => new NewSubscriptionPayment(
            cfg.getLong("priceAmountMicros"),
            cfg.getString("priceCurrencyCode"),
            cfg.getString("sku")
          ));

        public NewSubscriptionPayment(long priceAmountMicros, string priceCurrencyCode, string sku) {
          this.priceAmountMicros = priceAmountMicros;
          this.priceCurrencyCode = priceCurrencyCode;
          this.sku = sku;
        }

        public override string ToString() => $"{nameof(NewSubscriptionPayment)}(priceAmountMicros: {priceAmountMicros}, priceCurrencyCode: {priceCurrencyCode}, sku: {sku})";

        public override int GetHashCode() {
          unchecked {
            var hashCode = priceAmountMicros.GetHashCode();
            hashCode = (hashCode * 397) ^ (priceCurrencyCode != null ? priceCurrencyCode.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (sku != null ? sku.GetHashCode() : 0);
            return hashCode;
          }
        }

        public bool Equals(NewSubscriptionPayment other) =>  priceAmountMicros == other.priceAmountMicros && string.Equals(priceCurrencyCode, other.priceCurrencyCode) && string.Equals(sku, other.sku);

        public override bool Equals(object obj) {
          if (ReferenceEquals(null, obj)) return false;
          return obj is NewSubscriptionPayment && Equals((NewSubscriptionPayment) obj);
        }

        public static bool operator ==(NewSubscriptionPayment left, NewSubscriptionPayment right) => left.Equals(right);

        public static bool operator !=(NewSubscriptionPayment left, NewSubscriptionPayment right) => !left.Equals(right);
      }
    }

    /// <summary>
    /// The constructor is private, so instances come only from parser. A reply is accepted even
    /// when state yields None, so callers must inspect the option rather than rely on a parse
    /// failure.
    /// </summary>
    public class CheckResponse {
      public Option<ServerResponseData> state { get; }

      CheckResponse(Option<ServerResponseData> state) {
        this.state = state;
      }

      public static readonly Config.Parser<object, CheckResponse> parser;

      /// <summary>
      /// The parser is built once in the static constructor. The state field goes through
      /// Config.opt, which makes the result an Option instead of a required ServerResponseData.
      /// </summary>
      static CheckResponse() {
        var stateOptParser = Config.opt(ServerResponseData.parser);
        parser = (Config.configParser
          .flatMapTry((_, cfg) => new CheckResponse(cfg.get("state", stateOptParser))));
      }

      public override string ToString() => $"{nameof(CheckResponse)}({state})";
    }

    public struct AndroidSubscriptionToken : IEquatable<AndroidSubscriptionToken> {
      public readonly string appSku;
      public readonly string purchaseSku;
      public readonly string purchaseToken;

      /// <summary>
      /// Private, so tokens come only from the a factory or from serializedRW.
      /// </summary>
      AndroidSubscriptionToken(string appSku, string purchaseSku, string purchaseToken) {
        this.appSku = appSku;
        this.purchaseSku = purchaseSku;
        this.purchaseToken = purchaseToken;
      }

      /// <summary>
      /// Checks run in the order appSku, purchaseSku, purchaseToken, and the first empty or null
      /// one decides the error. For example, a("x", "", "") returns "purchaseSku can't be empty".
      /// </summary>
      public static Either<string, AndroidSubscriptionToken> a(string appSku, string purchaseSku, string purchaseToken) {
        string err(string name) => $"{name} can't be empty";

        if (appSku.isNullOrEmpty()) return err("appSku");
        if (purchaseSku.isNullOrEmpty()) return err("purchaseSku");
        if (purchaseToken.isNullOrEmpty()) return err("purchaseToken");
        return new AndroidSubscriptionToken(appSku, purchaseSku, purchaseToken);
      }

      /// <summary>
      /// Writes the three strings in the fixed order appSku, purchaseSku, purchaseToken. Reading
      /// calls the private constructor directly, so restored tokens do not pass through the
      /// emptiness checks in a.
      /// </summary>
      public static readonly ISerializedRW<AndroidSubscriptionToken> serializedRW =
        SerializedRW.and(
          SerializedRW.str, SerializedRW.str, SerializedRW.str,
          (appSku, purchaseSku, purchaseToken) => new AndroidSubscriptionToken(appSku, purchaseSku, purchaseToken),
          token => token.appSku,
          token => token.purchaseSku,
          token => token.purchaseToken
        );

      public override string ToString() => $"AndroidSubscriptionToken(appSku: {appSku}, purchaseSku: {purchaseSku}, purchaseToken: {purchaseToken})";

      public override int GetHashCode() {
        unchecked {
          var hashCode = (appSku != null ? appSku.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (purchaseSku != null ? purchaseSku.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (purchaseToken != null ? purchaseToken.GetHashCode() : 0);
          return hashCode;
        }
      }

      public bool Equals(AndroidSubscriptionToken other) =>
        string.Equals(appSku, other.appSku) && string.Equals(purchaseSku, other.purchaseSku) && string.Equals(purchaseToken, other.purchaseToken);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is AndroidSubscriptionToken && Equals((AndroidSubscriptionToken) obj);
      }

      public static bool operator ==(AndroidSubscriptionToken left, AndroidSubscriptionToken right) => left.Equals(right);

      public static bool operator !=(AndroidSubscriptionToken left, AndroidSubscriptionToken right) => !left.Equals(right);
    }

    // Stores a subscription information.
    // Can't store any kind of user identification like emails for obvious reasons.
    // Returns that a user even had a subscription and when it will end.
    public struct AndroidSharedSubscriptionData : IEquatable<AndroidSharedSubscriptionData> {
      /// <summary>
      /// Holds MD5 strings of the emails, never the emails themselves; matching is done by hashing
      /// candidates the same way.
      /// </summary>
      private readonly ImmutableArray<string> emailHashes;
      public readonly DateTime expirationDate;
      private readonly string dataHash; // MD5

      /// <summary>
      /// Hashes each email first and then computes dataHash over those hashes and the date, so the
      /// checksum and isValid always work on the same hashed inputs.
      /// </summary>
      public static AndroidSharedSubscriptionData a(ImmutableArray<string> emails, DateTime expirationDate) {
        var emailHashes = emails.map(hashEmail);
        return new AndroidSharedSubscriptionData(emailHashes, expirationDate, calculateHash(emailHashes, expirationDate));
      }

      static string hashEmail(string email) => CryptoHash.calculate(email, CryptoHash.Kind.MD5).asString();

      AndroidSharedSubscriptionData(ImmutableArray<string> emailHashes, DateTime expirationDate, string dataHash) {
        this.emailHashes = emailHashes;
        this.expirationDate = expirationDate;
        this.dataHash = dataHash;
      }

      /// <summary>
      /// The field is copied into a local because a lambda inside a struct cannot capture instance
      /// members of this. Each candidate email is hashed with hashEmail before lookup, and an empty
      /// candidate list returns false.
      /// </summary>
      public bool containsAnyEmail(ImmutableArray<string> emails) {
        var emailHashes = this.emailHashes;
        return emails.Any(email => emailHashes.Contains(hashEmail(email)));
      }

      /// <summary>
      /// Recomputes the checksum from the stored fields; any change to emailHashes, expirationDate
      /// or dataHash after creation makes this false.
      /// </summary>
      bool isValid() => calculateHash(emailHashes, expirationDate) == dataHash;

      /// <summary>
      /// The checksum covers the bytes that serializedRWForHash writes for the tuple. Any change to
      /// that layout, such as the string or date encoding, stops every previously stored record
      /// from passing isValid.
      /// </summary>
      static string calculateHash(ImmutableArray<string> emailHashes, DateTime expirationDate) =>
        CryptoHash.calculate(serializedRWForHash.serialize(F.t(emailHashes, expirationDate)).toArray(), CryptoHash.Kind.MD5).asString();

      /// <summary>
      /// Returns None when nothing is stored, when reading fails (the failure is logged inside
      /// readFromFile), or when the stored checksum does not match.
      /// </summary>
      public static Option<AndroidSharedSubscriptionData> readData(ICachedBlob<Option<AndroidSharedSubscriptionData>> cachedBlob) {
        var fileRead = SerializationToFile.readFromFile(cachedBlob);
        return fileRead.filter(b => b.isValid());
      }

      public override string ToString() => $"{nameof(AndroidSharedSubscriptionData)}(emailHashes: [{emailHashes.enumerableToString()}], expirationDate: {expirationDate}, dataHash: {dataHash})";

      public override int GetHashCode() {
        unchecked {
          var hashCode = emailHashes.GetHashCode();
          hashCode = (hashCode * 397) ^ expirationDate.GetHashCode();
          hashCode = (hashCode * 397) ^ (dataHash != null ? dataHash.GetHashCode() : 0);
          return hashCode;
        }
      }

      public bool Equals(AndroidSharedSubscriptionData other) => emailHashes.Equals(other.emailHashes) && expirationDate.Equals(other.expirationDate) && string.Equals(dataHash, other.dataHash);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is AndroidSharedSubscriptionData && Equals((AndroidSharedSubscriptionData) obj);
      }

      public static bool operator ==(AndroidSharedSubscriptionData left, AndroidSharedSubscriptionData right) => left.Equals(right);

      public static bool operator !=(AndroidSharedSubscriptionData left, AndroidSharedSubscriptionData right) => !left.Equals(right);

      /// <summary>
      /// Serializes only the hashed emails and the date, leaving out dataHash, since dataHash is
      /// the value computed from these bytes.
      /// </summary>
      static readonly ISerializedRW<Tpl<ImmutableArray<string>, DateTime>> serializedRWForHash =
        SerializedRW.tpl(SerializedRW.immutableArray(SerializedRW.str), SerializedRW.dateTime);

      /// <summary>
      /// Field order here is the on-disk layout: email hashes, date, then checksum. Reordering it
      /// would make existing files read into the wrong fields.
      /// </summary>
      public static readonly ISerializedRW<AndroidSharedSubscriptionData> serializedRW = SerializedRW.and(
        SerializedRW.immutableArray(SerializedRW.str), SerializedRW.dateTime, SerializedRW.str,
        (emailHashes, expirationDate, dataHash) => new AndroidSharedSubscriptionData(emailHashes, expirationDate, dataHash),
        data => data.emailHashes, data => data.expirationDate, data => data.dataHash
      );
    }
  }

  /// <summary>
  /// Extension helpers over ICachedBlob&lt;Option&lt;A&gt;&gt;; each one logs storage errors
  /// instead of throwing, so callers never see an exception from them.
  /// </summary>
  public static class SerializationToFile {
    /// <summary>
    /// Stores the value wrapped in Some. The info log is written first, and only when info logging
    /// is enabled, so the string is not built otherwise.
    /// </summary>
    public static void saveToFile<A>(this ICachedBlob<Option<A>> cachedBlob, A obj) {
      if (Log.d.isInfo()) Log.d.info($"{nameof(saveToFile)}({nameof(cachedBlob)} = {cachedBlob}, {nameof(obj)} = {obj})");
      var signToFileResult = cachedBlob.store(obj.some());
      if (signToFileResult.isError) Log.d.error($"Exception in {nameof(saveToFile)}", signToFileResult.__unsafeException);
    }

    /// <summary>
    /// Clears the blob; a failure is only logged, so afterwards the old content may still be there.
    /// </summary>
    public static void deleteFile<A>(this ICachedBlob<Option<A>> cachedBlob) {
      var signToFileResult = cachedBlob.clear();
      if (signToFileResult.isError) Log.d.error($"Exception in {nameof(deleteFile)}", signToFileResult.__unsafeException);
    }

    /// <summary>
    /// A failed read is logged through getOrLog and becomes None. flatten then merges that outer
    /// option with the stored Option, so a stored None also comes back as None.
    /// </summary>
    public static Option<A> readFromFile<A>(this ICachedBlob<Option<A>> cachedBlob) {
      var dataFileContentResult = cachedBlob.read();
      return dataFileContentResult
        .flatMap(t => t.getOrLog("Error in readFromFile").flatten());
    }
  }
}
