// Stand-in for the engine's source item (coclass D2DSourceItem): one title of the disc, which the
// program selects for the transfer and may give an output name.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [Guid("22D34BAA-3698-443E-9744-AC888EE34366")]
    [ClassInterface(ClassInterfaceType.None)]
    public class D2DSourceItemEngine : D2DSourceItem
    {
        internal D2DSourceItemEngine(SourceTitle title)
        {
            Title = title;
            OutputName = title.Name;
        }

        internal SourceTitle Title { get; private set; }

        internal bool IsSelected { get; private set; }

        internal string OutputName { get; private set; }

        internal long Size
        {
            get { return Title.Files.Sum(f => new FileInfo(f).Length); }
        }

        public string GetName()
        {
            return Title.Name;
        }

        /// <summary>A title can be selected when all its files can be read.</summary>
        public bool CanSelect(out NonSelectReasons pReason)
        {
            bool readable = Title.Files.All(File.Exists);
            pReason = readable ? NonSelectReasons.NSR_NONE : NonSelectReasons.NSR_UNKNOWN;
            return readable;
        }

        public void Select(bool val)
        {
            IsSelected = val;
        }

        public void SetOutputName(string Name)
        {
            OutputName = Name;
        }

        public ID2DPreview GetPreview(int window)
        {
            throw new NotSupportedException("No preview: nothing is decoded here.");
        }
    }
}
