/*
 * Save choices: overwrite the file or create a unique one, each with a display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum SaveOptions
    {
        [LocalizableDescription("IDS_OVERWRITE")]
        Overwrite,
        [LocalizableDescription("IDS_CREATE_UNIQUE_FILE")]
        CreateNew,
    }
}
