/*
 * Contract for a metadata store that reads, stores, renames, moves and deletes metadata addressed
 * by media path or object id. It lets callers pull changes by index ranges. Members tagged
 * SmmNoComMethod are skipped when COM bindings are generated, and the flagged StoreMetadata
 * overload is hidden from COM directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ellemex.Framework.SmmContracts.Com;

namespace Ellemex.Framework.SmmContracts
{
    public interface IGlobalMetadataProvider
    {
		/// <summary>
		/// When mode is left out, GmdsUpdate.Immediate is used; it has the same value, 0, as
		/// Normal.
		/// </summary>
		IObjectMetadata GetMetadata(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate);
		/// <summary>
		/// Batch form of GetMetadata that takes sequences of paths and last-change times in place
		/// of single values; it is left out of COM.
		/// </summary>
		[SmmNoComMethod]
		IEnumerable<IObjectMetadata> GetManyMetadata(IEnumerable<IMediaPath> mediaPaths, IEnumerable<IPropertyKey> keySet, IEnumerable<DateTime> lastChangeTimes, GmdsUpdate mode);

        /// <summary>
        /// Offline lookups come in two forms, one addressed by media path and one by object id.
        /// </summary>
        IObjectMetadata GetMetadataForOfflineFile(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet);

        IObjectMetadata GetMetadataForOfflineFile(MediaObjectId objectId, IEnumerable<IPropertyKey> keySet);

		/// <summary>
		/// Takes an untyped data receiver, so it stays .NET-only. GetRequiredMetadata and
		/// AssignMetadata below work with the same receiver type.
		/// </summary>
		[SmmNoComMethod]
		IObjectMetadata AdvancedGetMetadata(IMediaPath mediaPath, Object dataReceiver, DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate);

		[SmmNoComMethod]
		IEnumerable<IPropertyKey> GetRequiredMetadata(Type typeOfDataReceiver);

		[SmmNoComMethod]
		void AssignMetadata(IObjectMetadata objectMetadata, Object dataReceiver);

		[SmmNoComMethod]
		void AddAdder(IMetadataAdder adder);

		void ForceGmdsUpdate();

		[SmmNoComMethod]
		IEnumerable<long> GetChangeIndexes();

		[SmmNoComMethod]
		void ClearChangeIndexes();

		/// <summary>
		/// This path-based overload has no store options and stays COM-visible. The id-based
		/// overload below takes GmdpStoreOptions flags and is hidden from COM.
		/// </summary>
		long StoreMetadata(IMediaPath mediaPath, IPropertyContainer propertiesToStore, DateTime lastChangeTime);
		[ComVisible(false)]
		long StoreMetadata(MediaObjectId mediaObjectId, IPropertyContainer propertiesToStore, DateTime lastChangeTime, GmdpStoreOptions flags);
		long StoreMetadataForOfflineFile(MediaObjectId mediaObjectId, IPropertyContainer propertiesToStore);
		long Rename(IMediaPath oldPath, IMediaPath newPath);
		long Move(IMediaPath oldPath, IMediaPath newPath);
		long Delete(IMediaPath mediaPath);
		IEnumerable<long> DeleteRange(IEnumerable<IMediaPath> mediaPaths);
		void DeleteVolume(IMediaPath pathVolume, IEnumerable<MediaObjectId> mediaObjectIds);
		bool LicenseHasChanged();

		long LastChangeMetadataIndex { get; }
        /// <summary>
        /// The start and end indexes select a window of change records. LastChangeMetadataIndex
        /// gives the newest index to read up to.
        /// </summary>
        IEnumerable<KeyValuePair<object, IObjectMetadata>> GetChangedMetadata(long start, long end, IEnumerable<IPropertyKey> keySet, IEnumerable<IMetadataParameter> parameters);
		IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end);
		IEnumerable<IMovedFileInfo> GetMovedMediaFiles(long start, long end, IEnumerable<IMetadataParameter> parameters);

		/// <summary>
		/// Separate index used for path mapping changes, such as renames and moves.
		/// </summary>
		long LastChangePathMapperIndex { get; }

        String GetConfiguration(String key);
        void SetConfiguration(String key, String value);
    
		/// <summary>
		/// Stores many objects in one call. Each id maps to a pair of properties and last-change
		/// time, and one long comes back per store.
		/// </summary>
		[SmmNoComMethod]
		IEnumerable<long> StoreMetadataBatch(IDictionary<MediaObjectId, Tuple<IPropertyContainer, DateTime>> metadataContainer, GmdpStoreOptions storeOptions);

		[SmmNoComMethod]
		IEnumerable<IObjectMetadata> GetManyMetadata(IEnumerable<MediaObjectId> mediaObjectIds, IEnumerable<IPropertyKey> keySet, IEnumerable<DateTime> lastChangeTimes);
		/// <summary>
		/// Removes only the listed property keys for one object, under the same store options used
		/// by StoreMetadata.
		/// </summary>
		long DeleteMetadataProperties(MediaObjectId mediaObjectId, IEnumerable<IPropertyKey> propertiesToDelete, DateTime lastChangeTime, GmdpStoreOptions options);
	}
}
