/*
 * Holds a movie theme as an asset made of a list of configurations, each naming its own template
 * file. Configurations are only ever appended, through AddConfiguration, which rejects null. The
 * first configuration added gives the theme its Guid. The copy constructor that Clone uses copies
 * the configuration entries into the copy's own list and carries over the descriptive properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A movie theme of the content packs, with one configuration per aspect ratio and resolution.
    /// A theme is known by the GUID of its first configuration.
    /// </summary>
    public class MovieThemeAsset : Asset
    {
        /// <summary>
        /// Can only be appended to, and its order matters because element 0 supplies Guid.
        /// </summary>
        private readonly List<MovieThemeConfig> _configurations = new List<MovieThemeConfig>();

        public MovieThemeAsset(string name)
            : base(name, MediaTypes.MovieWizardTemplate)
        {
            // A new theme starts usable; the copy constructor carries over whatever CanUse the
            // source had.
            CanUse = true;
        }

        public MovieThemeAsset(MovieThemeAsset asset)
            : base(asset)
        {
            _configurations.AddRange(asset._configurations);
            Author = asset.Author;
            Category = asset.Category;
            CanUse = asset.CanUse;
            IsPortrait = asset.IsPortrait;
            PackageAffiliation = asset.PackageAffiliation;
            SortPriority = asset.SortPriority;
        }

        public Guid Guid
        {
            // Guid.Empty until a configuration is added, so a theme with no configurations shares
            // that empty Guid with every other such theme.
            get { return _configurations.Count > 0 ? _configurations[0].Guid : Guid.Empty; }
        }

        public ReadOnlyCollection<MovieThemeConfig> Configurations
        {
            // A read-only wrapper over the live list: later AddConfiguration calls show through
            // it, but callers cannot add or remove through it.
            get { return _configurations.AsReadOnly(); }
        }

        public string Author { get; set; }

        public string Category { get; set; }

        public bool CanUse { get; set; }

        public bool IsPortrait { get; set; }

        public int PackageAffiliation { get; set; }

        public double SortPriority { get; set; }

        public void AddConfiguration(MovieThemeConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            _configurations.Add(config);
        }

        /// <summary>
        /// True when the theme has configurations and all their template files are there.
        /// </summary>
        public bool FileExists()
        {
            if (_configurations.Count == 0)
            {
                return false;
            }
            foreach (MovieThemeConfig config in _configurations)
            {
                // One empty or missing template path makes the whole theme count as absent. For
                // example, with three configurations and the second file gone, the loop returns
                // false at the second one.
                if (string.IsNullOrEmpty(config.TemplateFile) || !File.Exists(config.TemplateFile))
                {
                    return false;
                }
            }
            return true;
        }

        public override object Clone()
        {
            return new MovieThemeAsset(this);
        }
    }
}
