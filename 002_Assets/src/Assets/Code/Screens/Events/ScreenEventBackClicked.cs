/*
 * Screen events raised by button presses, each a subclass of ScreenEventSimpleButtonClicked. Back
 * and next-level events carry data and are built per use. The other events carry no data and have
 * private constructors, so each type's static instance is the only one there is.
 */
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using System.Collections.Immutable;

namespace Assets.Code.Screens.Events {
    public class ScreenEventBackClicked: ScreenEventSimpleButtonClicked {
        /// <summary>
        /// An immutable set, so a shared instance such as default_ cannot have its tags altered by
        /// whoever receives it.
        /// </summary>
        public readonly ImmutableSortedSet<ScreenTag> skipIfContainsAnyOfTheseTags;

        ///<param name="skipIfContainsAnyOfTheseTags">If the screen history will already contain any of these tags, we won't shift to our default screen, an instead just do regular back</param>
        public ScreenEventBackClicked([NotNull] ImmutableSortedSet<ScreenTag> skipIfContainsAnyOfTheseTags) {
            this.skipIfContainsAnyOfTheseTags = skipIfContainsAnyOfTheseTags;
        }

        /// <summary>
        /// With an empty set, no tag in the history can ever match, so this default never takes the
        /// skip path described above.
        /// </summary>
        public static readonly ScreenEventBackClicked default_ = new ScreenEventBackClicked(ImmutableSortedSet<ScreenTag>.Empty);
    }

    public class ScreenEventNextLevelClicked : ScreenEventSimpleButtonClicked {
        /// <summary>
        /// Held as an Option so the event can be raised with or without a destination screen.
        /// </summary>
        public readonly Option<ScreensEnum> goToOnNextPress;

        public ScreenEventNextLevelClicked(Option<ScreensEnum> goToOnNextPress) {
            this.goToOnNextPress = goToOnNextPress;
        }
    }

    public class ScreenEventHomeClicked: ScreenEventSimpleButtonClicked {
        /// <summary>
        /// The private constructor leaves instance as the only object of this type, so a plain
        /// reference check identifies the event.
        /// </summary>
        private ScreenEventHomeClicked() {}
        public static readonly ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
    }

    public class ScreenEventLevelSelectClicked: ScreenEventSimpleButtonClicked {
        private ScreenEventLevelSelectClicked() {}
        public static readonly ScreenEventLevelSelectClicked instance = new ScreenEventLevelSelectClicked();
    }

    public class ScreenEventContinueClicked: ScreenEventSimpleButtonClicked {
        private ScreenEventContinueClicked() {}
        public static readonly ScreenEventContinueClicked instance = new ScreenEventContinueClicked();
    }

    public class ScreenEventSettingsButtonClick : ScreenEventSimpleButtonClicked {
        private ScreenEventSettingsButtonClick() { }
        public static readonly ScreenEventSettingsButtonClick instance = new ScreenEventSettingsButtonClick();
    }

    public class ScreenEventAboutButtonClick : ScreenEventSimpleButtonClicked {
        private ScreenEventAboutButtonClick() { }
        public static readonly ScreenEventAboutButtonClick instance = new ScreenEventAboutButtonClick();
    }
    
    /// <summary>
    /// Same single-instance pattern as the events above, with no data attached.
    /// </summary>
    public class StartScreenBack : ScreenEventSimpleButtonClicked {
        private StartScreenBack() { }
        public static readonly StartScreenBack instance = new StartScreenBack();
    }
}
