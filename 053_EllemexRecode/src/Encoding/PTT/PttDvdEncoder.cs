/*
 * Builds a DVD recompilation encoder on a profile of that type and exposes its target size, split
 * size, quality focus, menu, PUO and layer-break settings as typed properties. Each setting that
 * the application stores is copied into the profile at construction, but only when the profile
 * supports that key.
 */
using NMTTranscoderLib;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PttDvdEncoder : PttEncoder
    {
        /* properties */

        public IEncoderProperty<long> SplitSize { get; private set; }

        public IEncoderProperty<QualityDistribution> QualityFocus { get; private set; }

        public IEncoderProperty<bool> PUOPs { get; private set; }

        public IEncoderProperty<bool> LayerBreak { get; private set; }

        public IEncoderProperty<bool> KeepMenusInOriginalQuality { get; private set; }

        /* ctor */

        public PttDvdEncoder(RecodeBaseProfile baseProfile): base(TranscodeHelper.CreateProfileNG("NMT.ProfileType.Dvd.Recompilation..{614550FC-3CCA-4B74-9411-08141E9743FC}"), baseProfile, 1)
        {
            // TargetSize belongs to the base encoder and is bound here to this profile's
            // container.
            TargetSize = new PttLongProperty(Profile.PropertyContainer, "NMT.GeneralProperty.TargetSize");
            SplitSize = new PttLongProperty(Profile.PropertyContainer, "NMT.GeneralProperty.SplitSize");

			// Each of the three entries pairs a string stored in the profile with a
			// QualityDistribution member, so the property can be read and written as the enum.
			var converter = new PropertyConverter<string, QualityDistribution>(string.Empty, QualityDistribution.NoQualityFocus)
			{
				{ "QualityFocus.MainMovie", QualityDistribution.MainMovie },
				{ "QualityFocus.ExtraTitles", QualityDistribution.ExtraTitles },
				{ "QualityFocus.None", QualityDistribution.NoQualityFocus },
			};
			this.QualityFocus = new PttCustomTypeProperty<string, QualityDistribution>(this.Profile.PropertyContainer, "NMT.GeneralProperty.QualityFocus", converter);
			// The stored quality option is written only if the profile supports the quality focus
			// key; otherwise the profile keeps its own value.
			this.QualityFocus.SetValueIfSupported(Locator.Options.OutputOptions.QualityOption);

			this.KeepMenusInOriginalQuality = new PttBoolProperty(this.Profile.PropertyContainer, "NMT.GeneralProperty.KeepMenus");
			// The keep-original-quality output option becomes the profile's keep-menus flag.
			this.KeepMenusInOriginalQuality.SetValueIfSupported(Locator.Options.OutputOptions.KeepOriginalQuality);
			
            this.PUOPs = new PttBoolProperty(this.Profile.PropertyContainer, "NMT.GeneralProperty.Puo");
            this.PUOPs.SetValueIfSupported(!Locator.Options.DiscOptions.RemovePUOPs);// here the "removePUOP" is stored however we want "ENABLE Puop" internally

            this.LayerBreak = new PttBoolProperty(this.Profile.PropertyContainer, "NMT.GeneralProperty.LayerBreak");
            // With RemoveLayerBreak set to true, false is written, so the profile does not keep
            // the layer break.
            this.LayerBreak.SetValueIfSupported(!Locator.Options.DiscOptions.RemoveLayerBreak);// here the "removeLayerBreak" is stored however we want "ENABLE LayerBreak" internally
        }
    }
}
