/*
 * Talks to a media device that serves its files over WebDAV and mirrors what it finds into the
 * shared device media library. Network work goes through one WifiTransferDeviceService, and each
 * multi-item job is a callback chain: a callback is primed once, then re-invoked from the
 * service's success or failure handler to advance an enumerator. Library reads and writes are
 * marshalled through MediaLibraries.DeviceLibrary. The chains share the isCanceled and
 * Disconnected flags and check them between requests. Browse and GetThumbnails need DeviceServer
 * set and at least one entry in Storages first, since both resolve URLs against the first
 * storage's name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.Sdk.Helper
{
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Webdav")]
	public class WebdavDevice
	{
		/// <summary>
		/// Carries out every request made here; each call takes success and failure callbacks, and
		/// those callbacks drive the chains below.
		/// </summary>
		private readonly WifiTransferDeviceService wifiTransferDeviceService = new WifiTransferDeviceService();

		private Dispatcher dispatcher;

		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public string[] Folders = new string[] { "Photo", "Audio", "Video" };

		/// <summary>
		/// GetThumbnails writes states of finished thumbnails to the library each time its pending
		/// batch reaches this many items, instead of waiting for the whole list.
		/// </summary>
		private const int chunkSize = 50;

		/// <summary>
		/// Browse walks these keys in insertion order and passes each one to the service as the
		/// folder type to list.
		/// </summary>
		private IDictionary<string, string> map = new Dictionary<string, string>
		{
			{ "Photo", "picture" },
			{ "Audio", "music" },
			{ "Video", "video" }
		};

		private IList<FileItem> filesToUpdateThumbnail = new List<FileItem>();

		private IList<Storage> storages = new List<Storage>();

		private IDictionary<string, string> dataTransferFailureReason = new Dictionary<string, string>();

		/// <summary>
		/// Set by Cancel and cleared only by Browse; chains read it before starting their next
		/// request, so a cancel takes effect between requests, not during one.
		/// </summary>
		private bool isCanceled;

		private Uri deviceUri;

		public string UniqueId { get; set; }

		public string Name { get; set; }

		public Int64 ApplicationId { get; private set; }

		public bool IsIPhone { get; set; }

		public bool Browsing { get; private set; }

		public Uri DeviceUri
		{
			get
			{
				return deviceUri;
			}

			set
			{
				if (deviceUri != value)
				{
					deviceUri = value;
				}
			}
		}

		public Uri DeviceServer { get; set; }

		public IList<Storage> Storages
		{
			get
			{
				return storages;
			}
		}

		public static event EventHandler<WifiDeviceFileScannerEventArgs> FileScannerFinished;

		public IDictionary<string, string> DataTransferFailureReason
		{
			get
			{
				return dataTransferFailureReason;
			}
		}

		public static event EventHandler<WifiDeviceFileScannerEventArgs> ProcessedFileCountChanged;

		public bool Disconnected { get; private set; }

		[SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public WebdavDevice(string url)
		{
			this.ApplicationId = 0;
			this.deviceUri = new Uri(url);
			this.UniqueId = deviceUri.Host;
			this.Name = deviceUri.Host;
			this.dispatcher = Dispatcher.CurrentDispatcher;
			// The handler is on a static event, so an abort for any device's scanner reaches this
			// instance; the URI prefix check filters it.
			WifiDeviceFileScannerTask2.Aborted += this.WifiDeviceFileScannerTask2_Aborted;
		}

		private void WifiDeviceFileScannerTask2_Aborted(object sender, WifiDeviceFileScannerEventArgs e)
		{
			if (e.RootFolder.AbsoluteUri.StartsWith(DeviceUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
			{
				this.Cancel();
			}
		}

		public void Disconnect()
		{
			// Set before cancelling so that any running chain sees it at its next step and stops.
			this.Disconnected = true;
			this.Cancel();
			this.Browsing = false;
			if (WebdavDevice.FileScannerFinished != null)
			{
				WebdavDevice.FileScannerFinished(this, new WifiDeviceFileScannerEventArgs(this.DeviceUri));
			}

			// Runs later on the library's dispatcher; each drive name is DeviceUri plus the
			// storage name, which is the same form ScanFiles and FileExists use.
			MediaLibraries.DeviceLibrary.BeginInvoke(delegate(MediaLibrary mediaLibrary)
				{
					foreach (Storage driveStorage in this.storages)
					{
						String driveName = this.DeviceUri + driveStorage.Name;
						var drive = mediaLibrary.Entities.Drive.FirstOrDefault(d => d.DriveName == driveName);
						if (drive != null)
						{
							drive.IsConnected = false;
						}
					}

					mediaLibrary.Save(true);
				});
		}

		public void GetDeviceInfo(Uri url, Action<Int64, Int64, Int64, Int64> callback, Action failed)
		{
			// Fails without a request when there is no storage or the first storage already has
			// photo or video counts.
			if (this.Storages.IsNullOrEmpty() || this.Storages[0].PhotoNumber > 0 || this.Storages[0].VideoNumber > 0)
			{
				if (failed != null)
				{
					failed();
				}

				return;
			}

			this.wifiTransferDeviceService.GetDeviceInfo(
				url,
				(name, webdavUrl, id, isIPhone, storage) =>
				{
					// Replaces the first entry. If the list holds more than one storage, the
					// fetched one ends up last rather than first.
					this.Storages.RemoveAt(0);
					this.Storages.Add(storage);
					// Order of arguments is video size, video count, photo size, photo count.
					callback(storage.VideoSize, storage.VideoNumber, storage.PhotoSize, storage.PhotoNumber);
				},
				failed);
		}

		[SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		public void Browse()
		{
			// Returns early only when a browse is running and there are no storages. Otherwise a
			// new chain starts, and First below throws InvalidOperationException on an empty list.
			if (this.Browsing && storages.Count <= 0)
			{
				return;
			}

			this.Browsing = true;
			this.isCanceled = false;
			this.filesToUpdateThumbnail.Clear();
			IList<String> rootKeys = null;
			Uri url = new Uri(this.DeviceServer, this.storages.First().Name);
			IEnumerator<KeyValuePair<string, string>> mapEnumerator = this.map.GetEnumerator();
			Action failed = () =>
		   {
			   this.FileScanCompleted();
		   };
			Action<IDictionary<string, FileItem>, string> succeeded = null;
			// Each call scans the previous folder's items, then requests the next map key; it
			// passes itself as the success callback, so folders are listed one after another.
			succeeded = (items, type) =>
					{
						if (items != null && !String.IsNullOrEmpty(type))
						{
							this.ScanFiles(items, type);
						}

						// The walk simply stops here after the last key or after a cancel or
						// disconnect; only the failure path calls FileScanCompleted.
						if (this.isCanceled || this.Disconnected || !mapEnumerator.MoveNext())
						{
							return;
						}
						// rootKeys is assigned in the root callback before succeeded is first
						// called, so it is set here.
						bool skipMapItem = !rootKeys.Any(key => key.Equals(mapEnumerator.Current.Key, StringComparison.OrdinalIgnoreCase));
						if (skipMapItem)
						{
							// A key that is missing from the root listing is passed on with an
							// empty dictionary, and the walk recurses straight to the next key
							// without a request.
							succeeded(new Dictionary<string, FileItem>(), mapEnumerator.Current.Key);
						}
						else
						{
							this.wifiTransferDeviceService.Browse(url, mapEnumerator.Current.Key, succeeded, failed);
						}
					};

			this.wifiTransferDeviceService.Browse(
				url,
				String.Empty,
				(items, type) =>
				{
					// A root listing with fewer than two entries counts as a failed browse.
					if (items.Count >= 2)
					{
						rootKeys = items.Values.Select(v => v.Name).ToList();
						// Null items only starts the walk; nothing is scanned for the root itself.
						succeeded(null, type);
					}
					else
					{
						failed();
					}
				},
				failed);
		}

		[SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		public void GetThumbnails(IList<FileItem> paths)
		{
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}

			Uri root = new Uri(this.DeviceServer, this.storages.First().Name);
			IEnumerator<FileItem> pathsEnumerator = paths.GetEnumerator();
			IList<FileItem> batch = new List<FileItem>();

			Action<Stream> callback = null;
			callback = (stream) =>
			{
				if (stream != null)
				{
					// An item whose image processing throws still joins the batch, carrying
					// ThumbnailState.Failed.
					this.UpdateThumbnail(pathsEnumerator.Current, stream);
					batch.Add(pathsEnumerator.Current);
				}
				else if (pathsEnumerator.Current != null)
				{
					// The priming call passes null before the enumerator has moved; with a list
					// enumerator Current is then null, so nothing is marked.
					pathsEnumerator.Current.ThumbnailState = ThumbnailState.Failed;
				}

				if (this.isCanceled || this.Disconnected || !pathsEnumerator.MoveNext())
				{
					MediaLibraries.DeviceLibrary.BeginInvoke(delegate(MediaLibrary mediaLibrary)
					{
						if (batch.Count > 0)
						{
							foreach (FileItem item in batch)
							{
								// A library file that already has Succeeded is never downgraded by
								// a later failure.
								if (item.File.ThumbnailState != ThumbnailState.Succeeded)
								{
									item.File.ThumbnailState = item.ThumbnailState;
								}
							}
							mediaLibrary.Save(true);
						}
						this.FileScanCompleted();
					});

					return;
				}

				Uri url = new Uri(root, WebdavDevice.EscapePath(pathsEnumerator.Current.Path));
				// The next request is issued before the batch check, so a flush runs while that
				// request is pending.
				this.wifiTransferDeviceService.GetThumbnail(url, callback, callback);
				if (batch.Count >= WebdavDevice.chunkSize)
				{
					// The full batch is handed to the delegate and replaced, so later additions
					// don't change the list being saved.
					IList<FileItem> items = batch;
					batch = new List<FileItem>();
					MediaLibraries.DeviceLibrary.BeginInvoke(delegate(MediaLibrary mediaLibrary)
					{
						foreach (FileItem item in items)
						{
							if (item.File.ThumbnailState != ThumbnailState.Succeeded)
							{
								item.File.ThumbnailState = item.ThumbnailState;
							}
						}
						mediaLibrary.Save(true);
					});
				}
			};

			callback(null);
		}

		/// <summary>
		/// Uploads the entries in sequence and blocks the caller on the event until the chain ends.
		/// Item2 is the device path resolved against DeviceServer; Item1 and Item3 go to Upload,
		/// and for an iPhone the date sent is DateTime.MinValue.
		/// </summary>
		public void WriteFile(IList<Tuple<string, string, DateTime>> paths, Func<string, long, long, bool> progress)
		{
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}

			ManualResetEvent finish = new ManualResetEvent(false);
			IEnumerator<Tuple<string, string, DateTime>> pathsEnumerator = paths.GetEnumerator();
			Action<bool> callback = null;
			callback = (cancel) =>
			{
				// A true argument from the service, a disconnect or the end of the list stops the
				// chain; isCanceled is not consulted here.
				if (cancel || this.Disconnected || !pathsEnumerator.MoveNext())
				{
					finish.Set();
					return;
				}

				Uri url = new Uri(this.DeviceServer, WebdavDevice.EscapePath(pathsEnumerator.Current.Item2));
				this.wifiTransferDeviceService.Upload(
					url,
					pathsEnumerator.Current.Item1,
					this.IsIPhone ? DateTime.MinValue : pathsEnumerator.Current.Item3,
					callback,
					callback,
					progress);
			};

			callback(false);
			finish.WaitOne();
		}

		[SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		public void ReadFiles(IDictionary<string, string> paths, Func<string, long, long, bool> progress)
		{
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}

			IEnumerator<KeyValuePair<string, string>> filesEnumerator = paths.GetEnumerator();
			while (filesEnumerator.MoveNext())
			{
				Uri url = new Uri(this.DeviceServer, WebdavDevice.EscapePath(filesEnumerator.Current.Key));
				this.wifiTransferDeviceService.Download(url, filesEnumerator.Current.Value, progress);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
		public Boolean DeleteFile(IList<String> paths)
		{
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}

			ManualResetEvent finish = new ManualResetEvent(false);
			Boolean result = true;
			IEnumerator<String> pathsEnumerator = paths.GetEnumerator();
			Action callback = null;
			callback = () =>
				{
					if (!pathsEnumerator.MoveNext())
					{
						finish.Set();
						return;
					}

					Uri url = new Uri(this.DeviceServer, WebdavDevice.EscapePath(pathsEnumerator.Current));
					this.wifiTransferDeviceService.Delete(url, callback, () =>
									{
										result = false;
										callback();
									});
				};

			callback();
			finish.WaitOne();
			return result;
		}

		/// <summary>
		/// Answers synchronously on the library dispatcher. It loads every file record and compares
		/// DriveName + FolderName + FileName + Extension exactly and case-sensitively, so pieces
		/// "D", "F/", "a" and ".jpg" match only "DF/a.jpg".
		/// </summary>
		public Boolean FileExists(String targetPath)
		{
			if (String.IsNullOrEmpty(targetPath))
			{
				return false;
			}
			Boolean isExist = false;
			MediaLibraries.DeviceLibrary.Invoke(
				mediaLibrary => isExist = mediaLibrary.Entities.File.AsEnumerable().Select(
				                                              file =>
				                                              new
				                                              	{
				                                              		file.Drive.DriveName,
				                                              		file.Folder.FolderName,
				                                              		file.FileName,
				                                              		Extenstion = file.Extension
				                                              	})
				                                      .Any(
				                                      	file =>
				                                      	file.DriveName + file.FolderName + file.FileName + file.Extenstion == targetPath),
				DispatcherPriority.Normal);
			return isExist;
		}

		public void Finish()
		{
		}

		public void Cancel()
		{
			this.isCanceled = true;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		private void ScanFiles(IDictionary<string, FileItem> filesToSave, String type)
		{
			if (filesToSave == null)
			{
				return;
			}

			if (this.isCanceled || this.Disconnected)
			{
				return;
			}

			MediaLibraries.DeviceLibrary.BeginInvoke(mediaLibrary =>
			{
				String driveName = String.Concat(this.DeviceUri, filesToSave
					.Select(pair => pair.Value.File)
					.Where(file => file != null)
					.Select(file => file.Drive.DriveName)
					.FirstOrDefault());
				Drive drive;
				if (!String.IsNullOrEmpty(driveName))
				{
					drive = mediaLibrary.Entities.Drive.FirstOrDefault(d => d.DriveName == driveName);
				}
				else
				{
					drive = null;
				}

				if (drive == null)
				{
					IQueryable<Ellemex.Framework.MediaLibrary.File> files;
					if (this.Name.Contains(Constants.Iphone))
					{
						String mediaKind = type;
						if (String.Compare(mediaKind, Constants.Picture, StringComparison.OrdinalIgnoreCase)
							== 0)
						{
							mediaKind = MediaKind.Picture.ToString();
						}

						files = mediaLibrary.Entities.File.AsEnumerable().AsQueryable().Where(file
							=> string.Compare(file.MediaKind.ToString(), mediaKind, StringComparison.OrdinalIgnoreCase) == 0);
					}
					else
					{
						files = mediaLibrary.Entities.File.AsEnumerable().AsQueryable().Where(file => file.Drive.DriveName == driveName);
					}

					IList<Guid> smaFileIds = files.Select(file => file.SMAFileId).ToList();
					foreach (Guid fileId in smaFileIds)
					{
						MediaBuilder.DisconnectFileWithoutSave(fileId, false);
					}
				}

			});
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void UpdateThumbnail(FileItem fileItem, Stream stream)
		{
			try
			{
				// The thumbnail key is the parent folder id plus a name. When ApplicationId is
				// 1103 the item's Name is used; otherwise the file-name part of Path.
				Int64 parentId = fileItem.File.FKFolder;
				MediaObjectId mediaObjectId = null;
				if (this.ApplicationId == 1103)
				{
					mediaObjectId = new MediaObjectId(parentId, fileItem.Name, true);
				}
				else
				{
					mediaObjectId = new MediaObjectId(parentId, Path.GetFileName(fileItem.Path), true);
				}

				Object lastModifiedDate;
				DateTime dateGMT = DateTime.Now;
				if (fileItem.Metadata.TryGetValue("modified_date", out lastModifiedDate))
				{
					dateGMT = (DateTime)lastModifiedDate;
				}

				// The source stream is rewound before each decode because the previous decode
				// moved its position.
				stream.Seek(0, SeekOrigin.Begin);
				Stream fileStream = null;
				using (ImageManager imageManager = new ImageManager(stream))
				{
					imageManager.Apply(new ThumbnailResizeOperation(256));
					fileStream = imageManager.Export(ImageProcessLib.ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPG);
					fileStream.Seek(0, SeekOrigin.Begin);
				}

				// The 256 thumbnail is stored, then a 128 one is made from the same source. Both
				// are JPEG and both are stamped with modified_date, or with the local time now
				// when that key is missing.
				ThumbnailExtractor.PutThumbnailStream(mediaObjectId, ThumbnailSize.Size256x256, dateGMT, fileStream);
				stream.Seek(0, SeekOrigin.Begin);
				Stream fileStreamSmall = null;
				using (ImageManager imageManager = new ImageManager(stream))
				{
					imageManager.Apply(new ThumbnailResizeOperation(128));
					fileStreamSmall = imageManager.Export(ImageProcessLib.ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPG);
					fileStreamSmall.Seek(0, SeekOrigin.Begin);
				}

				ThumbnailExtractor.PutThumbnailStream(mediaObjectId, ThumbnailSize.Size128x128, dateGMT, fileStreamSmall);
				fileItem.ThumbnailState = ThumbnailState.Succeeded;
			}
			catch (Exception ex)
			{
				fileItem.ThumbnailState = ThumbnailState.Failed;
				Trace.TraceError(ex.Message);
			}
		}

		/// <summary>
		/// Copies known metadata keys onto the file record. A value that is not a DateTime, or a
		/// numeric string that won't parse, throws partway through, leaving the earlier fields
		/// already set.
		/// </summary>
		private void UpdateMetadataFrom(IDictionary<string, Object> metadata, Ellemex.Framework.MediaLibrary.File file)
		{
			if (metadata == null || file == null)
			{
				return;
			}

			Object value;
			if (metadata.TryGetValue("modified_date", out value))
			{
				file.FileModificationTime = (DateTime)value;
			}

			if (metadata.TryGetValue("create_date", out value))
			{
				file.FileCreationTime = (DateTime)value;
			}

			// Copied after create_date, so it takes the new creation time when one was given, else
			// the existing one.
			file.ItemCreationTime = file.FileCreationTime;
			if (metadata.TryGetValue("artist", out value))
			{
				file.Artist = value.ToString();
			}

			if (metadata.TryGetValue("album", out value))
			{
				file.Album = value.ToString();
			}

			if (metadata.TryGetValue("genre", out value))
			{
				file.Genre = value.ToString();
			}

			if (metadata.TryGetValue("duration", out value))
			{
				// Duration is in milliseconds: "1500" becomes 1.5 s, which is stored as 15,000,000
				// ticks.
				file.Duration = TimeSpan.FromMilliseconds(Double.Parse(value.ToString(), CultureInfo.InvariantCulture)).Ticks;
			}

			if (metadata.TryGetValue("track", out value))
			{
				file.TrackNumber = Int32.Parse(value.ToString(), CultureInfo.InvariantCulture);
			}

			if (metadata.TryGetValue("year", out value))
			{
				file.ProductionYear = Int32.Parse(value.ToString(), CultureInfo.InvariantCulture);
			}

			if (metadata.TryGetValue("width", out value))
			{
				file.Width = Int32.Parse(value.ToString(), CultureInfo.InvariantCulture);
			}

			if (metadata.TryGetValue("height", out value))
			{
				file.Height = Int32.Parse(value.ToString(), CultureInfo.InvariantCulture);
			}

			if (metadata.TryGetValue("size", out value))
			{
				file.FileSize = Int64.Parse(value.ToString(), CultureInfo.InvariantCulture);
			}

			if (metadata.TryGetValue("title", out value))
			{
				file.Title = value.ToString();
			}

			file.RecordUpdatedTime = DateTime.Now;
		}

		private void FileScanCompleted()
		{
			// Cleared at once, while the event is raised later on the library dispatcher.
			this.Browsing = false;
			MediaLibraries.DeviceLibrary.BeginInvoke(mediaLibrary =>
			{
				if (FileScannerFinished != null)
				{
					FileScannerFinished(this, new WifiDeviceFileScannerEventArgs(this.DeviceUri));
				}
			});
		}

		public static String PathFromApple(String path)
		{
			Uri uri;
			if (!Uri.TryCreate(path, UriKind.Absolute, out uri) || uri.IsFile)
			{
				return path;
			}

			String iDForApple = String.Empty;
			String idLibrary = String.Empty;
			foreach (String param in uri.Query.Replace("?", "").Split(new[] { '&' }))
			{
				String[] pair = param.Split(new[] { '=' });
				if (pair.Length > 1)
				{
					if (pair[0] == "id")
					{
						iDForApple = pair[1];
					}
					else if (pair[0] == "ext")
					{
						idLibrary = pair[1];
					}
				}
			}

			if (String.IsNullOrEmpty(idLibrary))
			{
				return String.Format(CultureInfo.InvariantCulture, "/{0}/{1}/{2}/{3}{4}", uri.Scheme, uri.Host, Path.GetFileNameWithoutExtension(uri.LocalPath), iDForApple, Path.GetExtension(uri.LocalPath));
			}
			else
			{
				return String.Format(CultureInfo.InvariantCulture, "/{0}/{1}/{2}/{3}/{4}{5}", uri.Scheme, uri.Host, Path.GetFileNameWithoutExtension(uri.LocalPath), idLibrary, iDForApple, Path.GetExtension(uri.LocalPath));
			}
		}

		public static String PathToApple(String path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return path;
			}

			String[] pathes = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (pathes.Length == 5)
			{
				var name = pathes[4];
				return String.Format(CultureInfo.InvariantCulture, "{0}://{1}/{2}{3}?id={4}&ext={5}", pathes[0], pathes[1], pathes[2], Path.GetExtension(name), Path.GetFileNameWithoutExtension(name), pathes[3]);
			}
			else if (pathes.Length == 4)
			{
				var name = pathes[3];
				return String.Format(CultureInfo.InvariantCulture, "{0}://{1}/{2}{3}?id={4}", pathes[0], pathes[1], pathes[2], Path.GetExtension(name), Path.GetFileNameWithoutExtension(name));
			}

			return path;
		}

		/// <summary>
		/// Makes backslashes the separator, trims them from the ends, and escapes each segment with
		/// Uri.EscapeDataString: "/DCIM/My Photo.jpg" becomes "DCIM\My%20Photo.jpg". A null path
		/// throws.
		/// </summary>
		private static String EscapePath(String path)
		{
			String escapedPath = path.Replace("/", "\\").Trim(new[] { '\\' });
			Int32 index = 0;
			Int32 delimiterIndex = escapedPath.IndexOf('\\');
			while (index < escapedPath.Length)
			{
				delimiterIndex = escapedPath.IndexOf('\\', index);
				if (delimiterIndex < 0)
				{
					delimiterIndex = escapedPath.Length;
				}

				// An empty segment, as in "a\\\\b", ends the loop and leaves the rest of the path
				// unescaped.
				if (delimiterIndex <= index)
				{
					break;
				}

				String key = escapedPath.Substring(index, delimiterIndex - index);
				String value = Uri.EscapeDataString(key);
				escapedPath = escapedPath.Substring(0, index) + value + escapedPath.Substring(delimiterIndex);
				// Skips past the escaped segment, which may be longer than the original, and its
				// separator.
				index += (value.Length + 1);
			}

			return escapedPath;
		}
	}
}
