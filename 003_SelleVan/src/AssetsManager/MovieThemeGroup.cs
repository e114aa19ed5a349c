/*
 * Extends StaticGroup with theme-group facts (package, permanence, sort order, orientation and
 * bonus) that are set once in the constructor and read-only afterwards.
 */
namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A group of movie themes of one name, content package and orientation.
    /// </summary>
    public class MovieThemeGroup : StaticGroup
    {
        public MovieThemeGroup(string name, int packageAffiliation, MediaTypes type, bool isPermanent, double sortPriority, bool isPortrait, bool isBonus)
            : base(name, type)
        {
            PackageAffiliation = packageAffiliation;
            IsPermanent = isPermanent;
            SortPriority = sortPriority;
            IsPortrait = isPortrait;
            IsBonus = isBonus;
        }

        public int PackageAffiliation { get; private set; }

        public bool IsPermanent { get; private set; }

        public double SortPriority { get; private set; }

        public bool IsPortrait { get; private set; }

        public bool IsBonus { get; private set; }
    }
}
