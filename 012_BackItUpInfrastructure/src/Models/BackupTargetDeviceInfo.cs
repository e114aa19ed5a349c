/*
 * Describes backup destinations for the UI: local or SCSI volumes with size, sector and partition
 * details, and cloud accounts whose names, icons and space figures come from a cloud entity. Cloud
 * targets are built through the static Create methods, which can return null, or through the
 * provider-specific constructors. The WebDAV subclass overrides the connection properties, so
 * ToOnlineServiceInfo and IsEqual read host, user name and password from its wrapped WebDAV cloud
 * instead of the base defaults.
 */
using System;
using System.ComponentModel;
using System.IO;
using BIUCore.Cloud;
using BIUCore.Helper;
using BIUCore.Models;
using BIUCore.Preferences;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Theme;
using BackItUp.NLogger;
using Utilities.Common;
using Utilities.Extensions;
using BIUCore.ShadowCopy;

namespace BackItUp.Infrastructure.Models
{
	[Serializable]
	public class BackupTargetDeviceInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for IsEnabled; a new device starts enabled.
		/// </summary>
		bool isEnabled = true;
		public event PropertyChangedEventHandler PropertyChanged;
		public String SerialNumber { get; set; }
		public Boolean IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				// Only a real change raises PropertyChanged, so assigning the same value again
				// does not notify bound views; the other properties of this type raise no
				// notification at all.
				if (value != this.isEnabled)
				{
					this.isEnabled = value;
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
					}
				}
			}
		}
		public String UsedSpaceString { get; set; }
		public String TotalSpaceString { get; set; }
		public String Text { get; set; }
		public String FreeSpace { get; set; }
		public String ImagePath { get; set; }
		public String HoverImagePath { get; set; }
		public String DriveFormat { get; set; }
		public String VolumeLabel { get; set; }
		public String RootDirectory { get; set; }
		public String DiskNumber { get; set; }
		public Int64 TotalSize { get; set; }
		public Int64 UsedSpace { get; set; }
		public Int64 TotalFreeSpace { get; set; }
		public Int64 StartSector { get; set; }
		public Int64 EndSector { get; set; }
		public DriveType Type { get; set; }
		public String OSImage { get; set; }
		public Int64 BytesPerSector 
		{
			get
			{
				return this._bytesPerSector;
			}
			set
			{
				this._bytesPerSector = value;
			}
		}
		/// <summary>
		/// 512 bytes per sector holds until a caller assigns a different sector size.
		/// </summary>
		private Int64 _bytesPerSector = 512;
		public Boolean IsSupportFitToTarget { get; set; }
		public Boolean IsStoragePool { get; set; }
		public Boolean IsDynamic { get; set; }
		public Boolean IsGPT { get; set; }
		public Boolean IsChecked { get; set; }
		/// <summary>
		/// Text is what list controls show when they fall back to ToString; it is null until set.
		/// </summary>
		public override string ToString()
		{
			return this.Text;
		}

		/// <summary>
		/// Fraction of the device in use, with a floor so small usage still shows: UsedSpace 5 and
		/// TotalSize 1000 give 0.005, which is raised to 0.01, while UsedSpace 0 returns 0 without
		/// dividing.
		/// </summary>
		public double UsedRate
		{
			get
			{
				if (this.UsedSpace == 0)
				{
					return 0d;
				}
				var rate = Convert.ToDouble(this.UsedSpace) / Convert.ToDouble(this.TotalSize);
				if (rate < 0.01)
				{
					return 0.01;
				}
				return rate;
			}
		}
		public String DescriptionForRestore { get; set; }

		/// <summary>
		/// True when the volume's drive letter matches that of the Windows system directory: root
		/// "C:\" against "C:\Windows\system32" compares "C" with "C", ignoring case. An unset or
		/// empty root gives false.
		/// </summary>
		public Boolean IsSystemPartition
		{
			get
			{
				if (RootDirectory.IsNullOrEmpty())
				{
					return false;
				}
				var deviceRootPath = RootDirectory.Substring(0, 1);
				var systemRootPath = Environment.SystemDirectory.Substring(0, 1);
				return string.Equals(deviceRootPath, systemRootPath, StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// Get Whether volume is mapped through windows manager
		/// </summary>
		public Boolean IsMappedThroughWindows { get; set; }

		public Boolean NeedToPurchaseUpgrade { get; set; }
	}

	/// <summary>
	/// SCSI device entry that also records whether the device can be written to.
	/// </summary>
	public class BackupTargetSCSIDeviceInfo : BackupTargetDeviceInfo
	{
		public bool IsWriteable { get; set; }
	}

	public class BackupTargetOnlineDeviceInfo : BackupTargetDeviceInfo
	{
		/// <summary>
		/// Parameterless constructor for subclasses; it leaves the provider fields unset so the
		/// WebDAV subclass can fill them from its own cloud.
		/// </summary>
		protected BackupTargetOnlineDeviceInfo()
		{
		}

		/// <summary>
		/// Maps the cloud provider to an online target, an icon used for both normal and hover
		/// states, and display names. An unlisted provider returns early, leaving OnlineTarget at
		/// its default and the image paths and names null.
		/// </summary>
		public BackupTargetOnlineDeviceInfo(OnlineService.CloudStorageProvider cloudStorageProvider)
		{
			switch (cloudStorageProvider)
			{
				case OnlineService.CloudStorageProvider.AmazonDrive:
					this.OnlineTarget = OnlineTarget.AmazonDrive;
					this.ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_AmazonIcon");
					this.HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_AmazonIcon");
					this.DisplayDriveName = "Amazon Drive";
					this.CloudName = "Amazon Cloud Drive";
					break;

				case OnlineService.CloudStorageProvider.GoogleDrive:
					this.OnlineTarget = OnlineTarget.GoogleDrive;
					this.ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_GoogleDrive64");
					this.HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_GoogleDrive64");
					this.DisplayDriveName = "Google Drive";
					this.CloudName = "Google Drive";
					break;

				case OnlineService.CloudStorageProvider.Microsoft:
					this.OnlineTarget = OnlineTarget.OneDrive;
					this.ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_OneDrive64");
					this.HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_OneDrive64");
					this.DisplayDriveName = "Microsoft OneDrive";
					this.CloudName = "Microsoft OneDrive";
					break;

				default:
					return;
			}
		}
		public OnlineTarget OnlineTarget { get; set; }
		public string CloudName { get; protected set; }

		public bool IsWebDav
		{
			// Whether the target counts as WebDAV is decided by the IsWebDavService extension on
			// OnlineTarget.
			get { return this.OnlineTarget.IsWebDavService(); }
		}


		public BIUCore.Cloud.IMyCloud CloudEntity { get; set; }

		public String DisplayDriveName { get; set; }
		public String DisplayName { get; set; }
		public String Email { get; set; }

		/// <summary>
		/// Get base address of cloud drives service
		/// </summary>
		public virtual Uri BaseAddress
		{
			// The base type has no service address; ToOnlineServiceInfo turns this null into a
			// null absolute URI.
			get { return null; }
		}

		/// <summary>
		/// Get the host name 
		/// </summary>
		public virtual string Host
		{
			get { return string.Empty; }
		}

		public virtual string UserName
		{
			// Base accounts are identified by e-mail; the WebDAV subclass replaces this with the
			// cloud's own user name.
			get { return Email; }
		}

		public virtual string Password
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets or sets custom type badge
		/// </summary>
		public virtual BIUCore.Models.WebDavCustomType WebDavCustomType { get; set; }

		/// <summary>
		/// Two accounts match when CloudHelper.IsSimilarCloudAccount accepts their Text and
		/// OnlineTarget pairs, with Text passed as the e-mail, which Create sets to the account
		/// e-mail. A null argument never matches.
		/// </summary>
		public virtual bool IsEqual(BackupTargetOnlineDeviceInfo deviceInfo)
		{
			if (deviceInfo.IsNull())
			{
				return false;
			}

			var cloud1 = new BIUCore.Cloud.CloudHelper.CloudAccountComparedEntity()
			{
				Email = this.Text,
				OnlineTarget = this.OnlineTarget,
			};

			var cloud2 = new BIUCore.Cloud.CloudHelper.CloudAccountComparedEntity()
			{
				Email = deviceInfo.Text,
				OnlineTarget = deviceInfo.OnlineTarget,
			};

			return BIUCore.Cloud.CloudHelper.IsSimilarCloudAccount(cloud1, cloud2);
		}


		/// <summary>
		/// Builds a device entry from a connected cloud: free space is total minus used, so 10 GB
		/// total and 4 GB used give 6 GB free, and each size is formatted with ToFileSize plus a
		/// localized label. Returns null when the cloud reports no e-mail.
		/// </summary>
		public static BackupTargetOnlineDeviceInfo Create(BIUCore.Cloud.IMyCloud cloud)
		{
			var email = cloud.GetEmail();
			if (cloud == null)
			{
				return null;
			}
			if (String.IsNullOrEmpty(email))
			{
				return null;
			}
			var usedSpace = cloud.GetUsedSpace(false);
			var totalSpace = cloud.GetTotalSpace(false);
			var freeSpace = totalSpace - usedSpace;

			// The localized used-space text carries a [USED_SPACE] placeholder that is replaced
			// with the formatted used byte count.
			var deviceInfo = new BackupTargetOnlineDeviceInfo(cloud.CloudProvider)
			{
				Email = email,
				Text = email,
				TotalSpaceString = totalSpace.ToFileSize() + " " + ResourceProvider.LoadString("IDS_TOTAL_SPACE"),
				FreeSpace = freeSpace.ToFileSize() + " " + ResourceProvider.LoadString("IDS_FREE"),
				UsedSpaceString = ResourceProvider.LoadString("IDS_BACKUP_ONLINE_USEDSPACE").Replace("[USED_SPACE]", usedSpace.ToFileSize()),
				CloudEntity = cloud,
				DisplayName = cloud.GetDisplayname(),

				TotalSize = totalSpace,
				UsedSpace = usedSpace,
			};
			return deviceInfo;
		}

		/// <summary>
		/// Packs connection and space data into an OnlineServiceInfo through the virtual Host,
		/// UserName, Password and BaseAddress, so a WebDAV target supplies its own values; the
		/// custom type is stored by its enum name.
		/// </summary>
		public OnlineServiceInfo ToOnlineServiceInfo()
		{
			var item = new OnlineServiceInfo
			{
				UserName = this.UserName,
				Host = this.Host,
				Password = this.Password,
				RootDirectory = this.RootDirectory,
				BaseAddressAbsoluteUri = this.BaseAddress == null ? null : this.BaseAddress.AbsoluteUri,
				UsedSpace = this.UsedSpace,
				TotalSpace = this.TotalSize,
				WebDavCustomTypeName = this.WebDavCustomType.ToString()
			};
			return item;
		}
	}

	/// <summary>
	/// Cloud target reached over WebDAV, whose connection details are read from the wrapped
	/// IWebDavCloud on each access.
	/// </summary>
	public class BackupTargetWebDavOnlineDeviceInfo : BackupTargetOnlineDeviceInfo
	{
		public BIUCore.Cloud.WebDav.IWebDavCloud WebDavCloud { get; private set; }

		public override Uri BaseAddress
		{
			// Walks from the cloud to its client and then to the client parameters, returning null
			// as soon as any link is missing.
			get { return this.WebDavCloud == null ? null : this.WebDavCloud.WebDavClient == null ? null : this.WebDavCloud.WebDavClient.ClientParams == null ? null : this.WebDavCloud.WebDavClient.ClientParams.BaseAddress; }
		}
		public override string Host
		{
			get { return this.WebDavCloud == null ? null : this.WebDavCloud.HostName; }
		}
		public override string UserName
		{
			get { return this.WebDavCloud == null ? null : this.WebDavCloud.UserName; }
		}
		public override string Password
		{
			get { return this.WebDavCloud == null ? null : this.WebDavCloud.Password; }
		}

		public BackupTargetWebDavOnlineDeviceInfo(BIUCore.Cloud.WebDav.IWebDavCloud webDavCloud)
		{
			// WebDavCloud is assigned first because Host, used below to work out CloudName, reads
			// HostName through it.
			this.WebDavCloud = webDavCloud;
			// A null cloud throws here, so the rest of the constructor can use it directly.
			if (WebDavCloud.IsNull())
			{
				throw new ArgumentNullException("IWebDavCloud could not be NULL");
			}

			this.OnlineTarget = webDavCloud.OnlineTarget;
			this.Email = webDavCloud.UserName;
			this.Text = webDavCloud.UserName;
			this.DisplayName = webDavCloud.CloudName;
			this.DisplayDriveName = webDavCloud.CloudName;
			this.RootDirectory = webDavCloud == null ? null : webDavCloud.RootDirectory;

			this.CloudName = BIUCore.Cloud.CloudHelper.GetCloudNameByOnlineTarget(webDavCloud.OnlineTarget, this.Host);

			//If it is known cloud drive, set corresponding icon
			switch (webDavCloud.OnlineTarget)
			{
				// Known hosted WebDAV services get their own icon; any other target falls to the
				// default branch, which picks an icon by custom server type, with a generic WebDAV
				// icon as the last choice.
				case global::BIUCore.Models.OnlineTarget.PCloud:
					ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_pCloud64");
					HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_pCloud64");
					break;

				case global::BIUCore.Models.OnlineTarget.Qloud:
					ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_Qloud64");
					HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_Qloud64");
					break;

				case global::BIUCore.Models.OnlineTarget.Magenta:
					ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_MagentaCLOUD64");
					HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_MagentaCLOUD64");
					break;

				case global::BIUCore.Models.OnlineTarget.Hidrive:
					ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_HiDrive64");
					HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_HiDrive64");
					break;

				case global::BIUCore.Models.OnlineTarget.OneAndOne:
					ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_1And164");
					HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_1And164");
					break;

				default:
					{
						switch (webDavCloud.WebDavCustomType)
						{
							case global::BIUCore.Models.WebDavCustomType.OwnCloud:
								ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_OwnCloud64");
								HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_OwnCloud64");
								break;

							case global::BIUCore.Models.WebDavCustomType.Nextcloud:
								ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_NextCloud64");
								HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_NextCloud64");
								break;

							default:
								ImagePath = (string)ResourceProvider.LoadResource("IMG_Path_WebDav_Custom64");
								HoverImagePath = (string)ResourceProvider.LoadResource("IMG_Path_WebDav_Custom64");
								break;
						}
					}
					break;
			}

			// Space figures are fetched from the cloud during construction, so building this
			// object calls into the cloud.
			this.UsedSpace = webDavCloud.GetUsedSpace(true);
			this.TotalSize = webDavCloud.GetTotalSpace(true);

			this.WebDavCustomType = this.WebDavCloud.IsNull() ? global::BIUCore.Models.WebDavCustomType.Unknown : WebDavCloud.WebDavCustomType;
		}

		/// <summary>
		/// Matches on host ignoring case, on user name with case, and on the same online target; a
		/// null argument never matches. Unlike the base, the e-mail in Text is not compared.
		/// </summary>
		public override bool IsEqual(BackupTargetOnlineDeviceInfo deviceInfo)
		{
			if (deviceInfo.IsNull())
			{
				return false;
			}

			return string.Compare(this.Host, deviceInfo.Host, true) == 0 && string.Compare(this.UserName, deviceInfo.UserName) == 0 && this.OnlineTarget == deviceInfo.OnlineTarget;
		}

		/// <summary>
		/// Returns null for a null cloud instead of letting the constructor throw.
		/// </summary>
		public static BackupTargetWebDavOnlineDeviceInfo Create(BIUCore.Cloud.WebDav.IWebDavCloud webDavCloud)
		{
			if (!webDavCloud.IsNull())
			{
				return new BackupTargetWebDavOnlineDeviceInfo(webDavCloud);
			}
			return null;
		}
	}
}
