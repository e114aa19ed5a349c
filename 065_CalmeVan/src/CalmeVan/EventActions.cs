/*
 * Supplies fixed label, category and action strings for describing user events. Each value is a
 * compile-time constant, so any assembly that references it bakes the string in and must be
 * rebuilt to pick up a change. No logic lives here; callers pick one string from each class to
 * describe a single event.
 */
using Ellemex.License;

namespace CalmeVan
{
    //Event Lable

    public static class Labels
    {
        /// <summary>
        /// The only label defined, so every event gets this label unless a caller supplies another
        /// string.
        /// </summary>
        public const string General = "General";
    }

    //Event Category

    public static class EventCategories
    {
        /// <summary>
        /// Three category strings; nothing here links a category to particular actions.
        /// </summary>
        public const string LevelOne = "Level 1";
        public const string LevelTwo = "Level 2";
        public const string LevelThree = "Level 3";
    }

    /// <summary>
    /// Action strings mix UI gestures, such as view switches, rotation, flips, zoom and tray
    /// collapse or expand, with filter applications further down.
    /// </summary>
    public static class EventActions
    {
        public const string SelectPicture = "Select Picture";
        public const string OpenFile = "Open File";
        public const string SaveImage = "Save Image";
        public const string SwitchToSingleView = "Switch to single view";
        public const string SwitchToComparedView = "Switch to compared view";
        public const string RotateClockWise = "Rotate clockwise";
        public const string RotateCounterClockWise = "Rotate counter-clockwise";
        public const string FlipVertical = "Flip Vertical";
        public const string FlipHorizontal = "Flip Horizontal";
        public const string Zoom = "Zoom";
        public const string SetIntensity = "Set intensity";
        public const string ClickEllemexMarket = "Click Ellemex market";
        /// <summary>
        /// This generic action sits beside the per-filter actions below, so one filter use can be
        /// described either way.
        /// </summary>
        public const string ApplyAnyFilter = "Apply any filter";
        public const string Collapse = "Collapse";
        public const string ExpandTray = "Expand tray";

        /// <summary>
        /// These per-filter actions follow ImageProcessType in name and order, from ONE_CLICK
        /// through BRIGHT, leaving out only NONE and FRECKLE_REMOVAL.
        /// </summary>
        public const string ApplyOneClick = "Apply OneClick";
        public const string ApplyToner = "Apply Toner";
        public const string ApplySmooth = "Apply Smooth";
        public const string ApplyDehaze = "Apply Dehaze";
        public const string ApplyCool = "Apply Cool";
        public const string ApplyFresh = "Apply Fresh";
        public const string ApplySapphire = "Apply Sapphire";
        public const string ApplyGreenLens = "Apply Green Lens";
        public const string ApplyAutumn = "Apply Autumn";
        public const string ApplySunset = "Apply Sunset";
        public const string ApplyBurning = "Apply Burning";
        public const string ApplySepia = "Apply Sepia";
        public const string ApplySplitTone = "Apply SplitTone";
        public const string ApplyCrossProcess = "Apply CrossProcess";
        public const string ApplyChalk = "Apply Chalk";
        public const string ApplyPencil = "Apply Pencil";
        /// <summary>
        /// The four black-and-white filters carry "B/W" only in their string value, not in the
        /// member name, which matches B_W_NORMAL through B_W_BLUE.
        /// </summary>
        public const string ApplyNormal = "Apply B/W Normal";
        public const string ApplyRed = "Apply B/W Red";
        public const string ApplyGreen = "Apply B/W Green";
        public const string ApplyBlue = "Apply B/W Blue";
        public const string ApplySisi = "Apply Sisi";
        public const string ApplySecret = "Apply Secret";
        public const string ApplyInk = "Apply Ink";
        public const string ApplyBright = "Apply Bright";
        /// <summary>
        /// The only action that does not belong to a view gesture or a filter.
        /// </summary>
        public const string AITask = "AI Task";
    }
}
