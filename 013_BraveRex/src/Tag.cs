/*
 * Holds a tag's names, a match percentage and a selection flag; Left and Right split a 100-star
 * width by Match, so Match 70 gives 70* and 30*.
 */
using System.Windows;

namespace BraveRex
{
    public class Tag
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int Match { get; set; }

        public string MatchString { get { return string.Format("{0}%", Match); } }

        public GridLength Left
        {
            get { return new GridLength(Match, GridUnitType.Star); }
        }

        public GridLength Right
        {
            get { return new GridLength(100 - Match, GridUnitType.Star); }
        }

        public bool IsSelected
        {
            get;
            set;
        }
    }
}
