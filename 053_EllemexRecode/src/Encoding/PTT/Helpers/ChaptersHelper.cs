namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using Ellemex.Recode.Helper;
    using NMTTranscoderLib;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads chapter lists from transcoder item options and writes them back.
    /// </summary>
    public static class ChaptersHelper
    {
        public class Chapter
        {
            /// <summary>
            /// Start and End are passed through unchanged in the transcoder's time units.
            /// </summary>
            public Chapter(string name, string language, long start, long end)
            {
                this.Name = name;
                this.Language = language;
                this.Start = start;
                this.End = end;
            }

            public string Name { get; set; }
            public string Language { get; set; }
            public long Start { get; set; }
            public long End { get; set; }
        }

        /// <summary>
        /// Returns chapters of the given <paramref name="configurator"/>'s item options element
        /// containing chapters.
        /// </summary>
        /// <param name="configurator">The transcoder item configurator to retrieve chapters from</param>
        /// <param name="deep">if set, children of the given <paramref name="configurator"/> will be considered too</param>
        /// <returns>an enumeration of chapters or an empty enumeration</returns>
        public static IEnumerable<Chapter> GetChapters(INMTranscoderItemConfigurator configurator, bool deep)
        {
            // Errors while reading this item's options are swallowed, so a faulty item adds no
            // chapters but children are still visited.
            var chapters = new List<Chapter>();
            try
            {
                var options = configurator.GetItemOptions();
                if (options != null)
                {
                    var optionChapters = OptionsHelper.GetSafeOption<INMTranscoderOptionChapters>(options, "NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}");
                    if (optionChapters != null)
                    {
                        chapters.AddRange(GetChapters(optionChapters));
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(optionChapters);
                    }

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
                }
            }
            catch (Exception)
            {
            }
            // Depth-first: this item's chapters come before its children's, in child index order.
            if (deep)
            {
                for (var c = 0; c < configurator.GetChildItemCount(); c++)
                {
                    var childId = configurator.GetChildItemId(c);
                    var childConfigurator = configurator.GetChildItemConfigurator(childId);

                    if (childConfigurator != null)
                    {
                        chapters.AddRange(GetChapters(childConfigurator, deep));
                        // Child configurators are released once their chapters have been gathered.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(childConfigurator);
                    }
                }
            }
            return chapters;
        }

        /// <summary>
        /// Returns all chapters registered with given options element
        /// containing chapters.
        /// </summary>
        /// <param name="optionChapters">The options element containing the chapters</param>
        /// <returns>an enumeration of chapters or an empty enumeration</returns>
        public static IEnumerable<Chapter> GetChapters(this INMTranscoderOptionChapters optionChapters)
        {
            var chapters = new List<Chapter>();
            // Chapters come out in index order.
            for (var c = 0; c < optionChapters.ChapterCount; c++)
            {
                string name;
                string language;
                long start = 0;
                long end = 0;
                optionChapters.GetChapterByIndex(c, out name, out language, out start, out end);
                chapters.Add(new Chapter(name, language, start, end));
            }
            return chapters;
        }

        /// <summary>
        /// Sets the given chapters to the given options element containing chapters.
        /// </summary>
        /// <param name="optionChapters">The options element containing the chapters to set</param>
        /// <param name="chapters">The chapters to set to the options element</param>
        public static void SetChapters(this INMTranscoderOptionChapters optionChapters, IEnumerable<Chapter> chapters)
        {
            // Replaces rather than merges; an empty sequence clears all chapters.
            optionChapters.RemoveAllChapters();
            foreach (var chapter in chapters)
            {
                optionChapters.AddChapter(chapter.Name, chapter.Language, chapter.Start, chapter.End);
            }
        }
    }
}
