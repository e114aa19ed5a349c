// Stand-in for NEE.NeTimelineEffectClass of the maker's editing engine (COM interop): a timeline effect held in memory. Its
// properties come from the effect it names: the pan-and-zoom effect has a mode (static) and a speed (dynamic); every other
// effect here (volume) has one level per keyframe, 1.0 unless set.
using System;
using NeFX.Interop;
using NFX;

namespace NEE
{
    public class NeTimelineEffectClass : NeTimelineEffect
    {
        private static readonly Guid PanAndZoomId = new Guid("C002C05C-9C9F-4d39-BEF3-DDAB1E536848");
        private FXPropertyConfigClass propertyConfig;

        public Guid GUID { get; set; }

        public int Priority { get; set; }

        public REFERENCE_TIME_SPAN TimelineTime { get; set; }

        public IFXPropertyConfigEx PropertyConfig
        {
            get
            {
                if (propertyConfig == null)
                {
                    propertyConfig = GUID == PanAndZoomId
                        ? new FXPropertyConfigClass(() => new FXPropertyEnumClass(), () => new FXPropertyLongClass())
                        : new FXPropertyConfigClass(() => new FXPropertyEnumClass(), () => new FXPropertyDoubleClass { Value = 1.0 });
                }

                return propertyConfig;
            }
        }
    }
}
