/*
 * Reads WindowsStoreInfoAttribute data attached to EllemexProduct enum members. The attribute
 * stores a name, an id and an optional description. The extension methods find the attribute on
 * the member that matches the value and return its values, or empty strings when the member has no
 * attribute.
 */
using System;
using System.Linq;

namespace BackItUp.Infrastructure.Models
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class WindowsStoreInfoAttribute : Attribute
    {
        private string id;
        private string name;
        private string description;

        public string Id
        {
            get
            {
                return this.id;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// The name comes before the id here, while the helper returns the id first. This
        /// constructor leaves Description null.
        /// </summary>
        public WindowsStoreInfoAttribute(string name, string id)
        {
            this.id = id;
            this.name = name;
        }

        public WindowsStoreInfoAttribute(string name, string id, string description)
             : this(name,id)
        {
            this.description = description;
        }
    }

    public static class WindowsStoreEllemexProductHelper
    {
        /// <summary>
        /// Looks up the field whose name matches the value's ToString, so the value must be a named
        /// enum member; any other value makes GetField return null. The tuple holds the id, the
        /// name and the description, in that order. AllowMultiple is false, so attributes holds at
        /// most one entry.
        /// </summary>
        public static Tuple<string,string,string> GetEllemexProductProperties(this EllemexProduct ellemexProduct)
        {
            WindowsStoreInfoAttribute[] attributes = (WindowsStoreInfoAttribute[])ellemexProduct.GetType().GetField(ellemexProduct.ToString()).GetCustomAttributes(typeof(WindowsStoreInfoAttribute), false);

            string strId = string.Empty;
            string strName = string.Empty;
            string strDescription = string.Empty;
            if (attributes.Length > 0)
            {
                strId = attributes[0].Id;
                strName = attributes[0].Name;
                strDescription= attributes[0].Description;
            }

            return new Tuple<string,string,string>(strId, strName,strDescription);
        }

        public static string GetEllemexProductDescription(this EllemexProduct ellemexProduct)
        {
            var tupleInfo = GetEllemexProductProperties(ellemexProduct);
            // Can return null when the attribute was built with the two-argument constructor, and
            // returns an empty string when the member has no attribute.
            return tupleInfo.Item3;
        }
    }
}
