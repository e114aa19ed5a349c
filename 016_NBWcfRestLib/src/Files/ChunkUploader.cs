/*
 * Receives a file upload in pieces. Each piece is appended to a ".chunks" file, and the upload's
 * id, byte offset and expiry are kept as JSON in a ".info" file beside it in the service's temp
 * folder. A client first calls Init with an upload id (blank starts a new upload) and the offset
 * it expects. After OK, UploadChunk appends up to MaxChunkSize bytes and saves the new offset. To
 * finish, Init with commit parameters reloads the saved state, and Commit moves the chunk file to
 * its destination and deletes both temp files. CurrentChunkInfo and CommitParam carry state
 * between calls, so UploadChunk and Commit each need the matching Init first.
 */
using LitJson;
using System;
using System.IO;
using System.Text;

namespace NBWcfRestLib.Files
{
    internal class ChunkUploader
    {
        private const string ChunkFileExtension = ".chunks";
        private const string ChunkInfoFileExtension = ".info";


        private ServiceInfo TheServiceInfo;
        private string TempFolderPath
        {
            get
            {
                return TheServiceInfo.TempPath;
            }
        }
        private ChunkUploadInfo CurrentChunkInfo;
        private CommitChunkUploadParams CommitParam;

        /// <summary>
        /// Creates the temp folder when it is missing, so later reads and writes of chunk and state
        /// files can assume it exists.
        /// </summary>
        public ChunkUploader(ServiceInfo serviceInfo)
        {
            TheServiceInfo = serviceInfo;

            if (!UtilityFunctions.IsDir( TempFolderPath))
            {
                UtilityFunctions.CreateDirectory(TempFolderPath);
            }
        }

        public ErrorCode Init(string uploadID, long offset)
        {
            CurrentChunkInfo = CreateUploaderInfo(uploadID);

            if (CurrentChunkInfo == null)
            {
                return ErrorCode.InvalidId;
            }

            // A new upload starts at Offset 0, so the client must send 0. A resumed upload must
            // send exactly the byte count stored so far, for example 3000 after three full
            // 1000-byte chunks.
            if (offset != CurrentChunkInfo.Offset)
            {
                return ErrorCode.InvalidOffest;
            }
            DateTime expirireTime = new DateTime();
            // An ExpireTime that fails to parse skips the expiry check rather than rejecting the
            // upload.
            if (DateTime.TryParse(CurrentChunkInfo.ExpireTime, out expirireTime))
            {
                if (DateTime.UtcNow > expirireTime)
                {
                    return ErrorCode.Expired;
                }
            }

            return ErrorCode.OK;
        }

        public ErrorCode Init(CommitChunkUploadParams commitParam)
        {
            if (commitParam == null)
            {
                return ErrorCode.InvalidParams;
            }

            CommitParam = commitParam;

            CurrentChunkInfo = LoadChunkState(commitParam.UploadID);

            if (CurrentChunkInfo == null)
            {
                return ErrorCode.InvalidId;
            }

            return ErrorCode.OK;
        }

        private ChunkUploadInfo CreateUploaderInfo(string uploaderId)
        {
            if (string.IsNullOrWhiteSpace(uploaderId))
            {
                return CreateNewUplodInfo();
            }

            return LoadChunkState(uploaderId);
        }

        /// <summary>
        /// The new state exists only in memory until the first UploadChunk saves it. Its expiry is
        /// 24 hours after creation, in UTC.
        /// </summary>
        private ChunkUploadInfo CreateNewUplodInfo()
        {
            return new ChunkUploadInfo()
            {
                UploadID = Guid.NewGuid().ToString("N"),
                ExpireTime = (DateTime.UtcNow + TimeSpan.FromHours(24)).ToString(Constant.TimeStringFormat),
                Offset = 0
            };
        }

