/*
 * Downloads a thumbnail from a given URI and decodes it into a BitmapImage. End copies the whole
 * response into a memory stream before ImageProvider builds the image. Retry allows five retries
 * per instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media.Imaging;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class GetThumbnailCall : CloudCall
	{
		private Uri uri;

		public BitmapImage Image { get; private set; }

		private int retryCount;

		public GetThumbnailCall(Uri uri)
		{
			this.uri = uri;
		}

		public override bool IsGetMethod
		{
			get { return true; }
		}

		public override string GetMethod()
		{
			return MethodGet;
		}

		public override Uri GetUri()
		{
			return uri;
		}

		public override bool Retry()
		{
			// The counter is incremented before the test, so calls one to five return true and the
			// sixth returns false.
			if (++retryCount <= 5)
				return true;
			return false;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public override void End(Stream stream, long length)
		{
			using (MemoryStream imageStream = new MemoryStream())
			{
				stream.CopyTo(imageStream);

				Image = ImageProvider.CreateThumbnailImageSource(imageStream);
			}

			base.End(stream, length);
		}
	}
}
