/*
 * Represents one tag entry for a bindable tag list. Kind and SubKind choose, through matching
 * switch branches, a digit-prefixed group key, a localized group name and a normal/hover icon
 * pair. Name feeds a label and tooltip that cut off after 16 characters. Path and Title hold
 * folder display text, and their setters raise PropertyChanged for the dependent DisplayName2 and
 * ToolTip. The commands and IsExcluded forward to the owning ImageVideoTagsViewModel in Parent, so
 * Parent must be assigned before any of them runs.
 */
using Ellemex.Library;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary;
using System.Windows.Input;
using Elnolin.Sdk.Utils;
using System.Linq.Expressions;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public class TagItemViewModel : ISupportOccurrence, INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Backing fields for Path and Title; path is stored as null whenever it is set to an empty
        /// string.
        /// </summary>
        string path;
        string title;
        const string normalTagHoverColor = "#6E6E6E";
        const string normalTagColor = "#4A4A4A";
        /// <summary>
        /// Zero here means unset, and FontSize then reports 14.
        /// </summary>
        double fontSize;
        string fontWeight;


        #endregion

        #region Properties

        public ImageVideoTagsViewModel Parent { get; set; }


        public long Key { get; set; }
        /// <summary>
        /// Names longer than 16 characters are cut to their first 16 plus "...", so a 20-character
        /// name shows as 19 characters; IsNameTruncate uses the same threshold.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string name = Name;
                if (name == null)
                    return null;

                if (name.Length > 16)
                    return name.Substring(0, 16) + "...";

                return Name;
            }
        }
        public string Name { get; set; }
        public long Occurrence { get; set; }
        public int Kind { get; set; }
        public int SubKind { get; set; }

        /// <summary>
        /// Prefixes Name with a group digit. Ordered as strings, group 1 (Kind 2) comes first, then
        /// 2 (SubKind 10/11), 3 (Kind 3), 4 (other tags), 5 (SubKind 4/5) and 6 (SubKind 8/9). For
        /// example, Kind 1, SubKind 10 and Name "Beach" give "2Beach".
        /// </summary>
        public string GroupIndex
        {
            get
            {
                switch (Kind)
                {
                    case 2:
                        return "1" + Name;
                    case 3:
                        return "3" + Name;
                    case 1:
                        switch (SubKind)
                        {
                            case 8:
                            case 9:
                                return "6" + Name;
                            case 10:
                            case 11:
                                return "2" + Name;
                            case 4:
                            case 5:
                                return "5" + Name;
                            default:
                                return "4" + Name;
                        }
                    default:
                        return "4" + Name;
                }
            }
        }

        /// <summary>
        /// Uses the same Kind/SubKind branches as GroupIndex, so items with the same key digit also
        /// share a group name.
        /// </summary>
        public string GroupName
        {
            get
            {
                switch (Kind)
                {
                    case 2:
                        return Elnolin.Sdk.Resources.Strings.IDS_MEDIA_INFO_FACES;
                    case 3:
                        return Elnolin.Sdk.Resources.Strings.IDS_MEDIA_INFO_PLACES;
                    case 1:
                        switch (SubKind)
                        {
                            case 8:
                            case 9:
                                return Elnolin.Sdk.Resources.Strings.IDS_FOLDERS;
                            case 10:
                            case 11:
                                return Elnolin.Sdk.Resources.Strings.IDS_IMAGE_SCENE_TAG_TAB;
                            case 4:
                            case 5:
                                return Elnolin.Sdk.Resources.Strings.IDS_ALBUMS;
                            default:
                                return Elnolin.Sdk.Resources.Strings.IDS_MEDIA_INFO_TAGS;
                        }
                    default:
                        return Elnolin.Sdk.Resources.Strings.IDS_MEDIA_INFO_TAGS;
                }
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            // An empty value is stored as null so the later IsNullOrEmpty checks agree. Only a
            // real change raises events, and it raises them for ToolTip and DisplayName2 as well,
            // because both read path.
            set
            {
                string newPath = string.IsNullOrEmpty(value) ? null : value;
                if (path != newPath)
                {
                    path = newPath;
                    ReportPropertyChanged("Path");
                    ReportPropertyChanged("ToolTip");
                    ReportPropertyChanged("DisplayName2");
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    ReportPropertyChanged("DisplayName2");
                }
            }
        }

        /// <summary>
        /// Adds a "&gt;" prefix only when there is no path and Title is not a two-character value
        /// whose second character is a colon. Examples: Title "Photos" with no path gives
        /// "&gt;Photos"; Title "C:" gives "C:"; any Title with a path set is returned unchanged.
        /// Title must be non-null when path is empty, because its Length is read.
        /// </summary>
        public string DisplayName2
        {
            get
            {
                if(string.IsNullOrEmpty(path) && 
                    (Title.Length != 2 || Title[1] != ':'))
                    return ">" + Title;
                else 
                    return Title;
            }
        }

        /// <summary>
        /// Prefers the path. When there is no path, it shows Title only if Name is long enough for
        /// DisplayName to be cut off; otherwise it returns null.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (!string.IsNullOrEmpty(path))
                    return path;
                else if (IsNameTruncate)
                    return Title;
                else
                    return null;
            }
        }

        /// <summary>
        /// Pack URIs chosen by the same branches as GroupName. Kind 3 uses the same image here and
        /// in IconHover.
        /// </summary>
        public string Icon
        {
            get
            {
                switch (Kind)
                {
                    case 2:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_faces_9x9.png";
                    case 3:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/places_icon_9.png";
                    case 1:
                        switch (SubKind)
                        {
                            case 8:
                            case 9:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_folders_9x9.png";
                            case 10:
                            case 11:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_scene_tag_9x9_normal.png";
                            case 4:
                            case 5:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_albums_9x9.png";
                            default:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9.png";
                        }
                    default:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9.png";
                }
            }
        }

        public string IconHover
        {
            get
            {
                switch (Kind)
                {
                    case 2:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_faces_9x9_hover.png";
                    case 3:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/places_icon_9.png";
                    case 1:
                        switch (SubKind)
                        {
                            case 8:
                            case 9:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_folders_9x9_hover.png";
                            case 10:
                            case 11:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_scene_tag_9x9_hover.png";
                            case 4:
                            case 5:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_albums_9x9_hover.png";
                            default:
                                return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9_hover.png";
                        }
                    default:
                        return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9_hover.png";
                }
            }
        }

        public bool IsNameTruncate
        {
            get
            {
                string name = Name;
                if (name == null)
                    return false;

                if (name.Length > 16)
                    return true;

                return false;
            }
        }


        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Used in binding")]
        public string ItemEffect { get { return normalTagColor; } }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Used in binding")]
        public string HoverEffect { get { return normalTagHoverColor; } }

        /// <summary>
        /// A stored 0, whether from the start or set explicitly, is reported as 14. Events fire
        /// only when the stored value changes.
        /// </summary>
        public double FontSize
        {
            get
            {
                return fontSize != 0 ? fontSize : 14;
            }
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    ReportPropertyChanged("FontSize");
                }
            }
        }
        /// <summary>
        /// A null weight is reported as "Normal".
        /// </summary>
        public string FontWeight
        {
            get
            {
                return fontWeight ?? "Normal";
            }
            set
            {
                if (fontWeight != value)
                {
                    fontWeight = value;
                    ReportPropertyChanged("FontWeight");
                }
            }
        }

        /// <summary>
        /// Each get builds a new command that can always execute. It passes this item to Parent, so
        /// Parent must be non-null when the command runs.
        /// </summary>
        public ICommand AddTagToSelectedCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => Parent.AddTagToSelected(this),
                };
            }
        }

        public ICommand RemoveTagFromSelectedCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => Parent.RemoveTagFromSelected(this),
                };
            }
        }

        /// <summary>
        /// A null parameter flips IsExcluded. Any other parameter is parsed from its ToString text:
        /// "True" sets true, "False" sets false, and anything that will not parse leaves the flag
        /// unchanged.
        /// </summary>
        public ICommand ExcludedCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (p) =>
                    {
                        if (p == null)
                        {
                            IsExcluded = !IsExcluded;
                        }
                        else
                        {
                            bool boolValue;
                            if (bool.TryParse(p.ToString(), out boolValue))
                            {
                                IsExcluded = boolValue;
                            }
                        }
                    }
                };
            }
        }

        bool isExcluded = false;
        public bool IsExcluded
        {
            get
            {
                return isExcluded;
            }
            // The field is set and PropertyChanged raised before Parent.ToggleExcluded is called,
            // so the parent sees the new value. Setting the current value does nothing; a real
            // change needs Parent to be set.
            set
            {
                if (value != isExcluded)
                {
                    isExcluded = value;
                    ReportPropertyChanged("IsExcluded");
                    Parent.ToggleExcluded();
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when there is at least one handler. The other setters use it
        /// with literal property names.
        /// </summary>
        public void ReportPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion


    }
}
