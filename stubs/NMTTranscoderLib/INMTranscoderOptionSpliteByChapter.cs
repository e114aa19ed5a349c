// Stand-in for the NMT transcoder COM library: option: one output per chapter.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionSpliteByChapter
    {
        NMT_OPTION_SPLITEBYCHAPTER_STATE GetSpliteByChapter();

        void SetSpliteByChapter(NMT_OPTION_SPLITEBYCHAPTER_STATE state);
    }
}
