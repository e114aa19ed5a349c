namespace CalmeVan.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static class Strings {
        
        /// <summary>
        /// Looks up a localized string similar to Ellemex PhotoSnap.
        /// </summary>
        public static string IDS_APPLICATION_TITLE {
            get {
                return StringLoader.LoadString("IDS_APPLICATION_TITLE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Select a Picture.
        /// </summary>
        public static string IDS_SELECT_PICTURE {
            get {
                return StringLoader.LoadString("IDS_SELECT_PICTURE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Import.
        /// </summary>
        public static string IDS_OPEN {
            get {
                return StringLoader.LoadString("IDS_OPEN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Export.
        /// </summary>
        public static string IDS_SAVE_AS {
            get {
                return StringLoader.LoadString("IDS_SAVE_AS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Zoom.
        /// </summary>
        public static string IDS_ZOOM {
            get {
                return StringLoader.LoadString("IDS_ZOOM");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Before.
        /// </summary>
        public static string IDS_BEFORE {
            get {
                return StringLoader.LoadString("IDS_BEFORE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to After.
        /// </summary>
        public static string IDS_AFTER {
            get {
                return StringLoader.LoadString("IDS_AFTER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Fit.
        /// </summary>
        public static string IDS_FIT {
            get {
                return StringLoader.LoadString("IDS_FIT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Intensity.
        /// </summary>
        public static string IDS_INTENSITY {
            get {
                return StringLoader.LoadString("IDS_INTENSITY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Effect.
        /// </summary>
        public static string IDS_EFFECT {
            get {
                return StringLoader.LoadString("IDS_EFFECT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Filters.
        /// </summary>
        public static string IDS_FILTER {
            get {
                return StringLoader.LoadString("IDS_FILTER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Please wait for 10s.
        /// </summary>
        public static string IDS_WAITTING {
            get {
                return StringLoader.LoadString("IDS_WAITTING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to One-click.
        /// </summary>
        public static string IDS_ONE_CLICK {
            get {
                return StringLoader.LoadString("IDS_ONE_CLICK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Toner.
        /// </summary>
        public static string IDS_TONER {
            get {
                return StringLoader.LoadString("IDS_TONER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Smooth.
        /// </summary>
        public static string IDS_SMOOTH {
            get {
                return StringLoader.LoadString("IDS_SMOOTH");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Spots off.
        /// </summary>
        public static string IDS_RMOVE_FRECKLE {
            get {
                return StringLoader.LoadString("IDS_RMOVE_FRECKLE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Dehaze.
        /// </summary>
        public static string IDS_DEHAZE {
            get {
                return StringLoader.LoadString("IDS_DEHAZE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cool.
        /// </summary>
        public static string IDS_COOL {
            get {
                return StringLoader.LoadString("IDS_COOL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Fresh.
        /// </summary>
        public static string IDS_FRESH {
            get {
                return StringLoader.LoadString("IDS_FRESH");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sapphire.
        /// </summary>
        public static string IDS_SAPPHIRE {
            get {
                return StringLoader.LoadString("IDS_SAPPHIRE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Green lens.
        /// </summary>
        public static string IDS_GREEN_LENS {
            get {
                return StringLoader.LoadString("IDS_GREEN_LENS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Autumn.
        /// </summary>
        public static string IDS_AUTUMN {
            get {
                return StringLoader.LoadString("IDS_AUTUMN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sunset.
        /// </summary>
        public static string IDS_SUNSET {
            get {
                return StringLoader.LoadString("IDS_SUNSET");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Flame.
        /// </summary>
        public static string IDS_BURNING {
            get {
                return StringLoader.LoadString("IDS_BURNING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sepia.
        /// </summary>
        public static string IDS_SEPIA {
            get {
                return StringLoader.LoadString("IDS_SEPIA");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Split tone.
        /// </summary>
        public static string IDS_SPLITTONE {
            get {
                return StringLoader.LoadString("IDS_SPLITTONE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cross process.
        /// </summary>
        public static string IDS_CROSSPROCESS {
            get {
                return StringLoader.LoadString("IDS_CROSSPROCESS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Chalk.
        /// </summary>
        public static string IDS_CHALK {
            get {
                return StringLoader.LoadString("IDS_CHALK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Pencil.
        /// </summary>
        public static string IDS_PENCIL {
            get {
                return StringLoader.LoadString("IDS_PENCIL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Rich B&W.
        /// </summary>
        public static string IDS_BW_NORMAL {
            get {
                return StringLoader.LoadString("IDS_BW_NORMAL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Lively red.
        /// </summary>
        public static string IDS_BW_RED {
            get {
                return StringLoader.LoadString("IDS_BW_RED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Lively green.
        /// </summary>
        public static string IDS_BW_GREEN {
            get {
                return StringLoader.LoadString("IDS_BW_GREEN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Lively blue.
        /// </summary>
        public static string IDS_BW_BLUE {
            get {
                return StringLoader.LoadString("IDS_BW_BLUE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Shiny.
        /// </summary>
        public static string IDS_SISI {
            get {
                return StringLoader.LoadString("IDS_SISI");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Mysterious.
        /// </summary>
        public static string IDS_SECRET {
            get {
                return StringLoader.LoadString("IDS_SECRET");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Ink.
        /// </summary>
        public static string IDS_INK {
            get {
                return StringLoader.LoadString("IDS_INK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Bright.
        /// </summary>
        public static string IDS_BRIGHT {
            get {
                return StringLoader.LoadString("IDS_BRIGHT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to File Name:.
        /// </summary>
        public static string IDS_FILE_NAME {
            get {
                return StringLoader.LoadString("IDS_FILE_NAME");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Dimensions:.
        /// </summary>
        public static string IDS_DIMENSIONS {
            get {
                return StringLoader.LoadString("IDS_DIMENSIONS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Size:.
        /// </summary>
        public static string IDS_SIZE {
            get {
                return StringLoader.LoadString("IDS_SIZE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Exposure:.
        /// </summary>
        public static string IDS_EXPOSURE {
            get {
                return StringLoader.LoadString("IDS_EXPOSURE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to ISO:.
        /// </summary>
        public static string IDS_ISO {
            get {
                return StringLoader.LoadString("IDS_ISO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Make:.
        /// </summary>
        public static string IDS_MAKE {
            get {
                return StringLoader.LoadString("IDS_MAKE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Model:.
        /// </summary>
        public static string IDS_MODEL {
            get {
                return StringLoader.LoadString("IDS_MODEL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Original date:.
        /// </summary>
        public static string IDS_ORIGINAL_DATE_TIME {
            get {
                return StringLoader.LoadString("IDS_ORIGINAL_DATE_TIME");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Options.
        /// </summary>
        public static string IDS_OPTIONS {
            get {
                return StringLoader.LoadString("IDS_OPTIONS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to About.
        /// </summary>
        public static string IDS_ABOUT {
            get {
                return StringLoader.LoadString("IDS_ABOUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to About Ellemex PhotoSnap….
        /// </summary>
        public static string IDS_MENU_ITEM_ABOUT {
            get {
                return StringLoader.LoadString("IDS_MENU_ITEM_ABOUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Yes.
        /// </summary>
        public static string IDS_YES {
            get {
                return StringLoader.LoadString("IDS_YES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to No.
        /// </summary>
        public static string IDS_NO {
            get {
                return StringLoader.LoadString("IDS_NO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to OK.
        /// </summary>
        public static string IDS_OK {
            get {
                return StringLoader.LoadString("IDS_OK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Install.
        /// </summary>
        public static string IDS_UPDATE {
            get {
                return StringLoader.LoadString("IDS_UPDATE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Skip Version.
        /// </summary>
        public static string IDS_SKIP {
            get {
                return StringLoader.LoadString("IDS_SKIP");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Would you like to install this update?.
        /// </summary>
        public static string IDS_NEW_VERSION {
            get {
                return StringLoader.LoadString("IDS_NEW_VERSION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to A new version of Ellemex PhotoSnap was found..
        /// </summary>
        public static string IDS_NEW_VERSION_TITLE2 {
            get {
                return StringLoader.LoadString("IDS_NEW_VERSION_TITLE2");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Go to Ellemex Online Store;Go to Ellemex Online Store.
        /// </summary>
        public static string IDS_MARKET {
            get {
                return StringLoader.LoadString("IDS_MARKET");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Feedback and Support;Feedback and Support.
        /// </summary>
        public static string IDS_FEEDBACK {
            get {
                return StringLoader.LoadString("IDS_FEEDBACK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Save As.
        /// </summary>
        public static string IDS_SAVE_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_SAVE_MESSAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Image files.
        /// </summary>
        public static string IDS_IMAGE_FILES {
            get {
                return StringLoader.LoadString("IDS_IMAGE_FILES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to All files.
        /// </summary>
        public static string IDS_ALL_FILES {
            get {
                return StringLoader.LoadString("IDS_ALL_FILES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to A new version of Ellemex was found. Would you like to update now?.
        /// </summary>
        public static string IDS_NEW_VERSION_TITLE {
            get {
                return StringLoader.LoadString("IDS_NEW_VERSION_TITLE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Thank you for using Ellemex PhotoSnap!.
        /// </summary>
        public static string IDS_THANKS_FOR_USING_ELLEMEX {
            get {
                return StringLoader.LoadString("IDS_THANKS_FOR_USING_ELLEMEX");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Open Ellemex Start to continue your Ellemex experience.  .
        /// </summary>
        public static string IDS_LAUNCH_START_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_LAUNCH_START_MESSAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Open Ellemex Start.
        /// </summary>
        public static string IDS_BUTTON_ELLEMEX_START {
            get {
                return StringLoader.LoadString("IDS_BUTTON_ELLEMEX_START");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Warning.
        /// </summary>
        public static string IDS_WARNING {
            get {
                return StringLoader.LoadString("IDS_WARNING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
        public static string IDS_CANCEL {
            get {
                return StringLoader.LoadString("IDS_CANCEL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Never show this again.
        /// </summary>
        public static string IDS_NEVER_SHOW_ME_AGAIN {
            get {
                return StringLoader.LoadString("IDS_NEVER_SHOW_ME_AGAIN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remove.
        /// </summary>
        public static string IDS_REMOVE {
            get {
                return StringLoader.LoadString("IDS_REMOVE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Rotate left.
        /// </summary>
        public static string IDS_ROTATE_LEFT {
            get {
                return StringLoader.LoadString("IDS_ROTATE_LEFT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Rotate right.
        /// </summary>
        public static string IDS_ROTATE_RIGHT {
            get {
                return StringLoader.LoadString("IDS_ROTATE_RIGHT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Open with File Explorer.
        /// </summary>
        public static string IDS_OPEN_WITH_WINDOWS_EXPLORER {
            get {
                return StringLoader.LoadString("IDS_OPEN_WITH_WINDOWS_EXPLORER");
            }
        }
        /// <summary>
        /// Looks up a localized string similar to Expand.
        /// </summary>
        public static string IDS_EXPAND {
            get {
                return StringLoader.LoadString("IDS_EXPAND");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Collapse.
        /// </summary>
        public static string IDS_COLLAPSE {
            get {
                return StringLoader.LoadString("IDS_COLLAPSE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Full screen.
        /// </summary>
        public static string IDS_FULL_SCREEN {
            get {
                return StringLoader.LoadString("IDS_FULL_SCREEN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Note: Apply up to two filters per export. A single filter lets you customize the intensity level..
        /// </summary>
        public static string IDS_LIMIT_AMOUNT_NOTE {
            get {
                return StringLoader.LoadString("IDS_LIMIT_AMOUNT_NOTE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cannot open file {0}.
        /// </summary>
        public static string IDS_OPEN_FILE_FAILED {
            get {
                return StringLoader.LoadString("IDS_OPEN_FILE_FAILED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Add {0} of the following {1} {2} to the list:.
        /// </summary>
        public static string IDS_IMPORTFILE_RESULT {
            get {
                return StringLoader.LoadString("IDS_IMPORTFILE_RESULT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remove All.
        /// </summary>
        public static string IDS_REMOVE_ALL {
            get {
                return StringLoader.LoadString("IDS_REMOVE_ALL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to single image.
        /// </summary>
        public static string IDS_SINGLE_IMAGE {
            get {
                return StringLoader.LoadString("IDS_SINGLE_IMAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to separate images.
        /// </summary>
        public static string IDS_TWO_IMAGE {
            get {
                return StringLoader.LoadString("IDS_TWO_IMAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Ellemex Photo Enhancement.  Adjust, enhance and crop your image with Ellemex Photo Enhancement & crop to quickly improve or adjust your images..
        /// </summary>
        public static string IDS_SUBTITLE_SECTION1 {
            get {
                return StringLoader.LoadString("IDS_SUBTITLE_SECTION1");
            }
        }
        /// <summary>
        /// Looks up a localized string similar to Ellemex Filters.  Instantly apply creative visual effects to your image..
        /// </summary>
        public static string IDS_SUBTITLE_SECTION2 {
            get {
                return StringLoader.LoadString("IDS_SUBTITLE_SECTION2");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Limit Amount.
        /// </summary>
        public static string IDS_LIMIT_AMOUNT {
            get {
                return StringLoader.LoadString("IDS_LIMIT_AMOUNT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Custom.
        /// </summary>
        public static string IDS_COMBOX_ITEM_CUSTOM {
            get {
                return StringLoader.LoadString("IDS_COMBOX_ITEM_CUSTOM");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Retouch.
        /// </summary>
        public static string IDS_FACE_BEAUTY {
            get {
                return StringLoader.LoadString("IDS_FACE_BEAUTY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to HEIC/HEIF is now available for viewing and editing in Ellemex PhotoSnap. To export HEIF/HEIC images directly, please use Ellemex MediaHome for a seamless export experience..
        /// </summary>
        public static string IDS_HEVC_DESCRIPTION {
            get {
                return StringLoader.LoadString("IDS_HEVC_DESCRIPTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Open Ellemex MediaHome.
        /// </summary>
        public static string IDS_HEVC_OPEN {
            get {
                return StringLoader.LoadString("IDS_HEVC_OPEN");
            }
        }
        /// <summary>
        /// Looks up a localized string similar to Flip horizontal.
        /// </summary>
        public static string IDS_FLIP_HORIZONTAL {
            get {
                return StringLoader.LoadString("IDS_FLIP_HORIZONTAL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Flip vertical.
        /// </summary>
        public static string IDS_FLIP_VERTICAL {
            get {
                return StringLoader.LoadString("IDS_FLIP_VERTICAL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Edit Photo.
        /// </summary>
        public static string IDS_EDITOR {
            get {
                return StringLoader.LoadString("IDS_EDITOR");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Apply Filter.
        /// </summary>
        public static string IDS_FILTERS {
            get {
                return StringLoader.LoadString("IDS_FILTERS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auto Exposure.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auto Color.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_COLOR {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_AUTO_COLOR");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auto Enhance.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_ENHANCE {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_AUTO_ENHANCE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Straighten.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_STRAIGHTEN2 {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_STRAIGHTEN2");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Rotate &amp; Crop.
        /// </summary>
        public static string IDS_CROP {
            get {
                return StringLoader.LoadString("IDS_CROP");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Red Eye.
        /// </summary>
        public static string IDS_REDEYE {
            get {
                return StringLoader.LoadString("IDS_REDEYE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enhance.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_ENHANCE {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_TAB_ENHANCE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Adjust.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_ADJUST {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_TAB_ADJUST");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Reset adjustments.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_RESET {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_RESET");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Add Flash.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_ADD_FLASH {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_ADD_FLASH");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Reduce Backlight.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Warmify.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_WARMIFY {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_WARMIFY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Saturation.
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_SATURATION {
            get {
                return StringLoader.LoadString("IDS_DLGMODIFYIMAGE_SATURATION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Select option:.
        /// </summary>
        public static string IDS_DLGCROPIMAGE_SELECT_OPTION {
            get {
                return StringLoader.LoadString("IDS_DLGCROPIMAGE_SELECT_OPTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Landscape.
        /// </summary>
        public static string IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Portrait.
        /// </summary>
        public static string IDS_IMAGEEDIT_ROTATECROP_PORTRAIT {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATECROP_PORTRAIT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Apply.
        /// </summary>
        public static string IDS_APPLY {
            get {
                return StringLoader.LoadString("IDS_APPLY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Custom.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_CUSTOM {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_CUSTOM");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Original.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_ORIGINAL {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_ORIGINAL");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 5:8.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO5X8 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO5X8");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 9:13.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO9X13 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO9X13");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 10:15.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO10X15 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO10X15");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 13:18.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO13X18 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO13X18");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 20:25.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO20X25 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO20X25");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Letter.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIOLETTER {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIOLETTER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to A4.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIOA4 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIOA4");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 1:1.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 4:3.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO4X3 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO4X3");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 16:9.
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO16X9 {
            get {
                return StringLoader.LoadString("IDS_CROP_PROPORTION_MODE_RATIO16X9");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Select option:.
        /// </summary>
        public static string IDS_DLGREDEYE_SELECT_OPTION {
            get {
                return StringLoader.LoadString("IDS_DLGREDEYE_SELECT_OPTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auto.
        /// </summary>
        public static string IDS_DLGREDEYE_SELECT_OPTION_AUTO {
            get {
                return StringLoader.LoadString("IDS_DLGREDEYE_SELECT_OPTION_AUTO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Close.
        /// </summary>
        public static string IDS_CLOSE {
            get {
                return StringLoader.LoadString("IDS_CLOSE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Undo.
        /// </summary>
        public static string IDS_UNDO {
            get {
                return StringLoader.LoadString("IDS_UNDO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Redo.
        /// </summary>
        public static string IDS_REDO {
            get {
                return StringLoader.LoadString("IDS_REDO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Undo Step {0}.
        /// </summary>
        public static string IDS_IMAGEEDIT_UNDO_STEP_X {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_UNDO_STEP_X");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Redo Step {0}.
        /// </summary>
        public static string IDS_IMAGEEDIT_REDO_STEP_X {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_REDO_STEP_X");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Done (Adjusted {0} area).
        /// </summary>
        public static string IDS_IMAGEEDIT_REDEYE_AUTO {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_REDEYE_AUTO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to RAW is now available for viewing and editing in Ellemex PhotoSnap. To export RAW images directly, please use Ellemex MediaHome for a seamless export experience..
        /// </summary>
        public static string IDS_RAW_DESCRIPTION {
            get {
                return StringLoader.LoadString("IDS_RAW_DESCRIPTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Attachments.
        /// </summary>
        public static string IDS_ATTACHMENTS {
            get {
                return StringLoader.LoadString("IDS_ATTACHMENTS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Ellemex PhotoSnap Pro.
        /// </summary>
        public static string IDS_TEXT {
            get {
                return StringLoader.LoadString("IDS_TEXT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Clipart.
        /// </summary>
        public static string IDS_CLIP_ART {
            get {
                return StringLoader.LoadString("IDS_CLIP_ART");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Add Text.
        /// </summary>
        public static string IDS_ADD_TEXT {
            get {
                return StringLoader.LoadString("IDS_ADD_TEXT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Input text:.
        /// </summary>
        public static string IDS_INPUT_TEXT {
            get {
                return StringLoader.LoadString("IDS_INPUT_TEXT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Position:.
        /// </summary>
        public static string IDS_POSITION {
            get {
                return StringLoader.LoadString("IDS_POSITION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Offset X:.
        /// </summary>
        public static string IDS_OFFSET_X {
            get {
                return StringLoader.LoadString("IDS_OFFSET_X");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Offset Y:.
        /// </summary>
        public static string IDS_OFFSET_Y {
            get {
                return StringLoader.LoadString("IDS_OFFSET_Y");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to px.
        /// </summary>
        public static string IDS_PX {
            get {
                return StringLoader.LoadString("IDS_PX");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Rotation:.
        /// </summary>
        public static string IDS_ROTATION {
            get {
                return StringLoader.LoadString("IDS_ROTATION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Bubbles.
        /// </summary>
        public static string IDS_BUBBLES {
            get {
                return StringLoader.LoadString("IDS_BUBBLES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Fields.
        /// </summary>
        public static string IDS_FIELDS {
            get {
                return StringLoader.LoadString("IDS_FIELDS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Frames.
        /// </summary>
        public static string IDS_FRAMES {
            get {
                return StringLoader.LoadString("IDS_FRAMES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Lines.
        /// </summary>
        public static string IDS_LINES {
            get {
                return StringLoader.LoadString("IDS_LINES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Vignettes.
        /// </summary>
        public static string IDS_VIGNETTES {
            get {
                return StringLoader.LoadString("IDS_VIGNETTES");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Left.
        /// </summary>
        public static string IDS_ALIGN_LEFT {
            get {
                return StringLoader.LoadString("IDS_ALIGN_LEFT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Center.
        /// </summary>
        public static string IDS_CENTER {
            get {
                return StringLoader.LoadString("IDS_CENTER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Right.
        /// </summary>
        public static string IDS_ALIGN_RIGHT {
            get {
                return StringLoader.LoadString("IDS_ALIGN_RIGHT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Regular.
        /// </summary>
        public static string IDS_REGULAR {
            get {
                return StringLoader.LoadString("IDS_REGULAR");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Italic.
        /// </summary>
        public static string IDS_ITALIC {
            get {
                return StringLoader.LoadString("IDS_ITALIC");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Bold.
        /// </summary>
        public static string IDS_BOLD {
            get {
                return StringLoader.LoadString("IDS_BOLD");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Underline.
        /// </summary>
        public static string IDS_UNDERLINE {
            get {
                return StringLoader.LoadString("IDS_UNDERLINE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Strikeout.
        /// </summary>
        public static string IDS_STRIKEOUT {
            get {
                return StringLoader.LoadString("IDS_STRIKEOUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Filling.
        /// </summary>
        public static string IDS_FILLING {
            get {
                return StringLoader.LoadString("IDS_FILLING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Outline.
        /// </summary>
        public static string IDS_OUTLINE {
            get {
                return StringLoader.LoadString("IDS_OUTLINE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Shadow.
        /// </summary>
        public static string IDS_SHADOW {
            get {
                return StringLoader.LoadString("IDS_SHADOW");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Copy.
        /// </summary>
        public static string IDS_COPY {
            get {
                return StringLoader.LoadString("IDS_COPY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Paste.
        /// </summary>
        public static string IDS_PASTE {
            get {
                return StringLoader.LoadString("IDS_PASTE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Bring to Front.
        /// </summary>
        public static string IDS_BRING_TO_FRONT {
            get {
                return StringLoader.LoadString("IDS_BRING_TO_FRONT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Send to Back.
        /// </summary>
        public static string IDS_SEND_TO_BACK {
            get {
                return StringLoader.LoadString("IDS_SEND_TO_BACK");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sample.
        /// </summary>
        public static string IDS_SAMPLE_TEXT {
            get {
                return StringLoader.LoadString("IDS_SAMPLE_TEXT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to x.
        /// </summary>
        public static string IDS_X {
            get {
                return StringLoader.LoadString("IDS_X");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to y.
        /// </summary>
        public static string IDS_Y {
            get {
                return StringLoader.LoadString("IDS_Y");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Blur.
        /// </summary>
        public static string IDS_BLUR {
            get {
                return StringLoader.LoadString("IDS_BLUR");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Open Look-Up Table File.
        /// </summary>
        public static string IDS_OPEN_LUT_FILE {
            get {
                return StringLoader.LoadString("IDS_OPEN_LUT_FILE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to LUT files.
        /// </summary>
        public static string IDS_LUT_FILE {
            get {
                return StringLoader.LoadString("IDS_LUT_FILE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Select LUT:.
        /// </summary>
        public static string IDS_SELECT_LUT {
            get {
                return StringLoader.LoadString("IDS_SELECT_LUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to None.
        /// </summary>
        public static string IDS_NONE {
            get {
                return StringLoader.LoadString("IDS_NONE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Arrows.
        /// </summary>
        public static string IDS_ARROW {
            get {
                return StringLoader.LoadString("IDS_ARROW");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Masks.
        /// </summary>
        public static string IDS_MASKS {
            get {
                return StringLoader.LoadString("IDS_MASKS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Love.
        /// </summary>
        public static string IDS_LOVE {
            get {
                return StringLoader.LoadString("IDS_LOVE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Emoji.
        /// </summary>
        public static string IDS_EMOJI {
            get {
                return StringLoader.LoadString("IDS_EMOJI");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to News.
        /// </summary>
        public static string IDS_NEWS {
            get {
                return StringLoader.LoadString("IDS_NEWS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Presets.
        /// </summary>
        public static string IDS_PRESETS {
            get {
                return StringLoader.LoadString("IDS_PRESETS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Available in Ellemex PhotoSnap+.
        /// </summary>
        public static string IDS_FREE_FULL_FEATURE {
            get {
                return StringLoader.LoadString("IDS_FREE_FULL_FEATURE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to You can get free full feature by signing in your account.                       .
        /// </summary>
        public static string IDS_FREE_INFORMATION {
            get {
                return StringLoader.LoadString("IDS_FREE_INFORMATION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign in later.
        /// </summary>
        public static string IDS_FREE_CONTINUE {
            get {
                return StringLoader.LoadString("IDS_FREE_CONTINUE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign in now.
        /// </summary>
        public static string IDS_FREE_SIGN_IN_NOW {
            get {
                return StringLoader.LoadString("IDS_FREE_SIGN_IN_NOW");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cannot save picture to {0}.
        /// </summary>
        public static string IDS_SAVE_FILE_ERROR {
            get {
                return StringLoader.LoadString("IDS_SAVE_FILE_ERROR");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Refresh.
        /// </summary>
        public static string IDS_REFRESH {
            get {
                return StringLoader.LoadString("IDS_REFRESH");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to My Account.
        /// </summary>
        public static string IDS_MY_ACCOUNT {
            get {
                return StringLoader.LoadString("IDS_MY_ACCOUNT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign in.
        /// </summary>
        public static string IDS_SIGN_IN {
            get {
                return StringLoader.LoadString("IDS_SIGN_IN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Launch Ellemex Start (Free).
        /// </summary>
        public static string IDS_FREE_ELLEMEX_START {
            get {
                return StringLoader.LoadString("IDS_FREE_ELLEMEX_START");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to AI Processing.
        /// </summary>
        public static string IDS_AI_PROCESSING {
            get {
                return StringLoader.LoadString("IDS_AI_PROCESSING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Edit.
        /// </summary>
        public static string IDS_EDIT {
            get {
                return StringLoader.LoadString("IDS_EDIT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to AI Photo Restoration .
        /// </summary>
        public static string IDS_AI_PHOTO_RESTORATION {
            get {
                return StringLoader.LoadString("IDS_AI_PHOTO_RESTORATION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to AI Photo Enhance.
        /// </summary>
        public static string IDS_AI_PHOTO_ENHANCE {
            get {
                return StringLoader.LoadString("IDS_AI_PHOTO_ENHANCE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Others.
        /// </summary>
        public static string IDS_AI_OTHERS {
            get {
                return StringLoader.LoadString("IDS_AI_OTHERS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Scratch Fix.
        /// </summary>
        public static string IDS_AI_SCRATCH_FIX {
            get {
                return StringLoader.LoadString("IDS_AI_SCRATCH_FIX");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Colorize.
        /// </summary>
        public static string IDS_AI_COLORIZE {
            get {
                return StringLoader.LoadString("IDS_AI_COLORIZE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Face Enhance.
        /// </summary>
        public static string IDS_AI_FACE_ENHANCE {
            get {
                return StringLoader.LoadString("IDS_AI_FACE_ENHANCE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Image Denoise.
        /// </summary>
        public static string IDS_AI_IMAGE_DENOISE {
            get {
                return StringLoader.LoadString("IDS_AI_IMAGE_DENOISE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remove Background.
        /// </summary>
        public static string IDS_AI_REMOVEBACKGROUND {
            get {
                return StringLoader.LoadString("IDS_AI_REMOVEBACKGROUND");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Process.
        /// </summary>
        public static string IDS_PROCESS {
            get {
                return StringLoader.LoadString("IDS_PROCESS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Processing....
        /// </summary>
        public static string IDS_PROCESSING {
            get {
                return StringLoader.LoadString("IDS_PROCESSING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to This action will use {0}.
        /// </summary>
        public static string IDS_PROCESS_COST {
            get {
                return StringLoader.LoadString("IDS_PROCESS_COST");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Internet connection not available, please try again later.
        /// </summary>
        public static string IDS_INTERNET_UNAVAILABLE {
            get {
                return StringLoader.LoadString("IDS_INTERNET_UNAVAILABLE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Retry.
        /// </summary>
        public static string IDS_RETRY {
            get {
                return StringLoader.LoadString("IDS_RETRY");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign in to unlock AI Processing services.
        /// </summary>
        public static string IDS_SIGN_IN_DESCRIPTION {
            get {
                return StringLoader.LoadString("IDS_SIGN_IN_DESCRIPTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Purchase More.
        /// </summary>
        public static string IDS_PURCHASE_MORE {
            get {
                return StringLoader.LoadString("IDS_PURCHASE_MORE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to AI Processing has failed. If your credits have been deducted, they will be refunded automatically.
        ///Would you like to retry?.
        /// </summary>
        public static string IDS_TASK_FILED {
            get {
                return StringLoader.LoadString("IDS_TASK_FILED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Uploading image failed. If your credits have been deducted, they will be refunded automatically.
        ///Would you like to retry?.
        /// </summary>
        public static string IDS_UPLOAD_IMAGE_FAILED {
            get {
                return StringLoader.LoadString("IDS_UPLOAD_IMAGE_FAILED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Uploading image....
        /// </summary>
        public static string IDS_UPLOADING_IMAGE {
            get {
                return StringLoader.LoadString("IDS_UPLOADING_IMAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Downloading image failed. If your credits have been deducted, they will be refunded automatically.
        ///Would you like to retry?.
        /// </summary>
        public static string IDS_DOWNLOAD_IMAGE_FAILED {
            get {
                return StringLoader.LoadString("IDS_DOWNLOAD_IMAGE_FAILED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Download again.
        /// </summary>
        public static string IDS_DOWNLOAD_AGAIN {
            get {
                return StringLoader.LoadString("IDS_DOWNLOAD_AGAIN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Downloading image....
        /// </summary>
        public static string IDS_DOWNLOADING_IMAGE {
            get {
                return StringLoader.LoadString("IDS_DOWNLOADING_IMAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Processing image failed. 
        ///If your credits have been deducted, they will be refunded automatically.
        ///Would you like to retry?.
        /// </summary>
        public static string IDS_PROCESS_IMAGE_FAILED {
            get {
                return StringLoader.LoadString("IDS_PROCESS_IMAGE_FAILED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Processing image {0}%.
        /// </summary>
        public static string IDS_PROCESS_IMAGE_PERCENTAGE {
            get {
                return StringLoader.LoadString("IDS_PROCESS_IMAGE_PERCENTAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Your request is in the queue, and processing will start shortly. If queue wait exceeds 5 minutes, please click retry..
        /// </summary>
        public static string IDS_PROCESS_TASK_PENDING {
            get {
                return StringLoader.LoadString("IDS_PROCESS_TASK_PENDING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to No enough credits. If your credits have been deducted, they will be refunded automatically.
        ///Do you want to purchase more credits?.
        /// </summary>
        public static string IDS_NO_ENOUGH_CREDITS {
            get {
                return StringLoader.LoadString("IDS_NO_ENOUGH_CREDITS");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to To use this service, you need to sign in Ellemex account first. Would you like to sign in this time?.
        /// </summary>
        public static string IDS_SIGN_IN_ELLEMEX_ACCOUNT {
            get {
                return StringLoader.LoadString("IDS_SIGN_IN_ELLEMEX_ACCOUNT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Your session is expired. Please sign in again.
        ///.
        /// </summary>
        public static string IDS_TOKEN_EXPIRED {
            get {
                return StringLoader.LoadString("IDS_TOKEN_EXPIRED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Oops, something went wrong. Please check your internet connection and try again..
        /// </summary>
        public static string IDS_CHECK_INTERNET_CONNECTION {
            get {
                return StringLoader.LoadString("IDS_CHECK_INTERNET_CONNECTION");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Lost connection to server. Please check your internet connection and try again..
        /// </summary>
        public static string IDS_SERVER_CONNECTION_LOST {
            get {
                return StringLoader.LoadString("IDS_SERVER_CONNECTION_LOST");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Continue.
        /// </summary>
        public static string IDS_CONTINUE {
            get {
                return StringLoader.LoadString("IDS_CONTINUE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Get.
        /// </summary>
        public static string IDS_GET {
            get {
                return StringLoader.LoadString("IDS_GET");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Image size must be no larger than {0}px in width or height..
        /// </summary>
        public static string IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX {
            get {
                return StringLoader.LoadString("IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to You’ve already signed in.
        /// </summary>
        public static string IDS_ALREADY_SIGNED_IN {
            get {
                return StringLoader.LoadString("IDS_ALREADY_SIGNED_IN");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Important Notice.
        /// </summary>
        public static string IDS_IMPORTANT_NOTICE {
            get {
                return StringLoader.LoadString("IDS_IMPORTANT_NOTICE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to When using AI processing features, Ellemex will transmit image data to China-based cloud services for processing. This data transfer is solely to facilitate AI quest. {0}  All processing is conducted in strict compliance with relevant regulations, and image data will not be used for any purpose beyond AI processing.
        ///.
        /// </summary>
        public static string IDS_USER_AGREEMENT_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_USER_AGREEMENT_MESSAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Apply LUT.
        /// </summary>
        public static string IDS_APPLY_LUT {
            get {
                return StringLoader.LoadString("IDS_APPLY_LUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Loading....
        /// </summary>
        public static string IDS_LOADING {
            get {
                return StringLoader.LoadString("IDS_LOADING");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign out.
        /// </summary>
        public static string IDS_SIGN_OUT {
            get {
                return StringLoader.LoadString("IDS_SIGN_OUT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Export to.
        /// </summary>
        public static string IDS_EXPORT_TO {
            get {
                return StringLoader.LoadString("IDS_EXPORT_TO");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Login to {0} account, all processing is conducted in strict compliance with relevant regulations, and image data will not be used for any purpose beyond AI processing.
        ///.
        /// </summary>
        public static string IDS_USER_AI_AGREEMENT_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_USER_AI_AGREEMENT_MESSAGE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to AI Services Update.
        /// </summary>
        public static string IDS_AI_SERVICES_UPDATE {
            get {
                return StringLoader.LoadString("IDS_AI_SERVICES_UPDATE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Update Required.
        /// </summary>
        public static string IDS_UPDATE_REQUIRED {
            get {
                return StringLoader.LoadString("IDS_UPDATE_REQUIRED");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Thank you for your patience.
        ///We are currently upgrading our AI services. Stay tuned for the latest AI experience..
        /// </summary>
        public static string IDS_THANKS_FOR_YOUR_PATIENCE {
            get {
                return StringLoader.LoadString("IDS_THANKS_FOR_YOUR_PATIENCE");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sorry, our server is in high demand.
        ///Each AI process takes about 1-2 minutes..
        /// </summary>
        public static string IDS_SERVER_IN_HIGH_DEMAND {
            get {
                return StringLoader.LoadString("IDS_SERVER_IN_HIGH_DEMAND");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Please try again later..
        /// </summary>
        public static string IDS_TRY_AGAIN_LATER {
            get {
                return StringLoader.LoadString("IDS_TRY_AGAIN_LATER");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Got it.
        /// </summary>
        public static string IDS_GOT_IT {
            get {
                return StringLoader.LoadString("IDS_GOT_IT");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sorry, our server is in high demand.
        /// </summary>
        public static string IDS_SERVER_IN_HIGH_DEMAND_2 {
            get {
                return StringLoader.LoadString("IDS_SERVER_IN_HIGH_DEMAND_2");
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Service is busy because of too many requests. Please try again later..
        /// </summary>
        public static string IDS_SERVICE_IS_BUSY {
            get {
                return StringLoader.LoadString("IDS_SERVICE_IS_BUSY");
            }
        }
        /// <summary>
        /// Looks up a localized string similar to More.
        /// </summary>
        public static string IDS_MORE {
            get {
                return StringLoader.LoadString("IDS_MORE");
            }
        }
        /// <summary>
        /// Looks up a localized string similar to Help.
        /// </summary>
        public static string IDS_HELP {
            get {
                return StringLoader.LoadString("IDS_HELP");
            }
        }
    }
}
