/*
 * Exposes file operations on a remote device to COM clients by turning each URL-plus-path call
 * into FileService, ContentProviderService and DiverseService calls. GetServiceClient keeps one
 * ServiceClient per exact URL string in the connect dictionary, creating it on first use after a
 * DiverseService.alive call; DestroyConnect forgets it. Results reach callers through out
 * parameters as FileObject, FileObjectList or Storage values. Most methods log WebException and
 * ServiceClientException to the console and return false. Browse and Upload catch every exception,
 * and GetSDCardInfo rethrows.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using DesktopClientLib.ServiceHttpClient;
using System.Collections.Generic;
using System.Diagnostics;

namespace DesktopClientLib.Services
{
    [ComVisible(true)]
    public class FileServiceWrapper : IFileService
    {
        /// <summary>
        /// Keyed by the URL string exactly as callers pass it, so two spellings of one endpoint get
        /// two clients.
        /// </summary>
        private Dictionary<String, ServiceClient> connect = new Dictionary<string, ServiceClient>();

        public FileServiceWrapper()
        {
        }

        /// <summary>
        /// Only removes the cache entry and ignores unknown URLs. The next call for that URL builds
        /// a new client and repeats the alive call.
        /// </summary>
        public void DestroyConnect(String url)
        {
            if (connect.ContainsKey(url))
            {
                ServiceClient sc = connect[url];
                connect.Remove(url);
            }
        }

        public void Browse(String url, String path, out IFileObjectList children)
        {
            Trace.TraceInformation("ComWrapper.Browse " + url + path);

            // Browse always hands back this list, because the finally block assigns it. On an
            // exception, or when path is not a directory, it is empty or holds the entries added
            // so far.
            FileObjectList serverChildren = new FileObjectList();
            try
            {
                ServiceClient sc = GetServiceClient(url);
                File file = null;
                file = FileService.getFileInfo(sc, path, null);
                if (file != null && file.attributes != null && file.attributes.isDirectory == true)
                {
                    File retFile = FileService.browseByPath(sc, path, null);
                    if (retFile != null && retFile.files != null)
                    {
                        foreach (File f in retFile.files)
                        {
                            // An entry counts as a directory only when isDirectorySpecified is set
                            // and isDirectory is true; directories get zero size and times.
                            if (f.attributes.isDirectorySpecified && f.attributes.isDirectory == true)
                            {
                                String path1 = path;
                                path1 += "/";
                                // The child path is parent + "/" + name: "/sdcard" and "DCIM" give
                                // "/sdcard/DCIM", while a parent ending in "/" gives a double
                                // slash.
                                path1 += f.name;
                                serverChildren.Add(new FileObject(f.name, true, path1, 0, 0, 0));
                            }
                            else
                            {
                                String path1 = path + "/" + f.name;
                                FileAttributes att = f.attributes;
                                // The converted lastModified value is used for both timestamps of
                                // the FileObject.
                                long time = TimeHelper.UnixTimeToLocalTime(att.lastModified);
                                serverChildren.Add(new FileObject(f.name, false, path1, att.length, time, time));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
            finally
            {
                children = serverChildren;
            }
        }

        public void GetSDCardInfo(String url, out IAndroidSDCard storageInfo)
        {
            // This call is outside the try, but the handlers below rethrow anyway, so every
            // failure reaches the caller.
            ServiceClient sc = GetServiceClient(url);
            storageInfo = null;
            try
            {
                EnvironmentInfo enveInfo = FileService.getEnvironmentInfo(sc, null);
                FSStats stats = FileService.getFSStats(sc, enveInfo.externalStorageDirectory, null);
                // Each factor is cast to UInt64 before multiplying, so the product is computed in
                // 64 bits: 1,000,000 blocks of 4096 bytes give 4,096,000,000.
                UInt64 size = (UInt64)stats.blockCount * (UInt64)stats.blockSize;
                UInt64 free = (UInt64)stats.freeBlocks * (UInt64)stats.blockSize;
                storageInfo = new Storage(enveInfo.externalStorageDirectory, enveInfo.storageState, size, free);
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                throw;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                throw;
            }
        }

        public Boolean IsFileExist(String url, String filePath, out IFileObject fileInfo)
        {
            fileInfo = null;
            try
            {
                ServiceClient sc = GetServiceClient(url);
                FileAttributes attr = FileService.getFileAttibutes(sc, filePath, null);
                // Returns true only when attributes came back with isExists set; otherwise
                // fileInfo stays null.
                if (attr != null && attr.isExists)
                {
                    long time = TimeHelper.UnixTimeToLocalTime(attr.lastModified);
                    // The name is the text after the last '/': "/sdcard/a.txt" gives "a.txt", and
                    // a path without '/' gives -1 + 1 = 0, the whole path.
                    int index = filePath.LastIndexOf('/');
                    fileInfo = new FileObject(filePath.Substring(index + 1), attr.isDirectory, filePath, attr.length, time, time);
                }
                return (attr != null) && attr.isExists;
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                return false;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                return false;
            }
        }
        /// <summary>
        /// Same steps and results as IsFileExist.
        /// </summary>
        public Boolean GetFileInfo(String url, String filePath, out IFileObject fileInfo)
        {
            fileInfo = null;
            try
            {
                ServiceClient sc = GetServiceClient(url);
                FileAttributes attr = FileService.getFileAttibutes(sc, filePath, null);
                if (attr != null && attr.isExists)
                {
                    long time = TimeHelper.UnixTimeToLocalTime(attr.lastModified);
                    int index = filePath.LastIndexOf('/');
                    fileInfo = new FileObject(filePath.Substring(index + 1), attr.isDirectory, filePath, attr.length, time, time);
                }
                return (attr != null) && attr.isExists;
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                return false;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                return false;
            }
        }
        public Boolean DeleteFile(String url, String filePath)
        {
            try
            {
                ServiceClient sc = GetServiceClient(url);
                FileService.delete(sc, filePath, null);
                // Runs only after delete returned without an exception; true means both calls
                // completed.
                ContentProviderService.triggerMediaScanner(sc, filePath, null);
                return true;
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                return false;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                return false;
            }
        }
        public Boolean CreateFolder(String url, String folderPath)
        {
            try
            {
                ServiceClient sc = GetServiceClient(url);
                FileService.mkdir(sc, folderPath, null);
                return true;
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                return false;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                return false;
            }
        }
        public Boolean CreateFile(String url, String devFile)
        {
            try
            {
                ServiceClient sc = GetServiceClient(url);
                FileService.createAlways(sc, devFile, null);
                return true;
            }
            catch (WebException webEx)
            {
                Console.WriteLine(webEx.ToString());
                return false;
            }
            catch (ServiceClientException serviceEx)
            {
                Console.WriteLine(serviceEx.ToString());
                return false;
            }
        }
        public Boolean Upload(String url, String localFile, String devFile)
        {
            try
            {
                ServiceClient sc = GetServiceClient(url);
                // CreateFile catches its own WebException and ServiceClientException and returns
                // false, so a failed creation skips the write.
                if (CreateFile(url, devFile))
                {
                    Console.WriteLine("create file successfully: " + devFile.ToString());
                    // Opened read-only with FileShare.Read, so other readers may keep the local
                    // file open during the upload.
                    FileStream fileStream = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                    FileService.write(sc, devFile, false, fileStream, null);
                    fileStream.Close();
                    fileStream.Dispose();
                    // tell file system about changes
                    ContentProviderService.triggerMediaScanner(sc, devFile, null);
                    return true;
                }
                else
                {
                    Console.WriteLine("failed to create file: " + devFile.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        public Boolean Download(String url, String devFile, String localFile)
        {
            Trace.TraceInformation("ComWrapper.Download " + url + devFile);

            Stream stream = null;
            try
            {
                ServiceClient sc = GetServiceClient(url);
                // The remote stream is obtained first; any failure returns false before a local
                // file is created or truncated.
                stream = FileService.read(sc, devFile, 0, -1, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }

            FileStream fileStream = null;
            try
            {
                // FileMode.Create truncates an existing local file, and the copy runs in 4096-byte
                // chunks until Read returns 0.
                fileStream = new FileStream(localFile, FileMode.Create);
                byte[] bytes = new byte[4096];
                int read;
                while (0 < (read = stream.Read(bytes, 0, bytes.Length)))
                {
                    fileStream.Write(bytes, 0, read);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
            finally
            {
                // Both streams are closed whether or not the copy succeeded.
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public void OpenStream(String url, String filePath, out IStream stream)
        {
            ComStreamWrapper comStream = new ComStreamWrapper(this.GetServiceClient(url), filePath);
            // AddRef raises the COM reference count of the wrapper's IUnknown before the object is
            // handed out through the out parameter.
            Marshal.AddRef(Marshal.GetIUnknownForObject(comStream));
            stream = comStream;
        }

        /// <summary>
        /// A COM IStream over count bytes of the remote file from offset.
        /// </summary>
        public IStream OpenStream(String url, String filePath, int offset, int count)
        {
            // Unlike the out-parameter overload, this returns the wrapper without an explicit
            // AddRef.
            return new ComStreamWrapper(this.GetServiceClient(url), filePath, offset, count);
        }

        private ServiceClient GetServiceClient(String url)
        {
            ServiceClient sc;
            if (connect.ContainsKey(url) == false)
            {
                // new Uri throws UriFormatException for a malformed URL, and ServiceClient throws
                // ArgumentException for a host that is not IPv4 or DNS.
                sc = new ServiceClient(new Uri(url));
                DiverseService.alive(sc, null);
                // Added only after alive returns, so if that call throws, nothing is cached and
                // the next call tries again.
                connect.Add(url, sc);
            }
            else
            {
                sc = connect[url];
            }
            return sc;
        }
    }
}
