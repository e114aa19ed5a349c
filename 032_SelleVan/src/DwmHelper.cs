using System;
using SelleVan.Common;

namespace SelleVan
{
	public static class DwmHelper
	{
		/// <summary>
		/// Null means not checked yet; the result is cached for the life of the process.
		/// </summary>
		static bool? isDwmApiSupported;
		public static bool IsDwmApiSupported
		{
			get
			{
				if( !isDwmApiSupported.HasValue )
				{
					// Starts as false so that a failed library load also counts as unsupported.
					isDwmApiSupported = false;

					IntPtr hModule = NativeMethods.LoadLibrary( "dwmapi.dll" );

					if( hModule != IntPtr.Zero )
					{
						IntPtr funcAddr = NativeMethods.GetProcAddress( hModule, "DwmIsCompositionEnabled" );
						isDwmApiSupported = funcAddr != IntPtr.Zero;	// if the dll is loaded, but the function is not available, the OS is Vista without DWM enabled
						NativeMethods.FreeLibrary( hModule );
						hModule = IntPtr.Zero;
					}
				}

				return isDwmApiSupported.Value;
			}
		}

		public static bool IsCompositionEnabled
		{
			get
			{
				// Without the DWM API, composition is reported as disabled instead of calling an
				// unavailable function.
				if( IsDwmApiSupported )
				{
					bool enabled = false;
					NativeMethods.DwmIsCompositionEnabled( ref enabled );
					return enabled;
				}

				return false;
			}
		}
	}
}
