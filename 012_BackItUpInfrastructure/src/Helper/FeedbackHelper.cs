/*
 * Saves one unsent feedback entry to Feedback.xml in the user data folder and reads it back later.
 * Create copies a Feedback into a FailedFeedback inside a versioned FeedbackXmlUtility and
 * serializes that with XmlSerializer. GetFailedFeedback reads the same file by XPath rather than
 * by deserializing it. Both methods log and swallow exceptions, so a caller only ever sees a
 * missing result.
 */
using BackItUp.Infrastructure.Models;
using BackItUp.NLogger;
using Utilities.Common;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using File = Alphaleonis.Win32.Filesystem.File;

namespace BackItUp.Infrastructure.Helper
{
    public class FeedbackHelper
    {
        string dataRootPath = FolderDefine.UserDataFolder;
        const string fileName = "Feedback.xml";
        string targetPath = string.Empty;
        const string version = "1.0.0";

        public string TargetPath
        {
            get { return targetPath; }
            private set { targetPath = value; }
        }

        public string Version
        {
            get { return version; }
        }

        public FeedbackHelper()
        {
            // The path is built once per instance, from FolderDefine.UserDataFolder plus a
            // backslash and the fixed file name.
            TargetPath = dataRootPath + "\\" + fileName;
        }

        public bool IsConfigurationFileExist()
        {
            return File.Exists(TargetPath);
        }

        /// <summary>
        /// Any existing Feedback.xml is replaced, since File.Create truncates an existing file.
        /// </summary>
        public void Create(Feedback feedback)
        {
            try
            {
                FailedFeedback failedFeedback = new FailedFeedback();
                failedFeedback.UserName = feedback.UserName;
                failedFeedback.Email = feedback.Email;
                failedFeedback.Description = feedback.Description;
                failedFeedback.IsLogAttached = feedback.IsLogAttached;

                FeedbackXmlUtility utility = new FeedbackXmlUtility();
                utility.Version = this.Version;
                utility.FailedFeedback = failedFeedback;

                XmlSerializer serializer = new XmlSerializer(typeof(FeedbackXmlUtility));
                StreamWriter writer = new StreamWriter(File.Create(TargetPath));

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping an empty prefix to an empty namespace stops XmlSerializer from adding
                // its default xsi and xsd declarations to the root element.
                ns.Add(string.Empty, string.Empty);

                serializer.Serialize(writer, utility, ns);
                writer.Close();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("FeedbackHelper::Create exception", ex);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, has no /FeedbackXmlUtility/FailedFeedback
        /// element, or cannot be read or parsed.
        /// </summary>
        public Feedback GetFailedFeedback()
        {
            Feedback feedback = null;
            XmlReader reader = null;
            try
            {
                if (!File.Exists(TargetPath))
                {
                    return feedback;
                }

                XmlDocument doc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                reader = XmlReader.Create(TargetPath, settings);
                doc.Load(reader);

                XmlNode node = doc.SelectSingleNode("/FeedbackXmlUtility/FailedFeedback");
                if (node != null)
                {
                    XmlElement element = (XmlElement)node;
                    feedback = new Feedback();
                    // UserName and Email are expected as attributes of the FailedFeedback element.
                    // GetAttribute yields an empty string when an attribute is absent, so these
                    // fields are never null.
                    feedback.UserName = element.GetAttribute("UserName").ToString();
                    feedback.Email = element.GetAttribute("Email").ToString();
                    // Description and IsLogAttached are read from child elements matched by name,
                    // ignoring case. Other children are skipped, and a missing child leaves that
                    // Feedback member at its default.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (string.Compare(childNode.Name, "Description", true) == 0)
                        {
                            feedback.Description = childNode.InnerText;
                        }
                        else if (string.Compare(childNode.Name, "IsLogAttached", true) == 0)
                        {
                            bool bValue = true;
                            // TryParse sets bValue to false when the text is not "true" or "false"
                            // in any case, so the initial true does not survive a failed parse.
                            bool.TryParse(childNode.InnerText, out bValue);
                            feedback.IsLogAttached = bValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("OnlineUserHelper::GetFailedFeedback exception", ex);
            }
            finally
            {
                // The finally block runs on every path, including the early return for a missing
                // file, where reader is still null.
                if (reader != null)
                    reader.Close();
            }

            return feedback;
        }
    }
}
