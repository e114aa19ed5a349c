using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The properties to store for one media object.
    /// </summary>
    public interface IPropertyContainer
    {
        bool HasProperty(IPropertyKey key);

        /// <summary>
        /// The value of the property, or null when it is not held.
        /// </summary>
        object TryGetObject(IPropertyKey key);

        string GetString(IPropertyKey key);

        void SetString(IPropertyKey key, string value);

        DateTime GetTimestamp(IPropertyKey key);

        int GetInt32(IPropertyKey key);

        double GetDouble(IPropertyKey key);

        Dimension GetDimension(IPropertyKey key);

        void SetDouble(IPropertyKey key, double value);

        void SetBytes(IPropertyKey key, byte[] value);
    }
}
