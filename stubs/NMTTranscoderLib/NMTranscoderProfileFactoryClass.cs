// Stand-in for the NMT transcoder COM library: creates profiles.
using System;

namespace NMTTranscoderLib
{
    public class NMTranscoderProfileFactoryClass
    {
        public INMTranscoderProfile CreateProfile(string type, object parameters)
        {
            return new NMProfileFactoryGenericClass().CreateProfileByType(type);
        }
    }
}
