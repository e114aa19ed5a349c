// Stand-in for NFX.FXPropertyConfigClass of the maker's effects engine (NeFX): an effect's property configuration held in memory: one static set and the dynamic sets sorted by position; an effect starts with one dynamic set at position 0.
using System;
using System.Collections.Generic;
using System.Linq;
using NeFX.Interop;

namespace NFX
{
    public class FXPropertyConfigClass : IFXPropertyConfigEx, IFXDynamicPropertyManager
    {
        private readonly Func<IFXProperty> createDynamicProperty;
        private readonly FXPropertySetClass staticPropertySet;
        private readonly List<FXPropertySetClass> dynamicSets = new List<FXPropertySetClass>();

        /// <param name="createStaticProperty">Makes the default value of a static property.</param>
        /// <param name="createDynamicProperty">Makes the default value of a dynamic property.</param>
        public FXPropertyConfigClass(Func<IFXProperty> createStaticProperty, Func<IFXProperty> createDynamicProperty)
        {
            this.createDynamicProperty = createDynamicProperty;
            staticPropertySet = new FXPropertySetClass(0.0, createStaticProperty);
            dynamicSets.Add(new FXPropertySetClass(0.0, createDynamicProperty));
        }

        public IFXStaticPropertySet StaticPropertySet
        {
            get { return staticPropertySet; }
        }

        public IFXDynamicPropertyManager DynamicPropertyManager
        {
            get { return this; }
        }

        public uint DynamicPropertySetCount
        {
            get { return (uint)dynamicSets.Count; }
        }

        public IFXDynamicPropertySet GetDynamicPropertySet(uint index)
        {
            return dynamicSets[(int)index];
        }

        public IFXDynamicPropertySet CreateDynamicPropertySet(double position)
        {
            if (position < 0.0 || position > 1.0)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            var set = new FXPropertySetClass(position, createDynamicProperty);
            int index = dynamicSets.TakeWhile(existing => existing.Position <= position).Count();
            dynamicSets.Insert(index, set);
            return set;
        }
    }
}
