/*
 * Maps COM interop drive values onto the application's own enums; each conversion keeps the
 * numeric value, so both enums must share numbering.
 */
using System;

using AppFormatCOM.Interop;

namespace Elnolin.Helper
{
	internal static class DeviceAdapterExtensions
	{
		public static bool IsDriveTypeSupported(this System.IO.DriveType type)
		{
			return type == System.IO.DriveType.CDRom;
		}

		public static DiscMediaType Convert(this MediaTypes value)
		{
			// An undefined value raises a Trace.Fail assertion and returns Unknown instead of an
			// out-of-range cast.
			if (!Enum.IsDefined(typeof(DiscMediaType), (int)value))
			{
				System.Diagnostics.Trace.Fail("Unsupported media type");
				return DiscMediaType.Unknown;
			}

			return (DiscMediaType)value;
		}

		public static ApplicationType Convert(this AppTypes value)
		{
			if (!Enum.IsDefined(typeof(ApplicationType), (int)value))
			{
				System.Diagnostics.Trace.Fail("Unsupported application type");
				return ApplicationType.Unknown;
			}

			return (ApplicationType)value;
		}
	}
}
