/*
 * Builds absolute pack URIs for SVG icons stored under the Images folder of the CommonUI assembly,
 * so callers can reference an icon through a static field instead of a literal string. Each field
 * is created once, during static initialization, by appending its file name to the shared root
 * through the Pack helper.
 */
using System;

namespace CommonUI.Controls
{
    /// <summary>
    /// Common pack URIs for icons under CommonUI/Images (use with image controls or DrawingImage).
    /// </summary>
    public static class CommonUIImageUris
    {
        /// <summary>
        /// Application pack URI root with the assembly's component path; every field appends a file
        /// name to it, so moving the Images folder or renaming the assembly means changing only
        /// this string.
        /// </summary>
        private const string PackRoot = "pack://application:,,,/CommonUI;component/Images/";

        /// <summary>
        /// Plain concatenation with no separator added, so file names must not start with a slash;
        /// a malformed result makes the Uri constructor throw UriFormatException during static
        /// initialization of the class.
        /// </summary>
        private static Uri Pack(string fileName) => new Uri(PackRoot + fileName, UriKind.Absolute);

        public static readonly Uri Account = Pack("Account.svg");

        public static readonly Uri ArrowDown = Pack("ArrowDown.svg");

        public static readonly Uri Bell = Pack("Bell.svg");

        public static readonly Uri BellSnooze = Pack("BellSnooze.svg");

        public static readonly Uri BlackInfo = Pack("BlackInfo.svg");

        public static readonly Uri CaretDown = Pack("CaretDown.svg");

        public static readonly Uri CaretLeft = Pack("CaretLeft.svg");

        public static readonly Uri CaretRight = Pack("CaretRight.svg");

        public static readonly Uri CaretUp = Pack("CaretUp.svg");

        public static readonly Uri Checked = Pack("Checked.svg");

        public static readonly Uri Clear = Pack("Clear.svg");

        public static readonly Uri Close = Pack("Close.svg");

        public static readonly Uri DownArrow = Pack("DownArrow.svg");

        public static readonly Uri Folder = Pack("Folder.svg");

        public static readonly Uri Help = Pack("Help.svg");

        public static readonly Uri Home = Pack("Home.svg");

        public static readonly Uri Indeterminate = Pack("Indeterminate.svg");

        public static readonly Uri Info = Pack("Info.svg");

        /// <summary>
        /// Unlike the other fields, this file name and the next are lowercase and hyphenated, so
        /// the field name does not match the file name.
        /// </summary>
        public static readonly Uri Logo = Pack("logo.svg");

        public static readonly Uri LogoAi = Pack("logo-ai.svg");

        public static readonly Uri Market = Pack("Market.svg");

        public static readonly Uri Max = Pack("Max.svg");

        public static readonly Uri Menus = Pack("Menus.svg");

        public static readonly Uri Min = Pack("Min.svg");

        public static readonly Uri Options = Pack("Options.svg");

        public static readonly Uri Radio = Pack("Radio.svg");

        public static readonly Uri Restore = Pack("Restore.svg");

        public static readonly Uri RightArrow = Pack("RightArrow.svg");

        public static readonly Uri Settings = Pack("Settings.svg");

        public static readonly Uri Tick = Pack("Tick.svg");

        public static readonly Uri TVs1001 = Pack("TVs1001.svg");

        public static readonly Uri Update = Pack("Update.svg");

        public static readonly Uri UpArrow = Pack("UpArrow.svg");

    }
}
