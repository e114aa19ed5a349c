/*
 * Identifier made of a numeric folder id, a base name and a wifi flag. Its string form is
 * "folder:name", with "wifi" in front when the flag is set, and SetId parses that form back.
 * Equality matches folder id and flag exactly and the name ignoring case, while the hash leaves
 * out the flag. ToString, ToUpperString and the two hash properties compute once under a lock on
 * the instance and then return their cache, so later changes through SetId or subclass setters do
 * not update them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Ellemex.Framework.SmmContracts.Com;

namespace Ellemex.Framework.SmmContracts
{
	[ComVisible(true)]
    [Guid("510F0929-2E03-4E7D-9BA6-E6A27B78D576")]
    [ComDefaultInterface(typeof(IMediaObjectId))]
	public class MediaObjectId : IEquatable<IMediaObjectId>, IMediaObjectId
	{
		#region Constructors

		/// <summary>
		/// Leaves FolderId 0 and BaseName null for subclasses or SetId to fill in. ToString and the
		/// hashes need BaseName set first.
		/// </summary>
		public MediaObjectId()
		{
		}

		/// <summary>
		/// Rejects a null name and any name containing ':', since ToString joins on it and SetId
		/// splits on it. For example, (3, "a:b") throws ArgumentException.
		/// </summary>
		public MediaObjectId(Int64 folderId, String baseName)
		{
			if (baseName == null)
			{
				throw new ArgumentException("Base name is null", "baseName");
			}

			if (baseName.Contains(SeparatorCharAsString))
			{
				throw new ArgumentException("Base name contains a colon", "baseName");
			}

			FolderId = folderId;
			BaseName = baseName;
		}

		/// <summary>
		/// Same checks as the two-argument form, and also sets the wifi flag. The flag adds the
		/// "wifi" prefix to the string form and takes part in Equals.
		/// </summary>
		public MediaObjectId(Int64 folderId, String baseName, Boolean isNewWifiDevice)
		{
			if (baseName == null)
			{
				throw new ArgumentException("Base name is null", "baseName");
			}

			if (baseName.Contains(SeparatorCharAsString))
			{
				throw new ArgumentException("Base name contains a colon", "baseName");
			}

			FolderId = folderId;
			BaseName = baseName;
			IsNewWifiDevice = isNewWifiDevice;
		}

		/// <summary>
		/// Internal typed form in which the MediaObjectIdType value becomes the folder id. It
		/// applies the same name checks.
		/// </summary>
		internal MediaObjectId(MediaObjectIdType t, String baseName)
		{
			if (baseName == null)
			{
				throw new ArgumentException("Base name is null", "baseName");
			}

			if (baseName.Contains(SeparatorCharAsString))
			{
				throw new ArgumentException("Base name contains a colon", "baseName");
			}


			FolderId = (Int64)t;
			BaseName = baseName;
		}

		public MediaObjectId(String serializedId)
		{
			SetId(serializedId);
		}

		/// <summary>
		/// Needs exactly two parts around ':'. "12:photo.jpg" gives 12 and "photo.jpg", "-7:x"
		/// gives -7, and "12:" gives an empty name. "12" and "1:a:b" throw ArgumentException, a
		/// non-numeric first part makes Int64.Parse throw, and IsNewWifiDevice is left unchanged.
		/// </summary>
		public void SetId(String serializedId)
		{
			if (String.IsNullOrEmpty(serializedId))
			{
				throw new ArgumentNullException("serializedId");
			}

			String[] parts = serializedId.Split(SeparatorCharAsArray);

			if (parts.Length != 2)
			{
				throw new ArgumentException("Separator not found", "serializedId");
			}

			FolderId = Int64.Parse(parts[0], CultureInfo.InvariantCulture);
			BaseName = parts[1];
		}

        #endregion

        #region Overrides

        // Never changes anymore after one of the constructors was called
        public override string ToString()
        {
            // Built once and kept in mystring; the lock stops two threads from building it at
            // once. For example, folder 12, name "a.jpg" and the flag set give "wifi12:a.jpg".
            lock (this)
            {
                if (mystring == null)
                {
                    StringBuilder builder = new StringBuilder(10 + BaseName.Length);

                    if (IsNewWifiDevice)
                    {
                        builder.Append("wifi");
                    }

                    builder.Append(FolderId);
                    builder.Append(SeparatorChar);
                    builder.Append(BaseName);

                    mystring = builder.ToString();
                }
            }
            return mystring;
        }

        // never changes anymore after one of the constructors was called
        public String ToUpperString()
        {
            // Same layout as ToString, but the name is upper-cased with invariant rules and cached
            // separately; for example, "12:a.jpg" becomes "12:A.JPG". LongHash hashes this form.
            lock (this)
            {
                if (myUpperstring == null)
                {

                    StringBuilder builder = new StringBuilder(10 + BaseName.Length);

                    if (IsNewWifiDevice)
                    {
                        builder.Append("wifi");
                    }

                    builder.Append(FolderId);
                    builder.Append(SeparatorChar);
                    builder.Append(BaseName.ToUpperInvariant());

                    myUpperstring = builder.ToString();
                }
            }
            return myUpperstring;
        }
        #endregion

        #region PublicMembers
			   
		/// <summary>
		/// These change only in constructors, in subclasses or through the public SetId.
		/// </summary>
		public String BaseName { get; protected set; }
		public Int64 FolderId { get; protected set; }
        public Boolean IsNewWifiDevice { get; protected set; }

        /// <summary>
        /// -7 marks ids of Ellemex Connect files.
        /// </summary>
        public bool IsEllemexConnectFileId
        {
            get
            {
                return FolderId == -7;
            }
        }
		#endregion

		#region IEquatable<IMediaObjectId> Members

		/// <summary>
		/// Null gives false. Otherwise folder ids and wifi flags must match and names are compared
		/// ordinally ignoring case, so "A.jpg" and "a.JPG" in folder 3 are equal.
		/// </summary>
		public Boolean Equals(IMediaObjectId other)
		{
			if (Object.ReferenceEquals(other, null))
				return false;

        return (FolderId == other.FolderId &&
            (String.Compare(BaseName, other.BaseName, StringComparison.OrdinalIgnoreCase)
                == 0) && IsNewWifiDevice == other.IsNewWifiDevice);
        }
		#endregion

		#region Overrides (again)
		public override Boolean Equals(Object obj)
		{
			// Any object that isn't an IMediaObjectId becomes null through 'as' and so compares
			// unequal.
			return Equals(obj as IMediaObjectId);
		}

		public override Int32 GetHashCode()
		{
			// Adds the folder id hash to the case-insensitive name hash, which agrees with Equals.
			// Because the flag is left out, ids that differ only by flag share a hash but stay
			// unequal.
			return FolderId.GetHashCode() +
			StringComparer.OrdinalIgnoreCase.GetHashCode(BaseName);
		}
		#endregion

		#region PrivateMembers
		/// <summary>
		/// Feeds Split in SetId and builds SeparatorCharAsString, which the constructors use for
		/// their Contains checks.
		/// </summary>
		private static readonly char[] SeparatorCharAsArray = new char[] { SeparatorChar };

		public static readonly String SeparatorCharAsString = new String(SeparatorCharAsArray);

		/// <summary>
		/// Null means the string has not been built yet.
		/// </summary>
		private String mystring;
        private String myUpperstring;
        /// <summary>
        /// 0 means the hash has not been computed yet.
        /// </summary>
        private Int32 fileStoreDistributionHash;
        private Int64 longHash;
		#endregion


        /// <summary>
        /// Hash over ToString that starts at the string length and then, for each char, computes
        /// hash*33 + c, wrapping on int overflow. For "1:a" (length 3): 3*33+49=148, then
        /// 148*33+58=4942, then 4942*33+97=163183.
        /// </summary>
        public int FileStoreDistributionHash
        {
            get
            {
                lock (this)
                {
                    // A zero cache marks the hash as not computed yet, which is why a computed 0
                    // is turned into 1 below.
                    if (fileStoreDistributionHash == 0)
                    {
                        string bigstring = ToString();
                        int hash = bigstring.Length;
                        foreach (char c in bigstring)
                        {
                            hash = (hash << 5) + hash + c;
                        }
                        if (hash == 0)
                        {
                            hash = 1; // whatever, if we get 0, we'd kill ourselves, too
                        }
                        fileStoreDistributionHash = hash;
                    }

                    return fileStoreDistributionHash;
                }
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long LongHash
        {
            // 64-bit form of the same times-33 hash, run over ToUpperString so names that differ
            // only in case hash the same. For "1:A": 3*33+49=148, then 148*33+58=4942, then
            // 4942*33+65=163151.
            get
            {
                lock (this)
                {
                    if (longHash == 0)
                    {
                        string bigstring = ToUpperString();
                        long hash = bigstring.Length;
                        foreach (char c in bigstring)
                        {
                            hash = (hash << 5) + hash + c;
                        }
                        if (longHash == 0)
                        {
                            longHash = 1; // whatever, if we get 0, we'd kill ourselves, too
                        }
                        longHash = hash;
                    }

                    return longHash;
                }
            }
        }

		/// <summary>
		/// Separator between folder id and name in the string form. Being const, it is ready for
		/// the static arrays above no matter where it is declared.
		/// </summary>
		public const char SeparatorChar = ':';
    }
}
