/*
 * Tracks whether a subscription is active by combining a persisted last-known server state with
 * the store's purchase state, and exposes the result as a reactive boolean. Subclasses supply the
 * server check through checkIfSubscribed and contactingServer, and report outcomes through
 * updateState. updateState writes the persisted state and marks that the server answered this
 * session. The state is a three-way union of no information, not subscribed, or an end date,
 * serialized by stateRW so it survives restarts. Once a server answer arrives in a session, only a
 * future end date keeps the subscription active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;
using com.beltelor.ObroVia.Purchases;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.tlpiab.subscriptions {
    internal abstract class SubscriptionHandlerBase : ISubscriptionHandler {
        /// <summary>
        /// Backed by a player preference, so writes through value are stored and reloaded on the
        /// next run.
        /// </summary>
        readonly IRxRef<State> _state;
        protected readonly IRxVal<bool> purchasedFromIab;

        public abstract IRxVal<bool> contactingServer { get; }
        protected IRxVal<State> state { get { return _state; } }
        public IRxVal<bool> subscriptionActive { get; }
        /// <summary>
        /// Not persisted: every new handler starts at false, so the store and offline fallbacks
        /// apply again until a server answer is recorded.
        /// </summary>
        readonly IRxRef<bool> contactedServerThisSession = RxRef.a(false);

        public abstract Future<Option<bool>> checkIfSubscribed();

        /// <summary>
        /// The last known state is kept per handler, so it outlives the session. The subscription
        /// counts as active while the known state holds an end date that has not passed yet. Until
        /// the server has answered this session, a purchase the store reports or the data shared
        /// for this device's accounts (subscriptionActiveWhileOffline) also counts.
        /// </summary>
        protected SubscriptionHandlerBase(
            IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps,
            bool subscriptionActiveWhileOffline
        ) {
            // The key embeds uniqueId so separate handlers keep separate states. A stored value
            // that fails to deserialize yields noInfo instead of an error.
            _state = PrefVal.player.custom(
                $"subscription-state|{uniqueId}", State.noInfo, stateRW, PrefVal.OnDeserializeFailure.ReturnDefault
            );
            // True when any of the given IAPs reports as purchased in the store state.
            purchasedFromIab = iaps.Select(iap => iab.getState(iap).isPurchasedBool()).anyOf();
            subscriptionActive = _state
                .zip(purchasedFromIab, (st, purchased) => F.t(st, purchased))
                .zip(contactedServerThisSession, (t, contacted) => {
                    var (st, purchased) = t;
                    // An end date one day ahead is active whatever the other inputs are. A date an
                    // hour ago is not, and then the result depends on the fallbacks below.
                    var hasValidDate = st.s.cValue.exists(d => d.date > DateTime.Now);
                    // After contact, a stale store purchase or the offline flag can no longer keep
                    // the subscription active. For example, purchased=true with contacted=true and
                    // no valid date gives false.
                    return hasValidDate || (!contacted && (purchased || subscriptionActiveWhileOffline));
                });
        }

        protected void updateState(State newState) {
            _state.value = newState;
            // noInfo does not count as contact, so storing it leaves the fallbacks in effect.
            // Nothing shown resets the flag to false once set.
            if (newState.contactedWithServer) contactedServerThisSession.value = true;
        }

        #region State

        /// <summary>
        /// Encodes State as one of three cases: two unit cases with no payload and one carrying a
        /// DateTime. The outer map unwraps to and rewraps from the union, and both mappings always
        /// succeed.
        /// </summary>
        static readonly ISerializedRW<State> stateRW =
            SerializedRW.map(
                SerializedRW.oneOf(
                    SerializedRW.unitType<StateNoInfo>(),
                    SerializedRW.unitType<StateNotSubscribed>(),
                    SerializedRW.map(
                        SerializedRW.dateTime,
                        dt => new StateHasDate(dt).some(),
                        a => a.date
                    )
                ),
                a => new State(a).some(),
                a => a.s
            );

        /// <summary>
        /// Payload-free marker: all instances compare equal and share a fixed hash.
        /// </summary>
        protected struct StateNoInfo : IEquatable<StateNoInfo> {
            public bool Equals(StateNoInfo other) { return true; }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is StateNoInfo && Equals((StateNoInfo) obj);
            }

            public override int GetHashCode() { return 783245; }
            public static bool operator ==(StateNoInfo left, StateNoInfo right) { return left.Equals(right); }
            public static bool operator !=(StateNoInfo left, StateNoInfo right) { return !left.Equals(right); }
        }
        protected struct StateNotSubscribed : IEquatable<StateNotSubscribed> {
            public bool Equals(StateNotSubscribed other) { return true; }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is StateNotSubscribed && Equals((StateNotSubscribed) obj);
            }

            public override int GetHashCode() { return 91235; }
            public static bool operator ==(StateNotSubscribed left, StateNotSubscribed right) { return left.Equals(right); }
            public static bool operator !=(StateNotSubscribed left, StateNotSubscribed right) { return !left.Equals(right); }
        }

        protected struct StateHasDate : IEquatable<StateHasDate> {
            public readonly DateTime date;

            /// <summary>
            /// Compares against local DateTime.Now, the same test subscriptionActive applies inline
            /// to the stored date.
            /// </summary>
            public bool valid { get { return date > DateTime.Now; } }

            public bool Equals(StateHasDate other) { return date.Equals(other.date); }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is StateHasDate && Equals((StateHasDate) obj);
            }
            public override int GetHashCode() { return date.GetHashCode(); }
            public static bool operator ==(StateHasDate left, StateHasDate right) { return left.Equals(right); }
            public static bool operator !=(StateHasDate left, StateHasDate right) { return !left.Equals(right); }
            public StateHasDate(DateTime date) { this.date = date; }
        }

        protected struct State : IEquatable<State> {
            public readonly OneOf<StateNoInfo, StateNotSubscribed, StateHasDate> s;

            public bool Equals(State other) { return s.Equals(other.s); }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is State && Equals((State) obj);
            }
            public override int GetHashCode() { return s.GetHashCode(); }
            public static bool operator ==(State left, State right) { return left.Equals(right); }
            public static bool operator !=(State left, State right) { return !left.Equals(right); }

            public State(OneOf<StateNoInfo, StateNotSubscribed, StateHasDate> s) { this.s = s; }

            /// <summary>
            /// Shortcut for subclasses recording a server-reported end date.
            /// </summary>
            public static State hasDate(DateTime date) {
                return new State(new OneOf<StateNoInfo, StateNotSubscribed, StateHasDate>(new StateHasDate(date)));
            }

            /// <summary>
            /// Only noInfo yields false. A notSubscribed answer or any date, even a past one,
            /// counts as the server having responded.
            /// </summary>
            public bool contactedWithServer {
                get {
                    return s.fold(
                        _ => false,
                        _ => true,
                        _ => true
                    );
                }
            }

            /// <summary>
            /// Default value for the persisted state before anything is stored.
            /// </summary>
            public static readonly State noInfo =
                new State(new OneOf<StateNoInfo, StateNotSubscribed, StateHasDate>(default(StateNoInfo)));
            public static readonly State notSubscribed =
                new State(new OneOf<StateNoInfo, StateNotSubscribed, StateHasDate>(default(StateNotSubscribed)));
        }

        #endregion
    }
}
