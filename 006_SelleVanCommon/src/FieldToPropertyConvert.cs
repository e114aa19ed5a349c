/*
 * Builds and splits column names of the form "(type)(name)". GetPropertyName joins a type's full
 * name and a field name, GetFieldType resolves the text inside the first pair of parentheses, and
 * GetFieldName returns the text inside the last pair.
 */
using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Converts between field type/name pairs and column names of the form "(type)(name)".
    /// </summary>
    internal class FieldToPropertyConvert
    {
        public static string GetPropertyName(Type fieldType, string fieldName)
        {
            return string.Format("({0})({1})", fieldType.FullName, fieldName);
        }

        public static Type GetFieldType(string propertyName)
        {
            int start = propertyName.IndexOf('(');
            int end = propertyName.IndexOf(')');
            // For "(System.Int32)(Count)" the first pair gives "System.Int32"; Type.GetType
            // returns null for a name it cannot resolve.
            return Type.GetType(propertyName.Substring(start + 1, end - start - 1));
        }

        public static string GetFieldName(string propertyName)
        {
            int start = propertyName.LastIndexOf('(');
            int end = propertyName.LastIndexOf(')');
            return propertyName.Substring(start + 1, end - start - 1);
        }
    }
}
