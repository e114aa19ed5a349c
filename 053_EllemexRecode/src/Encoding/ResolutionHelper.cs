/*
 * Computes the output video resolution for a profile and applies it to an encoder.
 * GetResolutionValues turns the profile's resolution choice into a size. SetCorrectedResolution
 * starts from the source size, crops and rotates it, and gets the profile's target from that. It
 * then clamps the target to the encoder's and master profile's limits while keeping an aspect
 * ratio, snaps it to values the encoder accepts, and stores it in both encoder and profile. Any
 * exception returns the resolution reached so far, which starts at 0×0.
 */
using System;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;
using Resolution = Ellemex.Recode.CommonContracts.Resolution;
using ResolutionSelection = Ellemex.Recode.CommonContracts.Encoding.Resolution;

namespace Ellemex.Recode.Encoding
{
	public static class ResolutionHelper
	{
		public static Resolution GetResolutionValues(this RecodeBaseProfile profile, Resolution sourceRes)
		{
			Resolution resolution;

			// Automatic copies the source into a new object so the caller's Resolution is never
			// changed; a null source gives 0×0.
			if (profile.ResolutionID.ID == ResolutionSelection.Automatic)
			{
				if (sourceRes != null)
				{
					resolution = new Resolution(sourceRes.Horizontal, sourceRes.Vertical);
				}
				else
				{
					resolution = new Resolution(0, 0);
				}
			}
			else if(profile.ResolutionID.ID == ResolutionSelection.Custom)
			{
				resolution = new Resolution(profile.ResolutionX, profile.ResolutionY);

				// In some cases (profile switched from unchecking Keep Horizontal Ratio)
				// the resolution y is zero and the source has crop set, i.e. it will
				// re-encode -> crashing.
				if (sourceRes != null)
				{
					// Only a dimension that is zero is filled from the source; a non-zero custom
					// value is kept.
					if (resolution.Horizontal == 0)
					{
						resolution.Horizontal = sourceRes.Horizontal;
					}

					if (resolution.Vertical == 0)
					{
						resolution.Vertical = sourceRes.Vertical;
					}
				}
			}
			else
			{
				int numValue = profile.ResolutionID.NumValue;

				// Preset ids pack both dimensions into one number: for example, 7200576 gives
				// width 720 and height 576.
				resolution = new Resolution(numValue / 10000, numValue % 10000);
			}
			return resolution;
		}

