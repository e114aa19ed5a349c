using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PlaybackLibrary
{
    /// <summary>
    /// A title of the disc with the names of its chapters. Two infos with the same content are
    /// equal, so a reloaded identical list is seen as unchanged.
    /// </summary>
    public class TitleInfo
    {
        public TitleInfo(string titleName, bool isHidden, IList<string> chapters)
        {
            this.TitleName = titleName;
            this.IsHidden = isHidden;
            this.Chapters = new ReadOnlyCollection<string>(chapters);
        }

        public string TitleName { get; private set; }

        public bool IsHidden { get; private set; }

        public ReadOnlyCollection<string> Chapters { get; private set; }

        public override bool Equals(object obj)
        {
            TitleInfo other = obj as TitleInfo;
            return other != null
                && other.TitleName == this.TitleName
                && other.IsHidden == this.IsHidden
                && other.Chapters.SequenceEqual(this.Chapters);
        }

        public override int GetHashCode()
        {
            return (this.TitleName ?? "").GetHashCode() ^ this.Chapters.Count;
        }
    }
}
