namespace Ellemex.Framework.MediaLibrary {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Diagnostics.CodeAnalysis;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
	using System.Runtime.Serialization;
    using System.Text;
    using System.Xml.Serialization;
    using System.Windows.Threading;
    using System.Globalization;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.Configuration;
    using System.Data.Entity.Validation;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts.Configuration.SmmLibrary;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Tag")]
    [Serializable()]
    [GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class Tag : EntityBase {
        private static QueryAdapter1<Entities, TagTypeValue, IQueryable<Tag>> tagTypeQuery;
        private static QueryAdapter2<Entities, int, int, IQueryable<File>> FilesQuery;
        private static QueryAdapter2<Entities, int, int, IQueryable<Tag>> TagsQuery;
        
        private const int queryBlockSize = 1000;
        private long _PKTag;
        private string _TagName;
        private long _TagOccurrence = 0L;

        private long _TagType = 0;
        #region Public Methods
        
        public static IEnumerable<Tag> AddTagsToMediaLibrary(MediaLibrary mediaLibrary, IEnumerable<string> tagNames, TagTypeValue tagType)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (tagNames == null)
                throw new ArgumentException("tagNames list is null");
            
            List<Tag> allTags = new List<Tag>();            
            if (!tagNames.Any()) return allTags;
            if (tagType != TagTypeValue.PhotoFolderTag && tagType != TagTypeValue.VideoFolderTag)
                tagNames = tagNames.Where(tName => IsTagNameValid(tName));
            if (!tagNames.Any()) return allTags;
            
            mediaLibrary.VerifyAccess();
            List<Tag> tagList = new List<Tag>(tagTypeQuery.Invoke(mediaLibrary.Entities, tagType));
            tagList.Sort(TagComparer.Instance);
            bool isAdded = false;
            foreach (string tName in tagNames)
            {
                Tag fakeTag = CreateTag(tName, tagType);
                int index = tagList.BinarySearch(fakeTag, TagComparer.Instance);
                if (index >= 0)
                {
                    allTags.Add(tagList[index]);
                }
                else
                {
                    if (!isAdded) isAdded = true;
					mediaLibrary.Entities.Tag.AddObject(fakeTag);
                    allTags.Add(fakeTag);
                }
            }
            if (isAdded) mediaLibrary.SaveAndStartWriteBack(StartWriteBack.No);
            allTags.OrderBy(tag => tag.PKTag);
            return allTags;
        }
        
        
        public static void AddTagsToFile(MediaLibrary mediaLibrary, File file, IEnumerable<Tag> existingTags)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (file == null)
                throw new ArgumentNullException("file");
            mediaLibrary.VerifyAccess();
            if (FileTag2.AddFileTags(mediaLibrary, new[] { file }, existingTags))
			{
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.No);
                mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
            }
        }
        
        
        public static IEnumerable<Tag> AddTagsToFiles(MediaLibrary mediaLibrary, IEnumerable<File> files, IEnumerable<string> tagNames, TagTypeValue tagType)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            mediaLibrary.VerifyAccess();
            tagNames = tagNames.Distinct();
            IEnumerable<Tag> tags = null;
            if (tagNames != null && tagNames.Any())
                tags = AddTagsToMediaLibrary(mediaLibrary, tagNames, tagType);
            if (files == null) throw new ArgumentException("files list is null or empty");
            if (!files.Any()) return tags;

            bool isWriteBack = FileTag2.AddFileTags(mediaLibrary, files, tags);
            if (isWriteBack)
            {
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.No);
                mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
            }
            return tags;
        }
        
        public static void DeleteTagsFromFiles(MediaLibrary mediaLibrary, IEnumerable<File> files, IEnumerable<Tag> tags)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (files == null) throw new ArgumentException("files list is null or empty");
            if (tags == null) return;
            mediaLibrary.VerifyAccess();
            bool isChanged = FileTag2.DeleteFileTags(mediaLibrary, files, tags);
            if (isChanged)
            {
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.No);
                mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
            }
        }
       
        public static void DeleteTags(MediaLibrary mediaLibrary, IEnumerable<Tag> tags)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (tags == null) return;

			foreach (Tag tag in tags)
			{
				try
				{
					mediaLibrary.Entities.DeleteObject(tag);
				}
				catch (Exception e)
				{
					MHStackTrace.Instance.Trace(e);
				}
			}

            mediaLibrary.SaveAndStartWriteBack(StartWriteBack.No);
            mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
        }
        
        public static IEnumerable<Tag> GetAllTags(MediaLibrary mediaLibrary)
        {
			if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

			var query = from tag in mediaLibrary.Entities.Tag.SelectMany(
                    tag => mediaLibrary.Entities.FileTag2,				  
						  (tag, fileTag2) => new { tag, fileTag2 })
						   where tag.tag.PKTag == tag.fileTag2.PrimaryKey && tag.fileTag2.KeyType == (byte)FileTagType.Tag
						   select new { tag = tag.tag, KeyNumber = tag.fileTag2.KeyNumber };
						
			foreach (var item in query)
			{
                item.tag.TagOccurrence = item.KeyNumber;
				yield return item.tag;
			}
        }
        
        public static string CorrectTagName(string tagName)
        {
            if (tagName == null)
            {
                throw new ArgumentNullException("tagName");
            }
            tagName = tagName.Trim();
            StringBuilder sb = new StringBuilder(tagName);
            int index = 0;
            while (index < sb.Length)
            {
                if (!IsCharValid(sb[index]))
                {
                    sb.Remove(index, 1);
                }
                else
                {
                    index++;
                }
            }
            return sb.ToString();
        }

        public static Tag CreateTag(string tagName, TagTypeValue tagType)
        {
            if (tagType != TagTypeValue.PhotoFolderTag &&
                tagType != TagTypeValue.VideoFolderTag &&
                !IsTagNameValid(tagName))
            {
                throw new ArgumentException("Invalid tag name");
            }
            return new Tag() { TagName = tagName, TagType = (int)tagType };
        }

        public static IEnumerable<File> GetFilesWithTag(MediaLibrary mediaLibrary, long tagKey)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }
            mediaLibrary.VerifyAccess();

            List<File> files = new List<File>();
            int[] fileKeys = FileTag2.GetAllFileKeysOfTag(mediaLibrary.Entities, tagKey);
            if (fileKeys != null && fileKeys.Length != 0)
            BlockQuery(mediaLibrary, fileKeys, FilesQuery, (MediaLibrary library, IQueryable<File> queryFiles) =>
                {
                    files.AddRange(queryFiles);
                });
            return files;
        }

        public static IEnumerable<Tag> GetTagsOfFile(MediaLibrary mediaLibrary, long fileKey)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }
            mediaLibrary.VerifyAccess();

            int[] tagKeys = FileTag2.GetAllTagKeysOfFile(mediaLibrary.Entities, fileKey);
            List<Tag> tags = new List<Tag>();
            if (tagKeys != null && tagKeys.Length != 0)
            BlockQuery(mediaLibrary, tagKeys, TagsQuery, (MediaLibrary library, IQueryable<Tag> queryTags) =>
            {
                tags.AddRange(queryTags);
            });
            return tags;
        }

        public float TagWeight
        {
            get
            {
                int totalOcc = FileTag2.GetTotalOccurrence(Context);
                if (totalOcc > 0) return (float)FileTag2.GetNumberOfFilesForTag(Context, PKTag) / (float)totalOcc;
                else
                {
                    return 0f;
                }
            }
        }

        public TagTypeValue TagTypeValue
        {
            get
            {
                return (TagTypeValue)(this.TagType);
            }
        }        
        
        public static bool UpdateOneFileTag(MediaLibrary mediaLibrary, File file, IEnumerable<string> tagNames, TagTypeValue tagType, StartWriteBack startWriteBack)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");
            if (file == null)
                throw new ArgumentNullException("file");
            if (tagNames == null) tagNames = new List<string>();
            mediaLibrary.VerifyAccess();

            IEnumerable<Tag> newTagsForFile = null;
            if (tagNames.Any())
            {
                newTagsForFile = AddTagsToMediaLibrary(mediaLibrary, tagNames.Distinct(), tagType);
            }
            else
            {
                newTagsForFile = new List<Tag>();
            }
            
            bool isAdd = false;
            bool isDel = false;
            int[] tagKey2s = newTagsForFile.
                      Select(tag => (int)tag.PKTag).
                      OrderBy(pk => pk).
                      ToArray();
            FileTag2 oldFileTag2 = FileTag2.GetFileTag2(mediaLibrary.Entities, file.PKFile, FileTagType.File);
            if (oldFileTag2 == null)
            {
                if (newTagsForFile != null && newTagsForFile.Count() != 0)
                {
                    isAdd = FileTag2.AddFileTags(mediaLibrary, new[] { file }, newTagsForFile);
                }
            }
            else
            {
                int[] tagKeysOrg = FileTag2.GetAllPrimaryKeyFromBinary(oldFileTag2.KeyList, oldFileTag2.KeyNumber);
                int[] tagKeys2Add = GetKeyUnqiue(tagKey2s, tagKeysOrg);
                if (tagKeys2Add != null && tagKeys2Add.Length != 0)
                {
                    isAdd = FileTag2.AddFileTags(mediaLibrary, new int[] { (int)file.PKFile }, tagKeys2Add);
                }

                int[] tagKey2Del = GetKeyUnqiue(tagKeysOrg, tagKey2s);
                IEnumerable<long> tagPrimaryKey2Del = tagKey2Del.Select(key => (long)key);
                tagKey2Del = (from tag in mediaLibrary.Entities.Tag
                          where tag.TagType == (int)tagType 
                          && tagPrimaryKey2Del.Contains(tag.PKTag) 
                          orderby tag.PKTag
                          select tag.PKTag).Select(k => (int)k).ToArray();
                if (tagKey2Del != null
                     && tagKey2Del.Length != 0
                    && FileTag2.DeleteFileTags(mediaLibrary, new int[] { (int)file.PKFile }, tagKey2Del))
                {
                    isDel = true;
                }
            }
            if ((isAdd || isDel))
            {
                mediaLibrary.SaveAndStartWriteBack(startWriteBack);
                //set the folder tags parsed as true;
                if (tagType == TagTypeValue.PhotoFolderTag || tagType == TagTypeValue.VideoFolderTag)
                {
                    if (oldFileTag2 == null)
                        oldFileTag2 = FileTag2.GetFileTag2(mediaLibrary.Entities, file.PKFile, FileTagType.File);
                    if (oldFileTag2 != null && oldFileTag2.IsFolderTagParsed != true)
                    {
                        oldFileTag2.IsFolderTagParsed = true;
                        mediaLibrary.SaveAndStartWriteBack(startWriteBack);
                    }
                }
                
                if (isAdd) mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
                if (isDel) mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
            }
            return (isAdd || isDel);

        }       
        
        public static bool IsTagNameValid(string tagName)
        {
            if (string.IsNullOrEmpty(tagName)
                || tagName.Any(c => !IsCharValid(c))
                || char.GetUnicodeCategory(tagName[0]) == System.Globalization.UnicodeCategory.SpaceSeparator
                || char.GetUnicodeCategory(tagName[tagName.Length - 1]) == System.Globalization.UnicodeCategory.SpaceSeparator)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            string tagString = this.TagName +
                " Occ: " + this.TagOccurrence.ToString(CultureInfo.InvariantCulture) +
                " Type: " + this.TagType.ToString() +
                " PKTag: " + this.PKTag.ToString(CultureInfo.InvariantCulture);
            return tagString;
        }        
        
        public static bool UpdateManyFileTags(MediaLibrary mediaLibrary, IEnumerable<File> files, IEnumerable<IEnumerable<string>> userTagNames, IEnumerable<IEnumerable<string>> folderTagNames, StartWriteBack startWriteBack)
        {
            mediaLibrary.Invoke((ml) =>
                {                    
                    TagTypeValue userTagType = TagTypeValue.UserPhotoTag;
                    TagTypeValue folderTagType = TagTypeValue.PhotoFolderTag;                    
                    if (files != null && files.Count() > 0)
                    {
                        userTagType = files.ElementAt(0).MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo ? TagTypeValue.UserPhotoTag : TagTypeValue.UserVideoTag;
                        folderTagType = files.ElementAt(0).MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo ? TagTypeValue.PhotoFolderTag : TagTypeValue.VideoFolderTag;
                    }

                    bool isUserTagAdded = false;
                    Dictionary<string, Tag> dictUserTag = CreateTags(ml, userTagNames, userTagType, out isUserTagAdded);

                    bool isFolderTagAdded = false;
                    Dictionary<string, Tag> dictFolderTag = CreateTags(ml, folderTagNames, folderTagType, out isFolderTagAdded);

                    if (isUserTagAdded || isFolderTagAdded) ml.Save(true);

                    //generate keys list
                    IEnumerable<long> allFileKeys = files.Select(f => f.PKFile);
                    List<long> allTagKeys = dictUserTag.Values.Select(t => t.PKTag).ToList();
                    allTagKeys.AddRange(dictFolderTag.Values.Select(t => t.PKTag));

                    //query the relavent filetags from database
                    var filetagQuery = (from fileTag2 in ml.Entities.FileTag2
                                        where (allFileKeys.Contains(fileTag2.PrimaryKey) && fileTag2.KeyType == (byte)FileTagType.File)
                                                || (allTagKeys.Contains(fileTag2.PrimaryKey) && fileTag2.KeyType == (byte)FileTagType.Tag)
                                        orderby fileTag2.PrimaryKey
                                        select fileTag2);
                      
                    List<FileTag2> fileTag2sList = filetagQuery.ToList();

                    List<FileTag2> fileTags = fileTag2sList.Where(ft => ft.KeyType == (byte)FileTagType.File).ToList(); //File to Tag
                    List<FileTag2> tagFiles = fileTag2sList.Where(ft => ft.KeyType == (byte)FileTagType.Tag).ToList();//Tag to File                        

                    //enumerate each file
                    IEnumerator<File> fileEnumerator = files.GetEnumerator();
                    IEnumerator<IEnumerable<string>> userTagEnumerator = userTagNames.GetEnumerator();
                    IEnumerator<IEnumerable<string>> folderTagEnumerator = folderTagNames.GetEnumerator();                   
                    

                    List<int> changedFileKeysForDelTagFile = new List<int>();
                    List<int[]> delTagKeysPerFile = new List<int[]>();
                    while (fileEnumerator.MoveNext() && userTagEnumerator.MoveNext() && folderTagEnumerator.MoveNext())
                    {
                        int fileInd = 0;
                        FileTag2 oldFtag = FindFileTag2(fileTags, fileEnumerator.Current.PKFile, out fileInd);

                        //generate new tag keys
                        List<long> tagKeys = GetTagKeys(userTagEnumerator.Current, dictUserTag);
                        tagKeys.AddRange(GetTagKeys(folderTagEnumerator.Current, dictFolderTag));                        
                        int[] newTagKeysForFile = tagKeys.Select(k => (int)k).OrderBy(k => k).ToArray();
                        
                        int[] deltaTagFileKeys = null;   //the file keys need adding for current tagfile

                        //v1:update FileTag
                        //get the new tag key array

                        if (oldFtag == null)//no current file tag
                        {
                            oldFtag = FileTag2.CreateFileTag2(fileEnumerator.Current.PKFile, FileTagType.File, newTagKeysForFile);
                            ml.Entities.FileTag2.AddObject(oldFtag);                            
                        }
                        else
                        {
                            if (oldFtag.KeyNumber > 0)
                            {
                                //get current file tags
                                int[] tagKeysOrg = FileTag2.GetAllPrimaryKeyFromBinary(oldFtag.KeyList, oldFtag.KeyNumber);

                                //handle tagfiles deleted
                                deltaTagFileKeys = GetKeyUnqiue(tagKeysOrg, newTagKeysForFile);
                               //get del tag keys(delta tag keys)
                                 if (deltaTagFileKeys != null && deltaTagFileKeys.Length != 0)
                                 {                                   
                                     changedFileKeysForDelTagFile.Add((int)fileEnumerator.Current.PKFile);
                                     delTagKeysPerFile.Add(deltaTagFileKeys);
                                 }
                            }                            
                             oldFtag.KeyNumber = FileTag2.SetPrimaryKeyList(oldFtag, newTagKeysForFile);                           
                        }

                        //v2:update the TagFile
                        AddFileKeyIntoTags(ml, fileEnumerator.Current.PKFile, userTagEnumerator.Current, tagFiles, dictUserTag);                        
                        AddFileKeyIntoTags(ml, fileEnumerator.Current.PKFile, folderTagEnumerator.Current, tagFiles, dictFolderTag);                                                
                    }                    
                    
                    //Clear tag-file reference
                    if (changedFileKeysForDelTagFile != null && changedFileKeysForDelTagFile.Count != 0)
                    {
                        for (int i = 0; i < changedFileKeysForDelTagFile.Count; i++)
                            RemoveTags(ml, delTagKeysPerFile[i].Select(k => (long)k).ToArray(), new int[] { changedFileKeysForDelTagFile[i] });
                    }                    

                    ml.SaveAndStartWriteBack(startWriteBack);
                });
            mediaLibrary.SimpleIpc.Broadcast(SimpleIpcMessage.OnLibraryTagChanged);
            return true;
        }        
        #endregion

        #region Private Methods
        private static void RemoveTags(MediaLibrary ml, long[] tagKeysDel, int[] fileKeys)
        {            
            if (tagKeysDel == null || !tagKeysDel.Any()) return;
            
             //get current fileTag2s           
                ObjectSet<FileTag2> FileTag2s = ml.Entities.FileTag2;
                Expression<Func<FileTag2, IEnumerable<Tag>>> collectionSelector = fileTag2 => ml.Entities.Tag;
            var query = (from tag in FileTag2s.SelectMany(collectionSelector,
                              (fileTag2, tag) => new { fileTag2 = fileTag2, tag = tag })
                         where tagKeysDel.Contains(tag.tag.PKTag) 
                         && tag.fileTag2.PrimaryKey == tag.tag.PKTag && tag.fileTag2.KeyType == (byte)FileTagType.Tag
                         orderby tag.tag.PKTag
                         select new { Tag = tag.tag, FileTag2 = tag.fileTag2 });
                        
            var tagft2List = query.ToList();
            var oldFileTag2s = tagft2List.Select(tagft => tagft.FileTag2).ToList();
            foreach (var item in tagft2List)
            {                
                long pk = item.Tag.PKTag;
                FileTag2 oldFileTag2 = item.FileTag2;
                int[] oldFileKeys = FileTag2.GetAllPrimaryKeyFromBinary(oldFileTag2.KeyList, oldFileTag2.KeyNumber);
                FileTag2.DeletePrimaryKeys(ref oldFileKeys, fileKeys);
                oldFileTag2.KeyNumber = FileTag2.SetPrimaryKeyList(oldFileTag2, oldFileKeys);
                if (item.FileTag2.KeyNumber == 0)
                {
                    ml.Entities.FileTag2.DeleteObject(item.FileTag2);
                    ml.Entities.Tag.DeleteObject(item.Tag);
                }
            }
        }

        private class FileTag2Comparer : IComparer<FileTag2>
        {
            public static FileTag2Comparer Instance
            {
                get
                {
                    return instance;
                }
            }

            public int Compare(FileTag2 x, FileTag2 y)
            {
                return (int)(x.PrimaryKey - y.PrimaryKey);
            }
            private FileTag2Comparer()
            {
            }

            private static FileTag2Comparer instance = new FileTag2Comparer();
        }
        #region Internal methods

        /// <summary>
        /// Do queries on a list of primary keys in a block.
        /// </summary>
        /// <param name="primaryKeys">primary key-array to query from.</param>
        /// <param name="library">the media library used in the query</param>
        /// <param name="action">handler the block-query has done</param>
        private static void BlockQuery<T, Query>(MediaLibrary library, int[] primaryKeys, Query query, Action<MediaLibrary, T> action, bool useBeginInvoke = false, DispatcherPriority priority = DispatcherPriority.Normal) where Query : QueryAdapter2<Entities, int, int, T>
        {
            if (primaryKeys == null || primaryKeys.Length == 0) return;
            int startIndex = 0;
            for (int index = 1; index <= primaryKeys.Length; index++)
            {
                if (index < primaryKeys.Length)
                {
                    if (primaryKeys[index] - primaryKeys[index - 1] > 1)
                    {
                        if (useBeginInvoke)
                        {
                            KeyValuePair<int, int> range = new KeyValuePair<int, int>(primaryKeys[startIndex], primaryKeys[index - 1]);
                            library.BeginInvoke(priority, range, (mediaLibrary, keyPair) =>
                            {
                                T result = query.Invoke(mediaLibrary.Entities, keyPair.Key, keyPair.Value);
                                action(library, result);
                            });
                        }
                        else
                        {
                            T result = query.Invoke(library.Entities, primaryKeys[startIndex], primaryKeys[index - 1]);
                            action(library, result);
                        }
                        startIndex = index;
                    }
                }
                else //the last position
                {
                    if (useBeginInvoke)
                    {
                        KeyValuePair<int, int> range = new KeyValuePair<int, int>(primaryKeys[startIndex], primaryKeys[index - 1]);
                        library.BeginInvoke(priority, range, (mediaLibrary, keyPair) =>
                        {
                            T result = query.Invoke(mediaLibrary.Entities, keyPair.Key, keyPair.Value);
                            action(library, result);
                        });
                    }
                    else
                    {
                        T result = query.Invoke(library.Entities, primaryKeys[startIndex], primaryKeys[index - 1]);
                        action(library, result);
                    }
                }
            }
        }
        #endregion
        private static int[] empty = new int[0];

        private static int[] GetKeyUnqiue(int[] keys, int[] keysExcluded)
        {
            if (keys == null || keys.Length == 0)
            {
                return empty;
            }
            if (keysExcluded == null || keysExcluded.Length == 0)
            {
                return keys;
            }
            List<int> unique = new List<int>();
            int exEdIndex = 0;
            int index = 0;
            for (; index < keys.Length; index++)
            {
                if (exEdIndex >= keysExcluded.Length)
                {
                    break;
                }
                exEdIndex = Array.BinarySearch(keysExcluded, exEdIndex, keysExcluded.Length - exEdIndex, keys[index]);
                if (exEdIndex >= 0)
                {
                    exEdIndex++;
                    continue;
                }
                exEdIndex = ~exEdIndex;
                unique.Add(keys[index]);
            }
            int tail = keys.Length - index;
            if (tail > 0 && unique.Count != 0 && unique.Last() == keys[index])
            {
                tail--;
                index++;
            }
            int[] result = new int[unique.Count + tail];
            unique.CopyTo(result);
            if (tail > 0) Array.Copy(keys, index, result, unique.Count, tail);
            return result;
        }

        private static bool IsCharValid(char c)
        {
            if (c == TagNamesConvertBase.Splitters[0])
            {
                return false;
            }
            UnicodeCategory category = char.GetUnicodeCategory(c);
            if (category == UnicodeCategory.Control
                || category == UnicodeCategory.Format
                || category == UnicodeCategory.LineSeparator
                || category == UnicodeCategory.OtherNotAssigned
                || category == UnicodeCategory.ParagraphSeparator
                || category == UnicodeCategory.PrivateUse)
            {
                return false;
            }
            return true;
        }

        private static readonly QueryAdapter1<Entities, long, Tag> tagOfKeyQuery = new QueryAdapter1<Entities, long, Tag>(
            (entities, key) => entities.Tag.Where(item => item.PKTag == key).FirstOrDefault());
        private static readonly QueryAdapter1<Entities, string, Tag> tagOfNameQuery = new QueryAdapter1<Entities, string, Tag>(
            (entities, name) => entities.Tag.Where(item => item.TagName == name).FirstOrDefault());
        #endregion

        #region Private Methods
        static Tag()
        {
            tagTypeQuery = new QueryAdapter1<Entities, TagTypeValue, IQueryable<Tag>>((entities, tagType) => entities.Tag.Where(tag => tag.TagType == (int)tagType));
            FilesQuery = new QueryAdapter2<Entities, int, int, IQueryable<File>>((entities, startKey, endKey) => entities.File.Where(file => file.PKFile >= startKey && file.PKFile <= endKey));
            TagsQuery = new QueryAdapter2<Entities, int, int, IQueryable<Tag>>((entities, startKey, endKey) => entities.Tag.Where(tag => tag.PKTag >= startKey && tag.PKTag <= endKey));
        }       
        
        internal static Tag GetTag(Entities context, long keyTag)
        {
            return tagOfKeyQuery.Invoke(context, keyTag);
        }

        internal static Tag GetTag(Entities context, string tagName)
        {
            return tagOfNameQuery.Invoke(context, tagName);
        }

        internal static Ellemex.Framework.SmmContracts.IPropertyKey fileTagKey = 
            PropertyKeyFactory.Create(PredefinedPropertyKey.FileTag);

        private static bool UpdateTags(MediaLibrary mediaLibrary, File file, IObjectMetadata metadata, StartWriteBack startWriteBack)
        {
            bool isWritingBack = false;

            IPropertyKey fileTagKey = Tag.fileTagKey;
            object ret = metadata.GeneralMetadata.TryGetObject(fileTagKey);
            IEnumerable<string> tagNames = null;
            if (ret == null) //no filetag string
            {
                tagNames = new List<string>();
            }
            else
            {
                tagNames = TagNamesConvertBase.Split((string)ret);
            }
            try
            {
                //Group the file into tag
                TagTypeValue tagType = file.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo ?
                    TagTypeValue.UserPhotoTag :
                    TagTypeValue.UserVideoTag;

                isWritingBack = UpdateOneFileTag(mediaLibrary, file, tagNames, tagType, startWriteBack);                
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return isWritingBack;
        }

        internal static bool HandleOneMetadataChange(MediaLibrary mediaLibrary, File file, IObjectMetadata metadata, StartWriteBack startWriteBack)
        {
            if (file == null || metadata == null)
            {
                return false;
            }
            return UpdateTags(mediaLibrary, file, metadata, startWriteBack);
        }

        internal static void OnTagChanged(MediaLibrary library, IEnumerable<Tag> deletedTags)
        {
            FileTag2.DeleteTags(library, deletedTags);
        }

        private static Dictionary<string, Tag> GetTagDict(IEnumerable<IEnumerable<string>> tagNames)
        {
            Dictionary<string, Tag> dict = new Dictionary<string, Tag>();
            foreach (IEnumerable<string> list in tagNames)
            {
                if (list == null) continue;
                foreach(string tName in list){     
                    if (!dict.ContainsKey(tName))
                    {
                        dict.Add(tName, null);
                    }
                }
            }
            return dict;
        }

        private static Dictionary<string, Tag> CreateTags(MediaLibrary mediaLibrary, IEnumerable<IEnumerable<string>> tagNames, TagTypeValue tagType, out bool isAdded)
        {
            //map the tagNames and tag set
            isAdded = false;
            var dict = GetTagDict(tagNames);
            var tNames = dict.Keys;
            var tagQuery = from tag in mediaLibrary.Entities.Tag
                           where tNames.Contains(tag.TagName) && tag.TagType == (int)tagType
                           select tag;
            foreach (var resTag in tagQuery)
            {
                dict[resTag.TagName] = resTag;
            }
            //create tag objects and save them into item
            List<Tag> newTags = new List<Tag>();
            foreach (KeyValuePair<string, Tag> pair in dict)
            {
                if (pair.Value == null)
                {
                    if (!isAdded) isAdded = true;
                    Tag tag = CreateTag(pair.Key, tagType);
                    mediaLibrary.Entities.Tag.AddObject(tag);
                    newTags.Add(tag);
                }
            }
            
            //get the list of tag keys;
            foreach (Tag tag in newTags)
            {
                dict[tag.TagName] = tag;
            }            

            return dict;
        }

        private static FileTag2 FindFileTag2(List<FileTag2> fileTag2s, long primaryKey, out int insertIndex)
        {
            FileTag2 retTag = null;
            FileTag2 temFtag = FileTag2.CreateFileTag2(primaryKey, FileTagType.File, null);
            int index = fileTag2s.BinarySearch(temFtag, FileTag2Comparer.Instance);
            if (index < 0)
            {
                insertIndex = ~index;
            }
            else
            {
                if (index != fileTag2s.Count)
                    retTag = fileTag2s[index];
                insertIndex = index;
            }
            return retTag;
        }

        private static List<long> GetTagKeys(IEnumerable<string> tagNames, Dictionary<string, Tag> dict)
        {
            List<long> keys = new List<long>();
            if (tagNames != null)
            {
                foreach (string tagName in tagNames)
                {
                    Tag t;
                    if (dict.TryGetValue(tagName, out t))
                    {
                        keys.Add(t.PKTag);
                    }
                }
            }
            return keys;
        }
        
        private static void AddFileKeyIntoTags(MediaLibrary ml,
            long fileKey, 
            IEnumerable<string> tagNames,
            List<FileTag2> allFileTag2s,            
            Dictionary<string, Tag> dict)
        {            
            if (tagNames == null) return;
            foreach (string tName in tagNames)
            {
                Tag tag;
                if (!dict.TryGetValue(tName, out tag)) continue;
                
                //query the file tag in tag file                
                int fileInd = 0;
                FileTag2 tagTile = FindFileTag2(allFileTag2s, tag.PKTag, out fileInd);
                if (tagTile == null)//new file here
                {
                    tagTile = FileTag2.CreateFileTag2(tag.PKTag, FileTagType.Tag, new int[] { (int)fileKey });
                    ml.Entities.FileTag2.AddObject(tagTile);
                    if (fileInd >= allFileTag2s.Count)
                        allFileTag2s.Add(tagTile);
                    else
                        allFileTag2s.Insert(fileInd, tagTile);
                }
                else
                {                    
                    int[] tagKeysFileOrg = FileTag2.GetAllPrimaryKeyFromBinary(tagTile.KeyList, tagTile.KeyNumber);
                    FileTag2.AddPrimaryKeys(ref tagKeysFileOrg, new int[] { (int)fileKey });
                    tagTile.KeyNumber = FileTag2.SetPrimaryKeyList(tagTile, tagKeysFileOrg);
                }
            }            
        }
        #endregion

        #region EntityObject Methods
        public static Tag CreateTag(long pKTag, string tagName)
        {
            Tag tag = new Tag();
            tag.PKTag = pKTag;
            tag.TagName = tagName;
            return tag;
        }        
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKTag
        {
            get
            {
                return _PKTag;
            }
            set
            {
                if (_PKTag != value)
                {
                    this.ReportPropertyChanging("PKTag");
                    this._PKTag = StructuralObject.SetValidValue(value, "PKTag");
                    this.ReportPropertyChanged("PKTag");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string TagName
        {
            get
            {
                return _TagName;
            }
            set
            {
                this.ReportPropertyChanging("TagName");
                this._TagName = StructuralObject.SetValidValue(value, false, "TagName");
                this.ReportPropertyChanged("TagName");
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long TagOccurrence
        {
            get
            {
                return _TagOccurrence;
            }
            set
            {
                this.ReportPropertyChanging("TagOccurrence");
                this._TagOccurrence = StructuralObject.SetValidValue(value, "TagOccurrence");
                this.ReportPropertyChanged("TagOccurrence");
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long TagType
        {
            get
            {
                return _TagType;
            }
            set
            {
                this.ReportPropertyChanging("TagType");
                this._TagType = StructuralObject.SetValidValue(value, "TagType");
                this.ReportPropertyChanged("TagType");
            }
        }
        #endregion
    }
    #endregion    
}
