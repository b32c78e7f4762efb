/*
 * Each window borrows a DialogBinding from a pool, sizes it, and hands it back on Dispose.
 * ModalDialog adds button handling: the binding setup returns an observable of button actions,
 * which is joined with back presses. The first action unsubscribes, hides the overlay and slides
 * the window out. It then runs any BA_Code callback, and Dispose returns the binding to the pool.
 * A static list holds open modal dialogs in opening order, so handleBack targets the newest.
 * ModalInputDialog follows the same path, with button actions built from a string.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using GenerationAttributes;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
    using com.beltelor.TLPLib.Reactive;
    public class FloatingWindow : IDisposable {
        /// <summary>
        /// Applied when the caller leaves size at default(Vector2), so a requested size of (0, 0)
        /// always becomes 600x350.
        /// </summary>
        public static readonly Vector2 DEFAULT_SIZE = new Vector2(600, 350);

        /// <summary>
        /// Source of the borrowed binding; Dispose releases the binding back to this same pool.
        /// </summary>
        readonly GameObjectPool<DialogBinding> pool;

        public GameObject gameObject => binding.gameObject;
        protected readonly DialogBinding binding;

        protected FloatingWindow(GameObjectPool<DialogBinding> pool, Vector2 size) {
            if (size == default(Vector2)) size = DEFAULT_SIZE;
            this.pool = pool;
            // Borrowed before setSize, because setSize reaches the RectTransform through
            // binding.gameObject.
            binding = pool.borrow();
            setSize(size);
        }

        /// <summary>
        /// Each call also resets anchoredPosition to zero, so resizing recentres the window on its
        /// anchor.
        /// </summary>
        public void setSize(Vector2 size) {
            var rt = gameObject.GetComponent<RectTransform>();
            rt.sizeDelta = size;
            rt.anchoredPosition = Vector3.zero;
        }

        public static FloatingWindow create(
            string text, GameObjectPool<DialogBinding> pool, Vector2 size = default(Vector2)
        ) {
            var window = new FloatingWindow(pool, size);
            window.binding.setupForFloatingWindow(text);
            return window;
        }

        /// <summary>
        /// After release the pool may hand the same binding to another window, so this window must
        /// not be touched again.
        /// </summary>
        public void Dispose() => pool.release(binding);
    }

    public partial class ModalDialog : FloatingWindow {
        /// <summary>
        /// Shared by all dialogs: setup appends, and the subscription removes a dialog as soon as
        /// it handles an action, so the last entry is the newest dialog still open.
        /// </summary>
        static readonly List<ModalDialog> dialogList = new List<ModalDialog>();
        /// <summary>
        /// Returns false when no modal dialog is open. Otherwise it pushes closeAction into the
        /// newest dialog's onBack, where setup's handler closes it, and returns true.
        /// </summary>
        public static bool handleBack() {
            if (dialogList.Count == 0) return false;

            var md = dialogList[dialogList.Count - 1];
            md.onBack.push(md.closeAction);
            return true;
        }

        public enum ButtonType { POSITIVE = 0, NEGATIVE = 1 }

        /// <summary>
        /// The private constructor leaves instance as the only value; it is the fallback for
        /// buttons given no action.
        /// </summary>
        public class BA_NoOp : ButtonAction {
            BA_NoOp() { }
            public static readonly BA_NoOp instance = new BA_NoOp();
        }
        public class BA_Code : ButtonAction {
            public readonly Action onClick;
            public BA_Code(Action onClick) { this.onClick = onClick; }
        }

        [Record]
        public partial struct ButtonCommonData {
            public readonly string text;
            public readonly ButtonType type;
        }

        public struct ButtonData {
            public readonly ButtonCommonData common;
            public readonly ButtonAction action;

            public ButtonData(ButtonCommonData common, ButtonAction action = null) {
                this.common = common;
                // A null action becomes BA_NoOp.instance, so action is never null.
                this.action = action ?? BA_NoOp.instance;
            }

            public ButtonData(string text, ButtonType type, ButtonAction action = null) : 
            this(new ButtonCommonData(text, type), action) { }
        }

        public IObservable<ButtonAction> onButton { get; private set; }
        /// <summary>
        /// Unsubscribed at the start of close, so only the first button or back action is handled.
        /// </summary>
        ISubscription subscription;

        /// <summary>
        /// Lets handleBack feed closeAction through the same handler as a button press.
        /// </summary>
        readonly Subject<ButtonAction> onBack = new Subject<ButtonAction>();
        readonly ButtonAction closeAction;

        protected ModalDialog(
            GameObjectPool<DialogBinding> pool, Vector2 size,
            ButtonAction closeAction
        ) : base(pool, size) {
            this.closeAction = closeAction;
        }

        public static ModalDialog run(
            string text,
            These<ButtonData, ButtonData> buttons,
            GameObjectPool<DialogBinding> pool,
            ButtonAction closeAction,
            bool showClose = false,
            Vector2 size = default(Vector2)
        ) {
            var md = new ModalDialog(pool, size, closeAction);
            // setup runs after construction because the binding is only borrowed in the base
            // constructor.
            setup(md, md.binding.setupForModalDialog(text, buttons, showClose, closeAction));
            return md;
        }

        protected static void setup(ModalDialog md, IObservable<ButtonAction> onButton) {
            md.onButton = onButton;

            md.subscription = onButton.join(md.onBack).subscribe(NoOpDisposableTracker.instance, action => {
                // onClick runs only after the slide-out finishes; other action types reach callers
                // only through onButton.
                md.close().onComplete(_ => { (action as BA_Code)?.onClick(); });
                // Removed immediately, not after the animation, so a back press during the
                // slide-out skips this dialog.
                dialogList.Remove(md);
            });

            // The dialog is animating in and listed before any action can close it.
            md.startAnimation();

            dialogList.Add(md);
        }

        void startAnimation() {
            // From() starts the window at local Y 1000 and moves it to its current position;
            // SetUpdate(true) lets the tween run regardless of Time.timeScale.
            gameObject.transform.DOLocalMoveY(1000, binding.animationDuration)
                                .SetUpdate(true)
                                .From();
        }

        Future<Unit> close() {
            subscription.unsubscribe();

            binding.overlay.gameObject.SetActive(false);

            return Future<Unit>.async(p => {
                gameObject.transform.DOLocalMoveY(-1000, binding.animationDuration)
                                    .SetUpdate(true)
                                    .OnComplete(() => {
                                        // The future completes before Dispose releases the
                                        // binding.
                                        p.complete(F.unit);
                                        Dispose();
                                    });
            });
        }
    }

    public class ModalInputDialog : ModalDialog {
        protected ModalInputDialog(
            GameObjectPool<DialogBinding> pool, Vector2 size,
            ButtonAction closeAction
        ) : base(pool, size, closeAction) { }

        public static ModalInputDialog runInput(
            string text,
            string placeholderText,
            These<ButtonData, ButtonData> buttons,
            GameObjectPool<DialogBinding> pool,
            ButtonAction closeAction,
            bool showClose = false,
            Vector2 size = default(Vector2)
        ) {
            var md = new ModalInputDialog(pool, size, closeAction);
            setup(md, md.binding.setupForModalInputDialog(text, placeholderText, buttons, showClose, closeAction));
            return md;
        }

        /// <summary>
        /// Hides ModalDialog.ButtonData inside this class, so runInput's buttons take actions
        /// computed from a string.
        /// </summary>
        public new struct ButtonData {
            public readonly ButtonCommonData common;
            public readonly Fn<string, ButtonAction> action;

            public ButtonData(ButtonCommonData common, Fn<string, ButtonAction> action = null) {
                this.common = common;
                // A null action becomes a function that returns BA_NoOp.instance whatever string
                // it gets.
                this.action = action ?? (_ => BA_NoOp.instance);
            }

            public ButtonData(string text, ButtonType type, Fn<string, ButtonAction> action = null) : 
            this(new ButtonCommonData(text, type), action) { }
        }
    }
}