		public static Resolution SetCorrectedResolution(this IEncoder encoder,
		                                                RecodeBaseProfile profile, RecodeBaseProfile masterProfile,
		                                                IVideoStream videoStream, int rotate, bool isSpliteByChapter)
		{
			Resolution resolution = new Resolution(0, 0);

			try
			{
				IStreamContainer streamContainer = videoStream.Parent as IStreamContainer;
				// Without a stream container parent, an empty crop rectangle is used, which
				// disables cropping.
				CropRect cropInfo = streamContainer != null ? streamContainer.Crop : new CropRect();
                bool useCropInfo = !cropInfo.IsEmpty;
                if (isSpliteByChapter)
                {
                    // When splitting by chapter, the crop is ignored even if one is set.
                    useCropInfo = false;
                }
                Resolution sourceSize = new Resolution(videoStream.VideoResolution.Horizontal,
				                                       videoStream.VideoResolution.Vertical);

				if (useCropInfo)
				{
					// For example, 720×576 with 8 cropped on the left and right and 72 on the top
					// and bottom gives 704×432.
					sourceSize.Horizontal -= cropInfo.Right + cropInfo.Left;
					sourceSize.Vertical -= cropInfo.Top + cropInfo.Bottom;
				}

				if (rotate == 90 || rotate == 270)
				{
					// Quarter-turn rotations swap width and height, except for a profile named
					// "MPEG-2".
					if (profile.ProfileName != "MPEG-2")
					{
						sourceSize = new Resolution(sourceSize.Vertical, sourceSize.Horizontal);	
					}
				}

				IEncoderProperty<int> widthAccessor = encoder.Video.Width;
				IEncoderProperty<int> heightAccessor = encoder.Video.Height;
				IEncoderProperty<bool> squareAccessor = encoder.Video.SquarePixelsOnly;

				resolution = profile.GetResolutionValues(sourceSize);
				// Square pixels are kept when the encoder's square-pixel value is true and either
				// a crop is in use or the property is supported.
				bool keepSquarePixels = ((useCropInfo && squareAccessor.Value) ||
					((squareAccessor.IsSupported) && (squareAccessor.Value))); //if supported
				// With square pixels, no crop and a known display aspect, the display aspect
				// (inverted when the size was swapped) is used; otherwise the pixel ratio of the
				// cropped, rotated source. A zero source height makes this ratio infinite or NaN.
				double ratio = ((keepSquarePixels) && (videoStream.AspectRatio != 0) && (!useCropInfo))
					? (((rotate == 90 || rotate == 270) && profile.ProfileName != "MPEG-2")
						? 1.0 / videoStream.AspectRatio
						: videoStream.AspectRatio)
					: (double) sourceSize.Horizontal/sourceSize.Vertical;

				// These are the encoder's upper limits for the target size.
				int maxHorizontal = widthAccessor.GetMaxValue(resolution.Horizontal);
				int maxVertical = heightAccessor.GetMaxValue(resolution.Vertical);
				if ((profile.ResolutionID.ID == ResolutionSelection.Automatic) ||
					(profile.ResolutionID.ID == ResolutionSelection.Custom))
				{
					if (masterProfile != null)
					{
						if (masterProfile.ResolutionID.SupportedIDs.Any())
						{
							// Only Automatic and Custom are capped by the master profile's
							// presets. The largest width part and the largest height part are
							// taken separately: ids 7200576 and 7200480 give 720 and 576.
							maxHorizontal = Math.Min(maxHorizontal, masterProfile.ResolutionID.SupportedIDs.Max(o => (int)o / 10000));
						}
						if (masterProfile.ResolutionID.SupportedIDs.Any())
						{
							maxVertical = Math.Min(maxVertical, masterProfile.ResolutionID.SupportedIDs.Max(o => (int)o % 10000));
						}
					}
				}

				if ((maxHorizontal < resolution.Horizontal) || (maxVertical < resolution.Vertical))
				{
					// The dimension that overshoots more is clamped, and the other is derived from
					// the ratio. Example: target 1920×1080, limits 720×576, ratio 16/9. Width
					// overshoots by 1200 and height by 504, so the result is
					// 720×(int)(720/1.778)=405.
					if (resolution.Horizontal - maxHorizontal > resolution.Vertical - maxVertical)
					{
						resolution.Horizontal = maxHorizontal;
						resolution.Vertical = (int)(resolution.Horizontal/ratio);
					}
					else
					{
						resolution.Vertical = maxVertical;
						resolution.Horizontal = (int)(resolution.Vertical * ratio);
					}
				}

                

				if ((profile.AspectRatioID.ID == AspectSelection.Apply_Keep_Ratio) && keepSquarePixels)
				{
					// Shrinks whichever dimension makes width/height exceed the ratio. Example:
					// 720×576 is 1.25, below 1.778, so the height becomes (int)(720/1.778)=405.
					if ((double)resolution.Horizontal/resolution.Vertical > ratio)
					{
						resolution.Horizontal = (int)(resolution.Vertical * ratio);
					}
					else
					{
						resolution.Vertical = (int)(resolution.Horizontal/ratio);
					}
				}
				// Each dimension is snapped separately to a value the encoder accepts, so the
				// ratio kept above may shift slightly.
				resolution.Horizontal = widthAccessor.GetBestMatchingValue(resolution.Horizontal, false);
				resolution.Vertical = heightAccessor.GetBestMatchingValue(resolution.Vertical, false);

				if (widthAccessor.SetValueIfSupported(resolution.Horizontal))
				{
					// The profile records only the dimensions the encoder actually accepted.
					profile.ResolutionX = resolution.Horizontal;
				}

				if (heightAccessor.SetValueIfSupported(resolution.Vertical))
				{
					profile.ResolutionY = resolution.Vertical;
				}
			}
			catch (Exception)
			{
			}
			// The computed resolution is returned even if the encoder accepted neither dimension.
			return resolution;
		}
	}
}