        public ChunkUploadInfo UploadChunk(Stream stream)
        {
            using (FileStream chunkFileStream = File.Open(GetChunkFileName(CurrentChunkInfo.UploadID, false), FileMode.Append, FileAccess.Write, FileShare.None))
            {
                byte[] bytes = new byte[TheServiceInfo.MaxChunkSize];
                int read = 0;
                int n;
                // A single Read may return fewer bytes than asked for, so the loop repeats until
                // the buffer is full or the stream ends. With MaxChunkSize 1000 and reads of 600
                // then 400, read reaches 1000 and the loop stops; any bytes left in the stream are
                // not consumed.
                while (read < TheServiceInfo.MaxChunkSize && (n = stream.Read(bytes, read, TheServiceInfo.MaxChunkSize - read)) > 0)
                {
                    read += n;
                }
                chunkFileStream.Write(bytes, 0, read);
                CurrentChunkInfo.Offset += read;
            }
            // The offset is saved only after the chunk file is closed, so the stored offset is
            // written after its bytes have been appended.
            SaveChunkState(CurrentChunkInfo);

            return CurrentChunkInfo;
        }

        /// <summary>
        /// Returns an empty MetadataInfo on success. Any exception, including one from a missing
        /// Init, is logged and yields null.
        /// </summary>
        public MetadataInfo Commit()
        {
            MetadataInfo commitResult = new MetadataInfo();

            try
            {
                // The destination is the device's local path joined with the working path. Its
                // directory is created before the move.
                string fileFullName = Path.Combine(CommitParam.DevicePath.LocalPath, CommitParam.WorkingPath);

                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(fileFullName));

                File.Move(GetChunkFileName(CurrentChunkInfo.UploadID, false), fileFullName);
                CleanChunkState(CurrentChunkInfo.UploadID);
            }
            catch (Exception ex)
            {
                NBService.ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
                commitResult = null;
            }

            return commitResult;
        }

        private string GetChunkFileName(string uploadId, bool isChunkInfo)
        {
            string ext = isChunkInfo ? ChunkInfoFileExtension : ChunkFileExtension;

            return Path.Combine(TempFolderPath, uploadId + ext);
        }

        private void SaveChunkState(ChunkUploadInfo chunkInfo)
        {
            string stateFile = GetChunkFileName(chunkInfo.UploadID, true);

            string content = JsonMapper.ToJson(chunkInfo);

            File.WriteAllText(stateFile, content, Encoding.UTF8);
        }

        /// <summary>
        /// Path.GetInvalidFileNameChars includes directory separators, so an accepted id resolves
        /// to a file directly in the temp folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        private ChunkUploadInfo LoadChunkState(string uploderId)
        {
            if (!IsPlainFileName(uploderId))
            {
                return null;
            }

            string stateFile = Path.Combine(TempFolderPath, uploderId + ChunkInfoFileExtension);

            if (!File.Exists(stateFile))
            {
                return null;
            }

            JsonData jsonData = JsonMapper.ToObject(File.ReadAllText(stateFile));

            long offset = 0;
            // LitJson may read a number as either int or long depending on its size, so both are
            // accepted. Any other type leaves the offset at 0.
            if(jsonData["Offset"].IsLong)
            {
                offset = (long)jsonData["Offset"];
            }
            else if(jsonData["Offset"].IsInt)
            {
                offset = (int)jsonData["Offset"];
            }
            return new ChunkUploadInfo()
            {
                UploadID = (string)jsonData["UploadID"],
                Offset = offset,
                ExpireTime = (string)jsonData["ExpireTime"]
            };
        }

        /// <summary>
        /// Each file is deleted only if it exists, so a missing chunk or state file does not throw.
        /// </summary>
        private void CleanChunkState(string uploadId)
        {
            string infoFilePath = GetChunkFileName(uploadId, true);
            string chunkFilePath = GetChunkFileName(uploadId, false);
            if (File.Exists(infoFilePath))
            {
                File.Delete(infoFilePath);
            }
            if (File.Exists(chunkFilePath))
            {
                File.Delete(chunkFilePath);
            }
        }

        private void CleanExpiredChunks()
        {

        }
    }
}
