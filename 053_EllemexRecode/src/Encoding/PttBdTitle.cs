/*
 * Represents a Blu-ray title that tracks an estimated compressed size and detects its automatic
 * crop rectangle. UpdateEstimatedSize reads the item's transcoder options, stores the size they
 * estimate, and raises a change notice for CompressedSize in every case, including reset and
 * failure. Crop detection climbs the parent chain to the Blu-ray media source, asks it for the
 * title's file path, and runs a file analysis on that file. The resulting rectangle is cached in
 * _originalCropRect, so later calls reuse it.
 */
#region Using Statements

using System;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using NMTTranscoderLib;
using Ellemex.Recode.BurnApi;
using Ellemex.Recode.AppFormat;
using BurnAPILibrary.COMInterfaces;
using System.Runtime.InteropServices;
using Ellemex.Recode.Encoding.PTT.MediaSource;

#endregion

namespace Ellemex.Recode.Encoding
{
    internal class PttBdTitle : PttBdStreamContainer
    {
		#region Member Variables

		/// <summary>
		/// Null until a detection attempt reaches a media source; after that it holds a rectangle
		/// (empty on failure), so the analysis is not repeated.
		/// </summary>
		protected CropRect _originalCropRect;

		#endregion

		#region Constructors

		public PttBdTitle(INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous, int internalIndex)
            : base(_configurator, parent, previous, internalIndex)
        {
        }

		#endregion

		#region Overridden Members

		public long CompressedSize { get; protected set; }

        public void UpdateEstimatedSize(bool reset)
        {
            try
            {
                if (reset)
                {
                    // A reset only zeroes the size and does not query the options.
                    CompressedSize = 0;
                }
                else
                {
                    INMTranscoderOptions options = PttConfigurator.GetItemOptions();
                    if (options != null)
                    {
                        CompressedSize = OptionsHelper.GetEstimatedSize(options);
                        
                        // The COM reference to the options is released as soon as the size has
                        // been read.
                        Marshal.ReleaseComObject(options);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while reading the options leaves the size at 0; the change notice
                // below is still raised.
                CompressedSize = 0;
            }
            ReportPropertyChanged("CompressedSize");
        }

		/// <summary>
		/// Gets the auto detected crop.
		/// </summary>
		/// <returns></returns>
		public override CropRect GetAutoDetectedCrop()
		{
			// The title's InternalIndex is used as the title number, with angle 0.
			this.GetTitleCropping(this.InternalIndex, 0);

			// When no Blu-ray media source is among the ancestors, the field stays null and an
			// empty rectangle is returned, so the next call searches again.
			return this._originalCropRect ?? new CropRect();
		}

		/// <summary>
		/// Gets the title cropping.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="angle">The angle.</param>
		protected void GetTitleCropping(int title, int angle)
		{
			if (this._originalCropRect == null)
			{
				IItem item = this;
				// Walks up through Parent until it reaches a PttBdMediaSource or runs out of
				// parents.
				while (item != null && !(item is PttBdMediaSource))
				{
					item = item.Parent;
				}
				PttBdMediaSource mediaSource = item as PttBdMediaSource;
				if (mediaSource != null && mediaSource.VideoBD != null)
				{
                    int flags = 0;
					try
					{
						string path;
						// The media source supplies the file path of this title and angle, which
						// is then analysed.
						mediaSource.VideoBD.GetTitleInfo(title, angle, out flags, out path);

						FileAnalysis analysis = new FileAnalysis(path);
						analysis.Start();
						this._originalCropRect = analysis.CropRectangle;
					}
					catch
					{
						// A failed lookup or analysis caches an empty rectangle, so the failing
						// analysis is not retried on later calls.
						this._originalCropRect = new CropRect();
					}
				}
			}
		}
		#endregion
	}
}
