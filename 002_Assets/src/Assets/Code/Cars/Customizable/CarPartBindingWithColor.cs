/*
 * Pairs a car part binding with an optional color and gives the pair value equality, so two pairs
 * with equal binding and equal color compare equal and hash alike. createModel passes the pair and
 * the unlock config to CarPartModel.create.
 */
using System;
using Assets.Code.Configuration;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Cars.Customizable {
    public struct CarPartBindingWithColor<Binding> : IEquatable<CarPartBindingWithColor<Binding>> where Binding : CarPartBinding {
        public readonly Binding binding;
        public readonly Option<ColorData> colorOpt;

        /// <summary>
        /// The model is built from this whole pair, not just the binding, so the color choice
        /// travels with it.
        /// </summary>
        public CarPartModel<Binding> createModel(PartUnlocksForAllCarsCfg unlockCfg) =>
            CarPartModel<Binding>.create(this, unlockCfg);

        public CarPartBindingWithColor(Binding binding, Option<ColorData> colorOpt) {
            this.binding = binding;
            this.colorOpt = colorOpt;
        }

        public override string ToString() => $"CarPartBindingWithColor(binding: {binding}, colorOpt: {colorOpt})";

        public override int GetHashCode() {
            // unchecked lets the multiply-and-xor wrap on overflow instead of throwing in a
            // checked build.
            unchecked {
                var hashCode = 0;
                // Starting from 0, the first step yields just the binding's hash h1 (or 0 for a
                // null binding); the second gives h1 * 397 ^ colorHash.
                hashCode = (hashCode * 397) ^ (binding != null ? binding.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ colorOpt.GetHashCode();
                return hashCode;
            }
        }
        
        /// <summary>
        /// The binding is compared with its own Equals and the color with Option's Equals, matching
        /// the two fields the hash mixes.
        /// </summary>
        public bool Equals(CarPartBindingWithColor<Binding> other) =>
            binding.Equals(other.binding) && colorOpt.Equals(other.colorOpt);

        public override bool Equals(object obj) => obj is CarPartBindingWithColor<Binding> other && Equals(other);
        /// <summary>
        /// Both operators delegate to the typed Equals, so == and != agree with it.
        /// </summary>
        public static bool operator ==(CarPartBindingWithColor<Binding> left, CarPartBindingWithColor<Binding> right) => 
            left.Equals(right);
        public static bool operator !=(CarPartBindingWithColor<Binding> left, CarPartBindingWithColor<Binding> right) => 
            !left.Equals(right);
    }
}
