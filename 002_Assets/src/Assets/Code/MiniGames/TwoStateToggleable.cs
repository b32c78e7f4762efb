/*
 * Forwards pointer clicks on this object as a reactive stream and moves it between two states by
 * replaying one of two preset tweens. Callers subscribe to click and then call playForward or
 * rollBack; the state reads Animating until the tween's completion callback sets B or A.
 */
using System;
using com.beltelor.TLPLib.Attributes;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.MiniGames {
  [RequireComponent(typeof(Collider))]
  public sealed class TwoStateToggleable : MonoBehaviour, IPointerClickHandler {
    [SerializeField, NotNull] private DOTweenAnimation _transitionForward;
    [SerializeField, NotNull] private DOTweenAnimation _transitionBackwards;

    private readonly Subject<Unit> _click = new Subject<Unit>();
    /// <summary>
    /// Starts as A, the enum's zero value, before any tween has finished.
    /// </summary>
    public State state { get; private set; }

    public enum State : byte {
      A, B, Animating
    }

    public com.beltelor.TLPLib.Reactive.IObservable<Unit> click { get { return _click; } }

    public void OnPointerClick(PointerEventData eventData) { _click.push(F.unit); }

    public Tween current { get; private set; }

    private Tween playAnimation(Tween anim, State targetedState) {
      state = State.Animating;
      // Rewinding to the start lets the same tween be replayed on every call.
      anim.Rewind(true);
      anim.Play();
      // OnComplete sets the tween's completion callback and returns the tween itself.
      return anim.OnComplete(() => state = targetedState);
    }

    /// <summary>
    /// Keeps the most recently started tween so callers can inspect or control it.
    /// </summary>
    private Tween play(Tween transition, State targetedState) { return current = playAnimation(transition, targetedState); }

    public Tween rollBack() { return play(_transitionBackwards.tween, State.A); }

    public Tween playForward() { return play(_transitionForward.tween, State.B); }
  }
}
