/*
 * Holds an offerwall's handler functions together with its OfferwallMoreExpensiveThanBanner value
 * in an immutable struct. The functions are either game-handled (the Left case) or SDK-handled
 * (the Right case). The single-kind constructors wrap their argument into that Either. withFns
 * swaps the functions and keeps the other value, and network reads from whichever side is present.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.AdNetworks {
    public struct TlpOfferwall {
        public readonly Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns;

        public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

        public TlpOfferwall(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
            this.fns = fns;
            this.moreExpensiveThanBanner = moreExpensiveThanBanner;
        }

        /// <summary>
        /// Stores the game-handled functions as the Left case.
        /// </summary>
        public TlpOfferwall(GameHandledOfferwallFns fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) 
        : this(fns.left().r<SdkHandledOfferwallFns>(), moreExpensiveThanBanner) {}

        public TlpOfferwall(SdkHandledOfferwallFns fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) 
        : this(fns.right().l<GameHandledOfferwallFns>(), moreExpensiveThanBanner) {}

        public TlpOfferwall withFns(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) =>
            new TlpOfferwall(fns, moreExpensiveThanBanner);

        public override string ToString() => $"{GetType().Name}[{nameof(fns)}: {fns}, {moreExpensiveThanBanner}]";

        /// <summary>
        /// Both function kinds expose network, so fold returns it whichever case fns holds.
        /// </summary>
        [PublicAPI] public AdNetwork network => fns.fold(_ => _.network, _ => _.network);
    }
}
