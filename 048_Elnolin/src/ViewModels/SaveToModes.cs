/*
 * Save destination choices, each with a display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum SaveToModes
    {
        [LocalizableDescription("IDS_CHOOSE_FOLDER")]
        ChooseFolder,
        [LocalizableDescription("IDS_ORIGINAL_LOCATION")]
        OriginalLocation,
        /// <summary>
        /// Aliases ChooseFolder, so both names share the value 0.
        /// </summary>
        SaveTo = ChooseFolder,
    }
}
