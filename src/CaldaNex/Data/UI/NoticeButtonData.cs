/*
 * Holds one notice button's action, label id, icon, icon colour and background as read-only values
 * fixed at construction. The short constructor and the Factory methods all pass through the full
 * constructor. The factories pair a tick and UIColors.Positive on blue, a cross and
 * UIColors.Negative on red, or no icon and white on blue or green.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CaldaNex.Data.UI
{
    /// <summary>
    /// One button of a notice popup: what a click does, its label (ButtonTextId as a number), its
    /// icon with the icon's colour, and its background.
    /// </summary>
    public class NoticeButtonData
    {
        public readonly UnityAction OnClick;
        /// <summary>
        /// Stored as the int value of the ButtonTextId given, so readers get a plain number, not
        /// the enum.
        /// </summary>
        public readonly int LocalizedTextIdentifier;
        public readonly Color IconColor;
        public readonly BackgroundColorType BackgroundColorType;
        public readonly ButtonIconType ButtonIconType;

        /// <summary>
        /// A blue button with a white icon.
        /// </summary>
        public NoticeButtonData(UnityAction onClick, ButtonTextId textId, ButtonIconType iconType = ButtonIconType.None)
            : this(onClick, textId, Color.white, BackgroundColorType.Blue, iconType)
        {
        }

        /// <summary>
        /// Every other constructor and factory ends here; onClick is stored as given, null
        /// included.
        /// </summary>
        public NoticeButtonData(UnityAction onClick, ButtonTextId textId, Color iconColor, BackgroundColorType backgroundColorType, ButtonIconType iconType)
        {
            OnClick = onClick;
            LocalizedTextIdentifier = (int)textId;
            IconColor = iconColor;
            BackgroundColorType = backgroundColorType;
            ButtonIconType = iconType;
        }

        /// <summary>
        /// The usual buttons.
        /// </summary>
        public static class Factory
        {
            /// <summary>
            /// Takes the text id first and the action second, the reverse of the constructors'
            /// order.
            /// </summary>
            public static NoticeButtonData PositiveWithTickSetup(ButtonTextId textId, UnityAction onClick)
            {
                return new NoticeButtonData(onClick, textId, UIColors.Positive, BackgroundColorType.Blue, ButtonIconType.Tick);
            }

            public static NoticeButtonData NegativeWithCrossSetup(ButtonTextId textId, UnityAction onClick)
            {
                return new NoticeButtonData(onClick, textId, UIColors.Negative, BackgroundColorType.Red, ButtonIconType.Cross);
            }

            public static NoticeButtonData WithoutIconBlueSetup(ButtonTextId textId, UnityAction onClick)
            {
                return new NoticeButtonData(onClick, textId, Color.white, BackgroundColorType.Blue, ButtonIconType.None);
            }

            public static NoticeButtonData WithoutIconGreenSetup(ButtonTextId textId, UnityAction onClick)
            {
                return new NoticeButtonData(onClick, textId, Color.white, BackgroundColorType.Green, ButtonIconType.None);
            }
        }
    }
}
