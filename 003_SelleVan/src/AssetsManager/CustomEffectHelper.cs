using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Custom effects are files: &lt;folder&gt;\&lt;effect GUID&gt;\&lt;name&gt;.xml, in the custom text
    /// folder for texts and the custom effect folder otherwise.
    /// </summary>
    public static class CustomEffectHelper
    {
        private const string Extension = ".xml";
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(CustomProperty));

        private static string GetRootFolder(AssetType type)
        {
            return type == AssetType.Text ? AppData.AppCustomTextFolder : AppData.AppCustomEffectFolder;
        }

        /// <summary>
        /// The file of the custom effect; subFolder (may be empty) goes between the GUID folder and the name.
        /// </summary>
        public static string GetEffectPath(AssetType type, Guid neeGuid, string name, string subFolder)
        {
            string folder = Path.Combine(GetRootFolder(type), neeGuid.ToString("D"));
            if (!string.IsNullOrEmpty(subFolder))
            {
                folder = Path.Combine(folder, subFolder);
            }
            return Path.Combine(folder, name + Extension);
        }

        public static void SaveProperties(string path, SelleVan.Editing.PropertySet propertySet)
        {
            CustomProperty customProperty = new CustomProperty();
            customProperty.EffectProperty = new SelleVan.Editing.EffectProperty();
            propertySet.Serialize(customProperty.EffectProperty);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                _serializer.Serialize(stream, customProperty);
            }
        }

        /// <summary>
        /// The saved settings, or null when there is no such file.
        /// </summary>
        public static CustomProperty LoadMyProperties(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(path))
            {
                return _serializer.Deserialize(stream) as CustomProperty;
            }
        }

        /// <summary>
        /// The saved custom effects of the category, by root effect: each GUID folder's file names.
        /// </summary>
        public static IDictionary<GuidAndName, IList<string>> GetCustomEffects(CategoryType type)
        {
            Dictionary<GuidAndName, IList<string>> result = new Dictionary<GuidAndName, IList<string>>();
            string root = GetRootFolder(type == CategoryType.Text ? AssetType.Text : AssetType.VideoEffect);
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return result;
            }
            foreach (string folder in Directory.GetDirectories(root))
            {
                Guid id;
                if (!Guid.TryParse(Path.GetFileName(folder), out id))
                {
                    continue;
                }
                List<string> names = new List<string>();
                foreach (string file in Directory.GetFiles(folder, "*" + Extension))
                {
                    names.Add(Path.GetFileNameWithoutExtension(file));
                }
                if (names.Count > 0)
                {
                    result.Add(new GuidAndName(id, null), names);
                }
            }
            return result;
        }
    }
}
