/*
 * Converts optional XML attributes to a Guid or an application id, giving Guid.Empty or id 0 when
 * the attribute is missing.
 */
namespace Elnolin.Features.Update
{
	using System;
	using System.Xml.Linq;

	internal static class XAttributeExtensions
	{
		public static Guid ToGuid(this XAttribute attribute)
		{
			if (attribute == null)
			{
				return Guid.Empty;
			}

			return new Guid(attribute.Value);
		}

		public static Ellemex.License.EllemexApplicationId ToApplicationId(this XAttribute attribute)
		{
			// A value such as "42" gives id 42, while text that is not a number or is out of uint
			// range throws.
			return (Ellemex.License.EllemexApplicationId)Convert.ToUInt32(attribute != null ? attribute.Value : "0", System.Globalization.CultureInfo.CurrentCulture);
		}
	}
}
