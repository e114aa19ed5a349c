// Stand-in for the engine's property set (COM) behind NEEPro.IPropertySet: the properties of an effect plug-in. No plug-in is loaded here, so an effect has none.
using System.Collections.Generic;

namespace NEEPro
{
    public class PropertySet : IPropertySet
    {
        private readonly List<IProperty> properties = new List<IProperty>();

        public uint Count
        {
            get { return (uint)properties.Count; }
        }

        public IProperty GetProperty(uint index)
        {
            return index < properties.Count ? properties[(int)index] : null;
        }
    }
}
