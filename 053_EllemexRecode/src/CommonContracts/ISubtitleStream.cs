using System;

namespace Ellemex.Recode.CommonContracts
{
    public interface ISubtitleStream : IItem
    {
        int InternalIndex { get; }

        /// <summary>
        /// How the subtitle is written out (<see cref="Ellemex.Recode.Encoding.SubtitleOutputMode"/>).
        /// </summary>
        int SubtitleOutputMode { get; set; }

        bool IsSubtitleOutputModeSupported { get; }

        bool IsSubtitleEditingExpanded { get; set; }
    }
}
