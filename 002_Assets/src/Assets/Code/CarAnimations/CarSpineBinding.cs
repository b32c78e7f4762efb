/*
 * Plays Spine animations on a car object by animation type and then falls back to a default
 * looping animation. CarSpineBinding holds the skeleton, the default animation name and a list of
 * type-to-name pairs. Editor validation requires those types to be unique. Init binds one
 * component to an object type. Its tryApplyAnimation plays the mapped animation, then schedules a
 * timer that restores the default animation at normal speed. Any earlier timer is stopped first,
 * so only the latest request controls when the default returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.validations;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using Spine.Unity;
using com.beltelor.TLPLib.Utilities;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code.CarAnimations
{
    public class CarSpineBinding : MonoBehaviour, OnObjectValidate
    {
        [SerializeField, NotNull] private SkeletonAnimation _skeleton;
        [SerializeField, SpineAnimation, NotNull] private string _defaultAnimation;

        [SerializeField, NonEmpty] private CarAnimation[] _animations;

        /// <summary>
        /// Reports one error when any animation type repeats. For example, three entries where two
        /// share a type give a distinct count of 2 against a length of 3.
        /// </summary>
        public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent)
        {
            if (_animations.Select(a => a.animType).Distinct().Count() != _animations.Length)
            {
                yield return new ErrorMsg(
                    $"All animation types should be distinct in {gameObject.name}.");
            }
        }

        public class Init
        {
            private readonly CarSpineBinding backing;
            private readonly CarSpineObjectType carSpineObjectType;
            private Coroutine runningCoroutine;

            public Init(
                CarSpineBinding backing,
                CarSpineObjectType carSpineObjectType
            )
            {
                this.backing = backing;
                this.carSpineObjectType = carSpineObjectType;
            }

            /// <summary>
            /// Returns false, and changes nothing, when the object type differs or no entry matches
            /// animType. Otherwise it starts the animation and returns true.
            /// </summary>
            public bool tryApplyAnimation(CarAnimationType animType, CarSpineObjectType type, float timeScale, uint times)
            {
                if (type != carSpineObjectType)
                {
                    // this is not the object we are looking for, bail
                    return false;
                }

                var result = backing._animations.find(a => a.animType == animType);
                CarAnimation animation;
                if (!result.valueOut(out animation))
                {
                    return false;
                }
                var animationName = animation.animationName;

                // Stopping the previous timer keeps an earlier request from switching back to the
                // default in the middle of this new animation.
                if (null != runningCoroutine)
                {
                    runningCoroutine.stop();
                }

                runAnimation(animationName, timeScale);
                // The delay is the clip length divided by the speed, times the repeat count. For
                // example, a 2 s clip at timeScale 2 played 3 times gives 2 / 2 * 3 = 3 s. With
                // times 0, the delay is 0.
                runningCoroutine = ASync.WithDelay(animationDuration(backing._skeleton, animationName) / timeScale * times, () => runAnimation(backing._defaultAnimation, 1.0f), backing);

                return true;
            }

            /// <summary>
            /// Uses track 0 with looping on, so the clip repeats until it is replaced. The time
            /// scale applies to the whole skeleton.
            /// </summary>
            private void runAnimation(string animationName, float timeScale)
            {
                backing._skeleton.setTimeScale(timeScale);
                backing._skeleton.state.SetAnimation(0, animationName, true);
            }

            /// <summary>
            /// Does a linear search by name through the skeleton data. A missing name logs an error
            /// and returns 0, which makes the revert timer fire with no delay.
            /// </summary>
            private float animationDuration(SkeletonAnimation skeleton, string animationName)
            {
                foreach (var anim in skeleton.state.Data.SkeletonData.Animations)
                {
                    if (anim.name == animationName)
                    {
                        return anim.duration;
                    }
                }

                Log.d.error($"SkeletonAnimation {skeleton.name} doesn't have animation {animationName}");
                return 0;
            }
        }
    }
        
        /// <summary>
        /// A serializable inspector entry that maps one CarAnimationType to the name of a Spine
        /// animation on the skeleton.
        /// </summary>
        [Serializable]
        public class CarAnimation
        {
            [SerializeField] private CarAnimationType _animType;
            [SerializeField, SpineAnimation] private string _animationName;

            public CarAnimationType animType => _animType;
            public string animationName => _animationName;
        }
}
