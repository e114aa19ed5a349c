// Stand-in for the NMT transcoder COM library: option: chapters (positions in 100 ns ticks).
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionChapters
    {
        int ChapterCount { get; }

        void GetChapterByIndex(int index, out string name, out string language, out long start, out long end);

        void AddChapter(string name, string language, long start, long end);

        void RemoveAllChapters();
    }
}
