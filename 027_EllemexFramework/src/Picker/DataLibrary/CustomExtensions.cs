/*
 * Debug helpers. Two Assert overloads report an exception through Trace.Fail. Two IndexOf
 * overloads find where, in a sequence of view models, the item wrapping a given FileItemDataModel
 * sits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Picker.ViewModels;

namespace Ellemex.Framework.Picker.DataLibrary
{
    static class CustomExtensions
    {
        public static void Assert(this Exception ex)
        {
            Trace.Fail(ex.ToString());
        }

        /// <summary>
        /// The message becomes the failure text, and the exception's text is passed as the detail.
        /// </summary>
        public static void Assert(this Exception ex, string message)
        {
            Trace.Fail(message, ex.ToString());
        }

        /// <summary>
        /// Walks the sequence counting positions and returns the first position whose DataModel ==
        /// dataItem, or -1 if there is none. An exception thrown while enumerating, such as a
        /// collection changed mid-walk, is traced and also gives -1.
        /// </summary>
        public static int IndexOf(this IEnumerable<FileItemViewModel> collection, FileItemDataModel dataItem)
        {
            try
            {
                int index = 0;
                foreach (var item in collection)
                {
                    if (item.DataModel == dataItem)
                    {
                        return index;
                    }
                    index++;
                }
                return -1;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Same search and failure handling, over folder view models.
        /// </summary>
        public static int IndexOf(this IEnumerable<FolderItemViewModel> collection, FileItemDataModel dataItem)
        {
            try
            {
                int index = 0;
                foreach (var item in collection)
                {
                    if (item.DataModel == dataItem)
                    {
                        return index;
                    }
                    index++;
                }
                return -1;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }
            return -1;
        }
    }
}
