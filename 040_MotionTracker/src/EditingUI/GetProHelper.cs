/*
 * Shows licence upsell dialogs built from LicenseHelper messages. Each method checks one or two
 * bool limitations by name. When a limitation blocks, its title becomes the window title, and its
 * content is split at the first line break into the dialog's heading and body. If no usable
 * message is found, the methods fall back to FreeVersionFeatureDialog or LauncherDialog, and
 * MergeBulletsAllowDuplicate joins the two messages when both limitations block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MotionTracker.EditingView;
using MotionTracker.MTResources;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public class GetProHelper
    {
        /// <summary>
        /// The Pro features whose licence limitation (by name) the helper checks.
        /// </summary>
        public enum Limitations
        {
            AddPostEffects,
            RemoveWatermark,
        }

        public static void ShowGetProMsg()
        {
            LicenseMessage message1 = new LicenseMessage();
            string str1 = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;
            string str4 = string.Empty;
            // str1 and str2 keep each limitation's own content, str4 the text to show and str3 the
            // title; when both limitations block, the RemoveWatermark title wins and str4 is
            // rebuilt by merging.
            if (!LicenseHelper.CheckBoolLimitation("AddPostEffects", ref message1))
            {
                str4 = str1 = message1.content;
                str3 = message1.title;
            }
            LicenseMessage message2 = new LicenseMessage();
            if (!LicenseHelper.CheckBoolLimitation("RemoveWatermark", ref message2))
            {
                str4 = str2 = message2.content;
                str3 = message2.title;
            }
            if (!string.IsNullOrEmpty(str1) && !string.IsNullOrEmpty(str2))
            {
                str4 = GetProHelper.MergeBulletsAllowDuplicate(str1, str2);
            }
            else if (string.IsNullOrEmpty(str4))
            {
                // Reached when neither limitation blocks or both messages are empty, so no licence
                // dialog is needed.
                new FreeVersionFeatureDialog(false).ShowDialog();
                return;
            }

            LicenseDialog licenseDialog = new LicenseDialog();
            // Without a title, the generic LauncherDialog opens instead of the licence dialog.
            if (!string.IsNullOrEmpty(str3))
            {
                licenseDialog.Title = str3;
                if (!string.IsNullOrEmpty(str4))
                {
                    // The content must contain a line break: "Want more effects?\n- A\n- B" gives
                    // the heading "Want more effects?" and the body "- A\n- B".
                    int length = str4.IndexOf("\n");
                    string str5 = str4.Substring(0, length);
                    string str6 = str4.Substring(length + 1, str4.Length - length - 1);
                    licenseDialog.MessageTitle = str5;
                    licenseDialog.Message = str6;
                }
                licenseDialog.ShowDialog();
            }
            else
                new LauncherDialog().ShowDialog();
        }

        public static void ShowLimitationMsg(string strLimitation)
        {
            LicenseMessage message = new LicenseMessage();
            // Nothing is shown when the named limitation allows the action.
            if (LicenseHelper.CheckBoolLimitation(strLimitation, ref message))
                return;
            LicenseDialog licenseDialog = new LicenseDialog();
            if (!string.IsNullOrEmpty(message.title))
            {
                licenseDialog.Title = message.title;
                if (!string.IsNullOrEmpty(message.content))
                {
                    int length = message.content.IndexOf("\n");
                    string str = message.content.Substring(0, length);
                    string messageContent = message.content.Substring(length + 1, message.content.Length - length - 1);
                    licenseDialog.MessageTitle = str;
                    licenseDialog.Message = messageContent;
                }
                licenseDialog.ShowDialog();
            }
            else
                new LauncherDialog().ShowDialog();
        }

        public static void ShowGetProDialog()
        {
            LicenseMessage message = new LicenseMessage();
            // Only AddPostEffects is checked; when it does not block, the free version dialog is
            // shown instead.
            if (!LicenseHelper.CheckBoolLimitation("AddPostEffects", ref message))
            {
                LicenseDialog licenseDialog = new LicenseDialog();
                if (!string.IsNullOrEmpty(message.title))
                {
                    licenseDialog.Title = message.title;
                    if (!string.IsNullOrEmpty(message.content))
                    {
                        int length = message.content.IndexOf("\n");
                        string str = message.content.Substring(0, length);
                        string messageContent = message.content.Substring(length + 1, message.content.Length - length - 1);
                        // For a trial serial of the Pro product, a trial line is put above the
                        // heading: with 5 trial days, the "[n]" in the EditingUI.TrialDays string
                        // becomes 5; at 0 or fewer days, the TrialExpired string is used.
                        if (LicenseHelper.Instance.ProductType == ProductType.Pro && LicenseHelper.IsTrialSerialNumber)
                        {
                            if (LicenseHelper.TrialDays > 0)
                                str = Strings.GetString("EditingUI.TrialDays").Replace("[n]", LicenseHelper.TrialDays.ToString()) + "\r\n" + str;
                            else
                                str = Strings.GetString("EditingUI.TrialExpired") + "\r\n" + str;
                        }
                        licenseDialog.MessageTitle = str;
                        licenseDialog.Message = messageContent;
                    }
                    licenseDialog.ShowDialog();
                }
                else
                    new FreeVersionFeatureDialog(false).ShowDialog();
            }
            else
                new FreeVersionFeatureDialog(false).ShowDialog();
        }

        /**
         * String1:
         * Want more effects?Bullet1
         * - UpGrate to Movie Editor Suite.Bullet2
         * - See ways to upgrade.
         * - Bullet3
         * 
         * String2:
         * Want more effects?Bullet1
         * - Add effects Bullet
         * - Advanced travel Bullet
         * - Walk train
         * 
         * Result:
         * Want more effects?    <--- message title
         * --------
         * - UpGrate to Movie Editor Suite.   <--- bullet1         from String1
         * - See ways to upgrade.
         * - Bullet3                          <--- bullet2         from String1
         * - Add effects Bullet               <--- bullet3         from String2
         * - Advanced travel Bullet           <--- bullet4         from String2
         * - walk train                       <--- bullet5         from String2
         */
        private static string MergeBulletsAllowDuplicate(string t1, string t2)
        {
            // Lines of t1 before its first bullet form the title. Bullet lines from both inputs
            // are trimmed and kept in order, duplicates included. Non-bullet lines of t1 after its
            // first bullet go to the end, and the non-bullet lines of t2 are dropped.
            char bulletToken = '-';

            // Split input strings into lines
            string[] lines1 = t1.Split(new[] { '\n' });
            List<string> titleLines = new List<string>();
            // Lines split only on '\n', so a '\r' stays on title and trailing lines, while Trim
            // removes it from bullets.
            List<string> remainingLines1 = new List<string>();
            List<string> allBulletPoints = new List<string>();
            bool reachedBullets = false;

            // Process first string
            foreach (var line in lines1)
            {
                string trimmedLine = line.Trim();
                if (trimmedLine.StartsWith(bulletToken.ToString()))
                {
                    reachedBullets = true;
                    allBulletPoints.Add(trimmedLine);
                }
                else if (reachedBullets)
                    remainingLines1.Add(line);
                else
                    titleLines.Add(line);
            }

            // Process second string, only collect bullet points
            string[] lines2 = t2.Split(new[] { '\n' });
            // Only bullets are taken from t2: with t1 "T\n- a\nx" and t2 "U\n- b", the result is
            // "T\n\n- a\n\n- b\n\nx", with bullets separated by blank lines and TrimEnd removing
            // trailing whitespace.
            foreach (var line in lines2)
            {
                string trimmedLine = line.Trim();
                if (trimmedLine.StartsWith(bulletToken.ToString()))
                {
                    allBulletPoints.Add(trimmedLine);
                }
            }

            // Combine results
            return (string.Join("\n", titleLines) + "\n\n" +
                    string.Join("\n\n", allBulletPoints) + "\n\n" +
                    string.Join("\n", remainingLines1)).TrimEnd();
        }
    }
}
