// Stand-in for NFX.FXPropertySetClass of the maker's effects engine (NeFX): a property set held in memory: property 0..n by index. A property read is a copy; only SetProperty changes the set.
using System;
using System.Collections.Generic;
using NeFX.Interop;

namespace NFX
{
    public class FXPropertySetClass : IFXStaticPropertySet, IFXDynamicPropertySet
    {
        private readonly Func<IFXProperty> createProperty;
        private readonly Dictionary<int, IFXProperty> properties = new Dictionary<int, IFXProperty>();

        public FXPropertySetClass(double position, Func<IFXProperty> createProperty)
        {
            Position = position;
            this.createProperty = createProperty;
        }

        public double Position { get; private set; }

        public IFXProperty GetProperty(int index)
        {
            IFXProperty property;
            if (!properties.TryGetValue(index, out property))
            {
                return createProperty();
            }

            return Copy(property);
        }

        public void SetProperty(int index, IFXProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            properties[index] = Copy(property);
        }

        private static IFXProperty Copy(IFXProperty property)
        {
            if (property is IFXPropertyDouble)
            {
                return new FXPropertyDoubleClass { Value = ((IFXPropertyDouble)property).Value };
            }

            if (property is IFXPropertyLong)
            {
                return new FXPropertyLongClass { Value = ((IFXPropertyLong)property).Value };
            }

            if (property is IFXPropertyEnum)
            {
                return new FXPropertyEnumClass { Index = ((IFXPropertyEnum)property).Index };
            }

            return property;
        }
    }
}
