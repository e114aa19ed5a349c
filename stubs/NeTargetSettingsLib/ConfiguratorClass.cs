// Stand-in for NeTargetSettingsLib.ConfiguratorClass of the maker's target-settings engine (COM interop): the analysis: each file is checked (missing: invalid; a picture or video of a known kind: ok; anything else: unsupported), and where the project allows it the task takes 4:3 or 16:9 from the pictures' sizes weighted by duration. The program's abort flag stops it between files.
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace NeTargetSettingsLib
{
    public class ConfiguratorClass : IConfigurator
    {
        private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };
        private static readonly string[] MediaExtensions = { ".mp4", ".m4v", ".mov", ".avi", ".wmv", ".mpg", ".mpeg", ".mts", ".m2ts", ".ts", ".mkv", ".vob", ".mp3", ".wma", ".wav", ".m4a", ".aac", ".flac", ".ogg" };
        private readonly IAppCallback callback;

        public ConfiguratorClass(IAppCallback callback)
        {
            this.callback = callback;
        }

        public void Analyze(ITaskSettings settings, IFileList files, IUserCallback userCallback)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (files == null)
            {
                throw new ArgumentNullException("files");
            }

            double wide = 0;
            double narrow = 0;
            int count = files.FileCount;
            for (int i = 0; i < count; i++)
            {
                if (userCallback != null && userCallback.Abort != 0)
                {
                    Send(APP_MESSAGE_TYPE.APP_MSGTYPE_WARNING, "analysis aborted");
                    return;
                }

                string name;
                long duration;
                files.GetFileName(i, out name);
                files.GetDuration(i, out duration);
                string extension = Path.GetExtension(name ?? string.Empty).ToLowerInvariant();
                if (string.IsNullOrEmpty(name) || !File.Exists(name))
                {
                    files.SetStatus(i, ELLEMEX_FILE_STATUS.cStatusInvalidFile);
                    Send(APP_MESSAGE_TYPE.APP_MSGTYPE_ERROR, "file not found: " + name);
                }
                else if (PictureExtensions.Contains(extension))
                {
                    try
                    {
                        using (var stream = File.OpenRead(name))
                        using (var image = Image.FromStream(stream, false, false))
                        {
                            double weight = Math.Max(duration, 1);
                            if ((double)image.Width / image.Height >= 1.55)
                            {
                                wide += weight;
                            }
                            else
                            {
                                narrow += weight;
                            }
                        }

                        files.SetStatus(i, ELLEMEX_FILE_STATUS.ELLEMEX_FST_OK);
                    }
                    catch (ArgumentException)
                    {
                        files.SetStatus(i, ELLEMEX_FILE_STATUS.cStatusInvalidFile);
                        Send(APP_MESSAGE_TYPE.APP_MSGTYPE_ERROR, "picture can't be read: " + name);
                    }
                }
                else if (MediaExtensions.Contains(extension))
                {
                    files.SetStatus(i, ELLEMEX_FILE_STATUS.ELLEMEX_FST_OK);
                }
                else
                {
                    files.SetStatus(i, ELLEMEX_FILE_STATUS.ELLEMEX_FST_UNSUPPORTED);
                    Send(APP_MESSAGE_TYPE.APP_MSGTYPE_WARNING, "unsupported file: " + name);
                }

                if (userCallback != null)
                {
                    userCallback.Progress = (i + 1) / (double)count;
                }
            }

            TaskSettingsClass task = settings as TaskSettingsClass;
            if (task != null && task.FreeAspectRatio && narrow > wide)
            {
                settings.AspectRatio = new AspectRatio { picAspectRatioX = 4, picAspectRatioY = 3 };
            }
        }

        private void Send(APP_MESSAGE_TYPE type, string message)
        {
            if (callback != null)
            {
                callback.ReceiveMessage(type, message);
            }
        }
    }
}
