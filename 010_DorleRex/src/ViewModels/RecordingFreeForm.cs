/*
 * A RecordingDisplay subclass that changes only its title, taken from the localized free-form
 * string resource.
 */
using CaptureScreenLib;
using DorleRex.Resources;
using DorleRex.ViewModels;

namespace DorleRex.ViewModels
{
    internal class RecordingFreeForm : RecordingDisplay
    {
        public RecordingFreeForm() : base()
        {

        }

        public override string Title => Strings.IDS_FREE_FORM;
    }

}
