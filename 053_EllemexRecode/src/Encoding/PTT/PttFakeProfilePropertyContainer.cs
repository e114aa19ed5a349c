using System;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// Stands for a property container a profile cannot supply: it supports no property.
    /// </summary>
    public class PttFakeProfilePropertyContainer : INMProfilePropertyContainer
    {
        public bool get_IsPropertySupported(string name)
        {
            return false;
        }

        public bool get_IsPropertyReadOnly(string name)
        {
            return true;
        }

        public object get_PropertyValue(string name)
        {
            return null;
        }

        public void set_PropertyValue(string name, object value)
        {
        }

        public INMProfilePropertyValues get_CurrentValues(string name)
        {
            return null;
        }
    }
}
