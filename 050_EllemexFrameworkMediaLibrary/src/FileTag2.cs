using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Data.Common;
using System.Data.Entity.Core.Objects.DataClasses;
using MediaHome.Contracts;
using System.Linq.Expressions;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
	[Serializable]
	[EdmEntityTypeAttribute(NamespaceName = "Model", Name = "FileTag2")]
	[DataContractAttribute(IsReference = true)]
	[GeneratedCode("EdmxTool", "1.0.0.0")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Need all item type as argument in AddFileTags.")]
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Need all item type as argument in AddFileTags.")]
	public class FileTag2 : EntityBase
	{
		private int _KeyNumber = 0;
		private bool _IsUserTagParsed = false;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMemberAttribute]
		public int KeyNumber
		{
			get
			{
				return _KeyNumber;
			}
			set
			{
				ReportPropertyChanging("KeyNumber");
				_KeyNumber = StructuralObject.SetValidValue(value, "KeyNumber");
				ReportPropertyChanged("KeyNumber");
			}
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMemberAttribute]
		public bool IsUserTagParsed
		{
			get
			{
				return _IsUserTagParsed;
			}
			set
			{
				ReportPropertyChanging("IsUserTagParsed");
				_IsUserTagParsed = StructuralObject.SetValidValue(value, "IsUserTagParsed");
				ReportPropertyChanged("IsUserTagParsed");
			}
		}

		static QueryAdapter2<Entities, int, int, IQueryable<FileTag2>> FilesQuery;
		static QueryAdapter2<Entities, int, int, IQueryable<FileTag2>> TagsQuery;
		static QueryAdapter2<Entities, int, int, IQueryable<File>> NotWritingFilesQuery;
		static QueryAdapter3<Entities, int, int, byte, IQueryable<FileTag2>> FileTags2Query;
		const int queryBlockSize = 1024;
		static QueryAdapter2<Entities, long, FileTagType, IQueryable<int>> keyNumberQuery;

		private long _PKFileTag;
		private long _PrimaryKey;
		private byte _KeyType;
		private bool? _IsFolderTagParsed;
		private byte[] _KeyList;

		private static void AddFileTagsLowLevel(DbConnection connection, long key, byte[] keyKist, byte keyType)
		{
			using (DbCommand command = connection.CreateCommand())
			{
				command.CommandText = string.Format(CultureInfo.InvariantCulture, "INSERT INTO FileTag2 (PrimaryKey, KeyType, KeyNumber, KeyList) VALUES ({0}, {1}, {2}, ?)", key, keyType, keyKist.Length / Marshal.SizeOf(typeof(Int32)));
				DbParameter para = command.CreateParameter();
				para.ParameterName = "KeyList";
				para.DbType = System.Data.DbType.Binary;
				para.Value = keyKist;
				command.Parameters.Add(para);
				command.ExecuteNonQuery();
			}
		}
		private static void AddFileTagsLowLevel(DbConnection connection, long key, List<byte> keyKist, byte keyType)
		{
			AddFileTagsLowLevel(connection, key, keyKist.ToArray(), keyType);
		}
		private static void AddFileTagsLowLevel(DbConnection connection, long key, List<int> keyKist, byte keyType)
		{
			AddFileTagsLowLevel(connection, key, GetBinaryFromkeyList(keyKist.ToArray()), keyType);
		}

		internal static void UpgradeFromOldFileTag(DbConnection connection)
		{
			SortedList<int, List<int>> tagkeyListLow = new SortedList<int, List<int>>();
			using (DbTransaction trans = connection.BeginTransaction())
			{
				string query = "SELECT FKFile,FKTag FROM FileTag ORDER BY FKFile, FKTag";
				using (DbCommand command2 = connection.CreateCommand())
				{
					command2.CommandText = query;
					using (DbDataReader reader = command2.ExecuteReader())
					{
						List<byte> fileKeyList = new List<byte>();
						int curFileKey = 0;
						if (reader.Read())
						{
							curFileKey = (int)reader.GetInt64(0);
							do
							{
								int fileKey = (int)reader.GetInt64(0);
								int tagKey = (int)reader.GetInt64(1);
								List<int> eachTagList = null;
								if (!tagkeyListLow.TryGetValue(tagKey, out eachTagList))
								{
									eachTagList = new List<int>();
									eachTagList.Add(fileKey);
									tagkeyListLow.Add(tagKey, eachTagList);
								}
								else
									eachTagList.Add(fileKey);
								if (fileKey == curFileKey)
									fileKeyList.AddRange(BitConverter.GetBytes(tagKey));
								else
								{
									AddFileTagsLowLevel(connection, curFileKey, fileKeyList, (byte)FileTagType.File);
									curFileKey = fileKey;
									fileKeyList.Clear();
									fileKeyList.AddRange(BitConverter.GetBytes(tagKey));
								}
							} while (reader.Read());
						}
						if (fileKeyList.Count != 0)
							AddFileTagsLowLevel(connection, curFileKey, fileKeyList, (byte)FileTagType.File);
					}
					foreach (KeyValuePair<int, List<int>> pair in tagkeyListLow)
					{
						pair.Value.Sort();
						AddFileTagsLowLevel(connection, pair.Key, pair.Value, (byte)FileTagType.Tag);
					}
				}

				using (DbCommand command3 = connection.CreateCommand())
				{
					command3.CommandText = "DROP TABLE FileTag";
					command3.ExecuteNonQuery();
				}
				trans.Commit();
			}
		}

		private static byte[] GetBinaryFromkeyList(Int32[] pkList)
		{
			int byteNumber = pkList.Length * Marshal.SizeOf(typeof(Int32));
			byte[] keyBuffer = new byte[byteNumber];
			Buffer.BlockCopy(pkList, 0, keyBuffer, 0, byteNumber);
			return keyBuffer;
		}

		internal static int SetPrimaryKeyList(FileTag2 fileTag2, Int32[] pkList)
		{
			if (pkList != null)
			{
				fileTag2.KeyList = GetBinaryFromkeyList(pkList);
				return pkList.Length;
			}
			else
			{
				fileTag2.KeyList = null;
				return 0;
			}
		}

		internal static FileTag2 CreateFileTag2(long primaryKey, FileTagType type, Int32[] pkList)
		{
			FileTag2 taginfo = new FileTag2();
			taginfo.PrimaryKey = primaryKey;
			taginfo.KeyType = (byte)type;
			if (type == FileTagType.File)
				taginfo.IsFolderTagParsed = false;
			taginfo.KeyNumber = SetPrimaryKeyList(taginfo, pkList);
			return taginfo;
		}

		internal static bool AddPrimaryKeys(ref Int32[] primaryKeys, Int32[] addingKeys)
		{
			bool ret = false;
			if (addingKeys != null && addingKeys.Length != 0)
			{
				if (primaryKeys == null || primaryKeys.Length == 0)
				{
					primaryKeys = new int[addingKeys.Length];
					Array.Copy(addingKeys, primaryKeys, addingKeys.Length);
				}//insert help:
				else
				{
					List<KeyValuePair<Int32, Int32>> insertPair = new List<KeyValuePair<int, int>>();
					int count = primaryKeys.Length;
					Int32 formerStart = count;
					Int32 index, addingIndex;
					for (addingIndex = addingKeys.Length - 1; addingIndex >= 0; --addingIndex)
					{
						index = Array.BinarySearch(primaryKeys, 0, formerStart, addingKeys[addingIndex]);
						if (index >= 0) //already included;
							continue;
						index = ~index;
						insertPair.Add(new KeyValuePair<int, int>(index, addingKeys[addingIndex]));
						formerStart = index;
					}//end of for int addingIndex
					int inserted = insertPair.Count();
					if (inserted == 0)
						return ret;
					Array.Resize(ref primaryKeys, count + inserted);
					formerStart = count;
					int insertIndex;
					for (int insertedIdx = 0; insertedIdx < inserted; ++insertedIdx)
					{
						insertIndex = insertPair[insertedIdx].Key;
						if (insertIndex != formerStart) //not continuous..
						{
							Array.Copy(primaryKeys, insertIndex, primaryKeys, insertIndex + inserted - insertedIdx, formerStart - insertIndex);
						}
						primaryKeys[insertIndex + inserted - insertedIdx - 1] = insertPair[insertedIdx].Value;
						formerStart = insertIndex;
					}
				}
				ret = true;
			}
			return ret;
		}

		internal static bool DeletePrimaryKeys(ref Int32[] primaryKeys, Int32[] deletingKeys)
		{
			bool ret = false;
			if (primaryKeys == null || primaryKeys.Length == 0)
			{
				return ret;
			}
			if (deletingKeys != null && deletingKeys.Length != 0)
			{
				Int32 index, delIndex;
				Int32 startIndex = 0;
				Int32 count = primaryKeys.Length;
				List<Int32> findIndexList = new List<Int32>();
				for (delIndex = 0; delIndex < deletingKeys.Length; ++delIndex)
				{
					index = Array.BinarySearch(primaryKeys, startIndex, count, deletingKeys[delIndex]);
					if (index < 0) //not included;
					{
						index = ~index;
						if (index == primaryKeys.Length) //not found;
						{
							break;
						}
						startIndex = index;
						count = primaryKeys.Length - index;
						continue;
					}
					else //already included, should be delete;
					{
						findIndexList.Add(index);
						count = primaryKeys.Length - index - 1;
						startIndex = index + 1;
					}
				}
				int findCount = findIndexList.Count();
				if (findCount == 0)
					return ret;
				ret = true;
				int[] newPkList = new int[primaryKeys.Length - findCount];
				int preIdx = 0;
				Array.Copy(primaryKeys, 0, newPkList, 0, findIndexList[preIdx]);
				do
				{
					Int32 startIdx = findIndexList[preIdx];
					++preIdx;
					int endIdx = primaryKeys.Length;
					if (preIdx < findCount)
						endIdx = findIndexList[preIdx];
					Array.Copy(primaryKeys, startIdx + 1, newPkList, startIdx - preIdx + 1, endIdx - startIdx - 1);
				} while (preIdx < findCount);
				primaryKeys = newPkList;
			}
			return ret;
		}

		private static bool AddHelp(Entities context, int startIndex, int endIndex, Int32[] primaryKeys, Int32[] keyList, FileTagType type, SortedList<Int32, Int32[]> changedEntry = null)
		{
			bool changed = false;
			IQueryable<FileTag2> fileTag2List = FileTags2Query.Invoke(context, primaryKeys[startIndex], primaryKeys[endIndex], (byte)type);
			IEnumerator<FileTag2> enumerator = null;
			if (fileTag2List != null && fileTag2List.Any())
			{
				enumerator = fileTag2List.GetEnumerator();
				enumerator.MoveNext();
			}
			//else : don't have the file tag item in db.
			Int32 curKeyIndex = startIndex;
			while(curKeyIndex <= endIndex)
			{
				if (enumerator == null) //No tag in db
				{
					if (!changed)
						changed = true;
					FileTag2 taginfo = CreateFileTag2(primaryKeys[curKeyIndex], type, keyList);
					context.AddToFileTag2(taginfo);
					if (changedEntry != null && !changedEntry.ContainsKey((int)taginfo.PrimaryKey))
					{
						changedEntry.Add((int)taginfo.PrimaryKey, keyList);
					}
					++curKeyIndex;
					continue;
				}
				FileTag2 entry = enumerator.Current;
				if (entry.PrimaryKey == primaryKeys[curKeyIndex])
				{
					Int32[] currentKeys = GetAllPrimaryKeyFromBinary(entry.KeyList, entry.KeyNumber);
					if (AddPrimaryKeys(ref currentKeys, keyList))
					{
						if (!changed)
							changed = true;
						SetPrimaryKeyList(entry, currentKeys);
						entry.KeyNumber = currentKeys.Length;
						if (changedEntry != null && !changedEntry.ContainsKey((int)entry.PrimaryKey))
						{
							changedEntry.Add((int)entry.PrimaryKey, currentKeys);
						}
					}
					if (!enumerator.MoveNext())
					{
						enumerator = null;
					}
					++curKeyIndex;
				} //exist the file / tag Key.
				else if (entry.PrimaryKey < primaryKeys[curKeyIndex])
				{
					//not in db, try another entry in db.
					if (!enumerator.MoveNext())
					{
						enumerator = null;
					}
				}
				else //entry.PrimaryKey > key
				{
					//not in db, create it.
					if (!changed)
						changed = true;
					FileTag2 taginfo = CreateFileTag2(primaryKeys[curKeyIndex], type, keyList);
					context.AddToFileTag2(taginfo);
					if (changedEntry != null && !changedEntry.ContainsKey((int)taginfo.PrimaryKey))
					{
						changedEntry.Add((int)taginfo.PrimaryKey, keyList);
					}
					++curKeyIndex;
				}
			}//end of while
			return changed;
		}


		private static void ReoprtTagKeyListChangedAsync(MediaLibrary library, SortedList<int, Int32[]> changedEntry)
		{
			if (changedEntry != null && changedEntry.Any())
			{
				library.BeginInvoke(() => library.ReportTagkeyListChanged(new TagKeyListChangedEventArgs(changedEntry)));
			}
		}

		private static bool AddKeysHelp(MediaLibrary library, Int32[] primaryKeys, Int32[] keyList, FileTagType keyType, SortedList<Int32, Int32[]> changedEntry = null)
		{
			bool changed = false;
			int startIndex = 0;
			int index = 0;
			do
			{
				++index;
				if (index >= primaryKeys.Length) //finish;
				{
					if (AddHelp(library.Entities, startIndex, index - 1, primaryKeys, keyList, keyType, changedEntry) && !changed)
					{ changed = true; }
					break;
				}
				else if ((primaryKeys[index] - primaryKeys[index - 1] > 1) || (index - startIndex > queryBlockSize)) //break or over query block size;
				{
					if (AddHelp(library.Entities, startIndex, index - 1, primaryKeys, keyList, keyType, changedEntry) && !changed)
					{ changed = true; }
					startIndex = index;
					continue;
				}
			} while (index < primaryKeys.Length);
			return changed;
		}

		internal static bool AddFileTags(MediaLibrary library, IEnumerable<File> files, IEnumerable<Tag> tags)
		{
			var orderedFiles = files.OrderBy(f => f.PKFile);
			Int32[] pkFiles = orderedFiles.Select(f => (Int32)f.PKFile).ToArray();
			Int32[] pkTags = null;
			if (tags != null && tags.Any())
			{
				var orderedTags = tags.OrderBy(t => t.PKTag);
				pkTags = orderedTags.Select(t => (Int32)t.PKTag).ToArray();
			}
			return AddFileTags(library, pkFiles, pkTags);
		}

		internal static bool AddFileTags(MediaLibrary library, Int32[] pkFiles, Int32[] pkTags)
		{
			bool changed = false;
			if (AddKeysHelp(library, pkFiles, pkTags, FileTagType.File) && !changed)
			{ changed = true; }
			SortedList<int, Int32[]> changedEntry = new SortedList<int, int[]>();
			if (pkTags != null && pkTags.Length != 0)
			{
				if (AddKeysHelp(library, pkTags, pkFiles, FileTagType.Tag, changedEntry) && !changed)
					changed = true;
			}
			ReoprtTagKeyListChangedAsync(library, changedEntry);
			
			return changed;
		}

		internal static void BlockQuery(MediaLibrary library, Int32[] primaryKeys, Int32[] keyList, FileTagType keyType, Action<IQueryable<FileTag2>, int[]> action)
		{
			int startIndex = 0;
			int index = 0;
			while (index < primaryKeys.Length)
			{
				++index;
				if (index >= primaryKeys.Length) //finish;
				{
					var tempResult = FileTags2Query.Invoke(library.Entities, primaryKeys[startIndex], primaryKeys[index - 1], (byte)keyType);
					action(tempResult, keyList);
					break;
				}
				else if ((primaryKeys[index] - primaryKeys[index - 1] > 1) || (index - startIndex > queryBlockSize)) //break or over query block size;
				{
					var tempResult = FileTags2Query.Invoke(library.Entities, primaryKeys[startIndex], primaryKeys[index - 1], (byte)keyType);
					action(tempResult, keyList);
					startIndex = index;
					continue;
				}
			}
		}

		private static bool DeleteKeyList(FileTag2 fileTag, Int32[] delKeyList, SortedList<Int32, Int32[]> changedList = null)
		{
			bool changed = false;
			Int32[] all = GetAllPrimaryKeyFromBinary(fileTag.KeyList, fileTag.KeyNumber);
			if (DeletePrimaryKeys(ref all, delKeyList))
			{
				if (changedList != null)
				{
					changedList.Add((int)fileTag.PrimaryKey, all);
				}
				SetPrimaryKeyList(fileTag, all);
				fileTag.KeyNumber = all.Length;
				changed = true;
			}
			return changed;
		}

		class QueryAsycParameter<T>
		{
			public QueryAsycParameter()
			{
				ResultList = new List<T>();
			}
			public Int32[] PrimaryKeys { get; set; }
			public Int32 StartIndex { get; set; }
			public List<T> ResultList { get; set; }
			public int MaxNumber { get; set; }
			public QueryAdapter2<Entities, int, int, IQueryable<T>> Query { get; set; }
			public Action<MediaLibrary, QueryAsycParameter<T>> Action { get; set; }
			public Int32[] KeyList { get; set; }
		}

		private static void QueryAsync<T>(MediaLibrary library, QueryAsycParameter<T> queryParameter)
		{
			library.BeginAysncInvoke();
			library.BeginInvoke((Action<MediaLibrary>)((mediaLibrary) =>
				{
					try
					{
						int index = queryParameter.StartIndex;
						do
						{
							++index;
							if (index >= queryParameter.PrimaryKeys.Length) //finish;
							{
								if (queryParameter.Query != null)
								{
									IQueryable<T> tempResult = queryParameter.Query.Invoke(mediaLibrary.Entities, queryParameter.PrimaryKeys[queryParameter.StartIndex], queryParameter.PrimaryKeys[index - 1]);
									queryParameter.ResultList.AddRange(tempResult);
									if (queryParameter.Action != null)
									{
										queryParameter.Action(mediaLibrary, queryParameter);
										queryParameter.ResultList.Clear();
									}
								}
								break;
							}
							else if ((queryParameter.PrimaryKeys[index] - queryParameter.PrimaryKeys[index - 1] > 1) 
								|| (index - queryParameter.StartIndex > queryBlockSize)) //break or over query block size;
							{
								IQueryable<T> tempResult = queryParameter.Query.Invoke(mediaLibrary.Entities, queryParameter.PrimaryKeys[queryParameter.StartIndex], queryParameter.PrimaryKeys[index - 1]);
								queryParameter.ResultList.AddRange(tempResult);
								if (queryParameter.ResultList.Count > queryParameter.MaxNumber)
								{
									if (queryParameter.Action != null)
										queryParameter.Action(mediaLibrary, queryParameter);
									queryParameter.ResultList.Clear();
								}
								queryParameter.StartIndex = index;
								QueryAsync<T>(mediaLibrary, queryParameter);
								break;
							}
						} while (index < queryParameter.PrimaryKeys.Length);
					}
					finally
					{
						library.EndAysncInvoke();
					}
				}));
		}
        static void TriggerTagWriteBack(MediaLibrary library, Int32[] keyList)
        {
            if (keyList == null || keyList.Length == 0) return;
            var parameters = new QueryAsycParameter<File> {
                PrimaryKeys = keyList,
                StartIndex = 0,
                MaxNumber = 200,
                Query = NotWritingFilesQuery,
                Action = TriggerEntry};
            QueryAsync(library, parameters);
        }

        private static void TriggerEntry(MediaLibrary library, QueryAsycParameter<File> queryParameter)
        {
            foreach (var file in queryParameter.ResultList)
            {
                file.IsMetadataNeededWriteBack = true;
            }
            if (queryParameter.ResultList.Any())
                library.Save(true);

        }

		private static void DeleteEntry3(MediaLibrary library, QueryAsycParameter<FileTag2> queryParameter)
		{
            SortedList<int, Int32[]> changedList = null;
            var first = queryParameter.ResultList.FirstOrDefault();
            bool postReport = false;
            if (first != null && first.KeyType == (byte)FileTagType.Tag)
            {
                postReport = true;
                changedList = new SortedList<int, int[]>();
            }
			foreach (var fileTag in queryParameter.ResultList)
			{
                if (DeleteKeyList(fileTag, queryParameter.KeyList, changedList) && postReport)
                {
                    if (fileTag.KeyNumber == 0)
                    {
                        try
                        {
                            library.Entities.DeleteObject(fileTag);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                }
                
			}
			if (queryParameter.ResultList.Any())
			{
				library.Save(true);
				library.SimpleIpc.Broadcast(SimpleIpcMessage.RefreshedByOtherProcess);
                ReoprtTagKeyListChangedAsync(library, changedList);
			}
		}

		private static void DeleteEntry2(MediaLibrary library, QueryAsycParameter<FileTag2> queryParameter)
		{
			Int32[] nextQueryKeyPair = null;
			foreach (var fileTag in queryParameter.ResultList)
			{
				Int32[] keyList = GetAllPrimaryKeyFromBinary(fileTag.KeyList, fileTag.KeyNumber);
				AddPrimaryKeys(ref nextQueryKeyPair, keyList);
				try
				{
					library.Entities.DeleteObject(fileTag);
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
			}
			if (queryParameter.ResultList.Any())
			{
				bool isFile = queryParameter.ResultList.First().KeyType == (byte)FileTagType.File;
                if (!isFile)
                    TriggerTagWriteBack(library, nextQueryKeyPair);
				library.Save(true);
				library.SimpleIpc.Broadcast(SimpleIpcMessage.RefreshedByOtherProcess);
				if (nextQueryKeyPair != null && nextQueryKeyPair.Length != 0)
				{
					var keyList = queryParameter.ResultList.Select(ft2 => (Int32)ft2.PrimaryKey).ToArray();
					QueryAsycParameter<FileTag2> param = new QueryAsycParameter<FileTag2>
					{
						 PrimaryKeys = nextQueryKeyPair,
						 StartIndex = 0,
						  MaxNumber = 200,
						   Query = isFile ? TagsQuery : FilesQuery,
						    Action = DeleteEntry3,
							KeyList = keyList,
					};
					QueryAsync<FileTag2>(library, param);
				}
			}
		}

		internal static void DeleteEntry(MediaLibrary library, Int32[] keys, FileTagType type)
		{
			QueryAsycParameter<FileTag2> param = new QueryAsycParameter<FileTag2>
			{
				PrimaryKeys = keys,
				StartIndex = 0,
				MaxNumber = 200,
				Query = type == FileTagType.File ? FilesQuery : TagsQuery,
				Action = DeleteEntry2
			};
			QueryAsync(library, param);
		}

		public static void DeleteFileRelatedEntriesSync(MediaLibrary library, Int64[] keys)
		{
			DeleteEntrySync(library, keys, FileTagType.File);
		}
		
		private static void DeleteEntrySync(MediaLibrary library, Int64[] keys, FileTagType type)
		{
			if (keys == null || !keys.Any())
				return;
			keys = keys.OrderBy(i => i).ToArray();
			IEnumerable<FileTag2> queryResult = library.Entities.FileTag2.Where(fileTag2 => fileTag2.KeyType == (byte)type && keys.Contains(fileTag2.PrimaryKey)).OrderBy(fileTag2 => fileTag2.PrimaryKey);
			Int32[] totalRelateKeys = null;
			foreach (var fileTag2 in queryResult)
			{
				Int32[] keyList = GetAllPrimaryKeyFromBinary(fileTag2.KeyList, fileTag2.KeyNumber);
				AddPrimaryKeys(ref totalRelateKeys, keyList);
				try
				{
					library.Entities.DeleteObject(fileTag2);
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
			}
			if (totalRelateKeys != null && totalRelateKeys.Any())
			{
				Int64[] longKeyList = totalRelateKeys.Select(i => (Int64)i).ToArray();
				FileTagType listType = (int)type == 0 ? FileTagType.Tag : FileTagType.File;
				queryResult = library.Entities.FileTag2.Where(fileTag2 => fileTag2.KeyType == (byte)listType && longKeyList.Contains(fileTag2.PrimaryKey)).OrderBy(fileTag2 => fileTag2.PrimaryKey);
				var intKeys = keys.Select(k => (Int32)k).ToArray();
				foreach (var fileTag2 in queryResult)
				{
					if (DeleteKeyList(fileTag2, intKeys) && fileTag2.KeyNumber == 0 && fileTag2.KeyType == (byte)FileTagType.Tag)
					{
						try
						{
							library.Entities.DeleteObject(fileTag2);
						}
						catch (Exception ex)
						{
							MHStackTrace.Instance.Trace(ex);
						}
					}
				}
			}
			library.Save(true);
		}

		internal static void DeleteFiles(MediaLibrary library, IEnumerable<File> files)
		{
			var orderedFiles = files.OrderBy(f => f.PKFile);
			Int32[] pkFiles = orderedFiles.Select(f => (Int32)f.PKFile).ToArray();
			DeleteEntry(library, pkFiles, FileTagType.File);
		}

		internal static void DeleteTags(MediaLibrary library, IEnumerable<Tag> tags)
		{
			var orderedTags = tags.OrderBy(t => t.PKTag);
			Int32[] pkTags = orderedTags.Select(t => (Int32)t.PKTag).ToArray();
			DeleteEntry(library, pkTags, FileTagType.Tag);
		}

		internal static bool DeleteFileTags(MediaLibrary library, IEnumerable<File> files, IEnumerable<Tag> tags)
		{
			var orderedFiles = files.OrderBy(f => f.PKFile);
			Int32[] pkFiles = orderedFiles.Select(f => (Int32)f.PKFile).ToArray();
			var orderedTags = tags.OrderBy(t => t.PKTag);
			Int32[] pkTags = orderedTags.Select(t => (Int32)t.PKTag).ToArray();
			return DeleteFileTags(library, pkFiles, pkTags);
		}

		internal static bool DeleteFileTags(MediaLibrary library, Int32[] pkFiles, Int32[] pkTags, Action<Int32> delCallback = null)
		{
			bool del = false;
			BlockQuery(library, pkFiles, pkTags, FileTagType.File, (ft2List, tagKeyList) =>
				{
					if (ft2List == null || !ft2List.Any())
						return;
					if (!del)
						del = true;
					foreach (var fileTag in ft2List)
					{
						if (DeleteKeyList(fileTag, tagKeyList))
						{
							if (fileTag.KeyNumber == 0)
							{
								library.Entities.DeleteObject(fileTag);
							}
						}
					}
				});
			if (pkTags == null || pkTags.Length == 0)
				return del;
			SortedList<int, Int32[]> changedList = new SortedList<Int32, Int32[]>();
			BlockQuery(library, pkTags, pkFiles, FileTagType.Tag, (ft2List, fileKeyList) =>
				{
					if (ft2List == null || !ft2List.Any())
						return;
					if (!del)
						del = true;
					foreach (var fileTag in ft2List)
					{
						if (DeleteKeyList(fileTag, fileKeyList, changedList))
						{
							if (fileTag.KeyNumber == 0)
							{
								try
								{
									library.Entities.DeleteObject(fileTag);
									if (delCallback != null)
									{
										delCallback((int)fileTag.PrimaryKey);
									}
								}
								catch (Exception ex)
								{
									MHStackTrace.Instance.Trace(ex);
								}
							}
						}
					}
				});
			ReoprtTagKeyListChangedAsync(library, changedList);
			return del;
		}

		internal static Int32[] GetAllTagKeysOfFiles(MediaLibrary library, Int32[] fileKeys)
		{
			Int32[] allKeys = null;
			BlockQuery(library, fileKeys, null, FileTagType.File, (fileTags2Query, ignoredList) =>
				{
					foreach (var item in fileTags2Query)
					{
						AddPrimaryKeys(ref allKeys, GetAllPrimaryKeyFromBinary(item.KeyList, item.KeyNumber));
					}
				});
			return allKeys;
		}

		public static int[] GetAllPrimaryKeyFromBinary(byte[] keyList, int keyNumber)
		{
			int[] primaryKeys = null;
			if (keyList != null)
			{
				primaryKeys = new int[keyNumber];
				var length = keyList.Length;
				Buffer.BlockCopy(keyList, 0, primaryKeys, 0, length);
			}
			return primaryKeys;
		}

		public static FileTag2 GetFileTag2(Entities context, long key, FileTagType type)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			return context.FileTag2.FirstOrDefault(ft => ft.PrimaryKey == key && ft.KeyType == (byte)type);
		}

		public static int[] GetAllTagKeysOfFile(Entities context, long fileKey)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			FileTag2 fileTag = context.FileTag2.FirstOrDefault(ft => ft.PrimaryKey == fileKey && ft.KeyType == (byte)FileTagType.File);
			if (fileTag != null)
			{
				return GetAllPrimaryKeyFromBinary(fileTag.KeyList, fileTag.KeyNumber);
			}
			else
				return null;
		}

		public static int[] GetAllFileKeysOfTag(Entities context, long tagKey)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			FileTag2 tagEntry = context.FileTag2.FirstOrDefault(ft => ft.PrimaryKey == tagKey && ft.KeyType == (byte)FileTagType.Tag);
			if (tagEntry != null)
			{
				return GetAllPrimaryKeyFromBinary(tagEntry.KeyList, tagEntry.KeyNumber);
			}
			else
				return null;
		}

		public static int GetNumberOfTagsForFile(Entities context, long fileKey)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			return keyNumberQuery.Invoke(context, fileKey, FileTagType.File).FirstOrDefault();
		}

		public static int GetNumberOfFilesForTag(Entities context, long tagKey)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			return keyNumberQuery.Invoke(context, tagKey, FileTagType.Tag).FirstOrDefault();
		}

		public static int GetTotalOccurrence(Entities context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			return context.FileTag2.Where(ft => ft.KeyType == (byte)FileTagType.Tag).Sum(ft => (int?)ft.KeyNumber) ?? 0;
		}

		public static int[] GetAllTagKeysOfFiles(MediaLibrary library, IEnumerable<long> fileKeyList)
		{
			if (library == null)
				throw new ArgumentNullException("library");
			if (fileKeyList == null || !fileKeyList.Any())
				throw new ArgumentException("files list is null or empty");
			HashSet<int> keySet = new HashSet<int>(fileKeyList.Select(key => (int)key));
			Int32[] orderedKeys = keySet.OrderBy(key => key).ToArray();
			return GetAllTagKeysOfFiles(library, orderedKeys);
		}

		public static FileTag2 CreateFileTag2(long pKFileTag, long primaryKey, byte keyType)
		{
			FileTag2 fileTag2 = new FileTag2();
			fileTag2.PKFileTag = pKFileTag;
			fileTag2.PrimaryKey = primaryKey;
			fileTag2.KeyType = keyType;
			return fileTag2;
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
		[DataMemberAttribute]
		public long PKFileTag
		{
			get
			{
				return _PKFileTag;
			}
			set
			{
				if (_PKFileTag != value)
				{
					ReportPropertyChanging("PKFileTag");
					_PKFileTag = StructuralObject.SetValidValue(value, "PKFileTag");
					ReportPropertyChanged("PKFileTag");
				}
			}
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMemberAttribute]
		public long PrimaryKey
		{
			get
			{
				return _PrimaryKey;
			}
			set
			{
				ReportPropertyChanging("PrimaryKey");
				_PrimaryKey = StructuralObject.SetValidValue(value, "PrimaryKey");
				ReportPropertyChanged("PrimaryKey");
			}
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMemberAttribute]
		public byte KeyType
		{
			get
			{
				return _KeyType;
			}
			set
			{
				ReportPropertyChanging("KeyType");
				_KeyType = StructuralObject.SetValidValue(value, "KeyType");
				ReportPropertyChanged("KeyType");
			}
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		[DataMemberAttribute]
		public bool? IsFolderTagParsed
		{
			get
			{
				return _IsFolderTagParsed;
			}
			set
			{
				ReportPropertyChanging("IsFolderTagParsed");
				_IsFolderTagParsed = StructuralObject.SetValidValue(value, "IsFolderTagParsed");
				ReportPropertyChanged("IsFolderTagParsed");
			}
		}

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		[DataMemberAttribute]
		public byte[] KeyList
		{
			get
			{
				return StructuralObject.GetValidValue(_KeyList);
			}
			set
			{
				ReportPropertyChanging("KeyList");
				_KeyList = StructuralObject.SetValidValue(value, true, "KeyList");
				ReportPropertyChanged("KeyList");
			}
		}

		static FileTag2()
		{
			Expression<Func<Entities, int, int, IQueryable<FileTag2>>> filesFunc = (entities, startKey, endKey) =>
				entities.FileTag2
					.Where(fileTag2 => fileTag2.PrimaryKey >= startKey && fileTag2.PrimaryKey <= endKey && fileTag2.KeyType == (byte)FileTagType.File)
					.OrderBy(fileTag2 => fileTag2.PrimaryKey);
			FilesQuery = new QueryAdapter2<Entities, int, int, IQueryable<FileTag2>>(filesFunc);

			Expression<Func<Entities, int, int, IQueryable<FileTag2>>> tagsFunc = (entities, startKey, endKey) =>
				entities.FileTag2
					.Where(fileTag2 => fileTag2.PrimaryKey >= startKey && fileTag2.PrimaryKey <= endKey && fileTag2.KeyType == (byte)FileTagType.Tag)
					.OrderBy(fileTag2 => fileTag2.PrimaryKey);
			TagsQuery = new QueryAdapter2<Entities, int, int, IQueryable<FileTag2>>(tagsFunc);

			Expression<Func<Entities, int, int, IQueryable<File>>> notWritingFilesFunc = (entities, startKey, endKey) =>
				entities.File
					.Where(file => file.PKFile >= startKey && file.PKFile <= endKey && (file.StateInternal & 6) == 0);
			NotWritingFilesQuery = new QueryAdapter2<Entities, int, int, IQueryable<File>>(notWritingFilesFunc);

			Expression<Func<Entities, int, int, byte, IQueryable<FileTag2>>> fileTags2Func = (entities, startKey, endKey, keyType) =>
				entities.FileTag2
					.Where(fileTag2 => fileTag2.KeyType == keyType && fileTag2.PrimaryKey >= startKey && fileTag2.PrimaryKey <= endKey)
					.OrderBy(fileTag2 => fileTag2.PrimaryKey);
			FileTags2Query = new QueryAdapter3<Entities, int, int, byte, IQueryable<FileTag2>>(fileTags2Func);

			Expression<Func<Entities, long, FileTagType, IQueryable<int>>> keyNumberFunc = (entities, key, keyType) =>
				entities.FileTag2
					.Where(fileTag2 => fileTag2.KeyType == (byte)keyType && fileTag2.PrimaryKey == key)
					.Select(fileTag2 => fileTag2.KeyNumber);
			keyNumberQuery = new QueryAdapter2<Entities, long, FileTagType, IQueryable<int>>(keyNumberFunc);
		}
	}
}
