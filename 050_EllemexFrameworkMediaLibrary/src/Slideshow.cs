/*
 * Defines two Entity Framework entity classes: a slideshow (or a photobook, told apart by Kind)
 * and the files placed in it, each with scalar properties whose setters report every change to the
 * context. The context-taking Slideshow factories build an object, add it to the context and save
 * at once. AddFile and CreateNewSlideshowFile add SlideshowFile rows linked through FKSlideshow
 * and ordered by a Position counter, but do not save. The two music settings are not columns but
 * separate Property records scoped to the slideshow; they are loaded when the key property reports
 * a change and created the first time a setting is turned on. Both Delete methods mark an object
 * for deletion in its context and pass any error to a trace call instead of throwing.
 */
using System;
using System.Data;
using System.Data.Entity;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Represents an instance of the EntityType Model.Slideshow - <see cref="T:Ellemex.Framework.MediaLibrary.Slideshow" />
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Model", Name="Slideshow")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public class Slideshow : EntityBase
    {
        /// <summary>
        /// Backing fields for the mapped columns. The setters write them only through
        /// SetValidValue, between ReportPropertyChanging and ReportPropertyChanged, so the context
        /// sees each change before and after it happens.
        /// </summary>
        private long _PKSlideshow;
        private string _Name;
        private System.Nullable<long> _SlideDuration;
        private System.Nullable<int> _VolumeMix;
        private string _OpeningTitle;
        private string _ClosingTitle;
        private string _ThemeGuid;
        private string _TemplateLabel;
        private System.Nullable<bool> _IsPanAndZoomDisabled;
        private short _Kind;
        private long _Pages;
        private string _ProjectGuid;
        private System.Nullable<System.DateTime> _CreationTime;
        private System.Nullable<System.DateTime> _ModificationTime;

        /// <summary>
        /// Create a new Slideshow object.
        /// </summary>
        /// <param name="pKSlideshow">Initial value of the PKSlideshow property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="kind">Initial value of the Kind property.</param>
        /// <param name="pages">Initial value of the Pages property.</param>
        public static Slideshow CreateSlideshow(long pKSlideshow, string name, short kind, long pages)
        {
            // Four-argument factory. The optional columns stay null and the two skip flags stay
            // false, because these are their starting values on a new object.
            Slideshow slideshow = new Slideshow();
            slideshow.PKSlideshow = pKSlideshow;
            slideshow.Name = name;
            slideshow.Kind = kind;
            slideshow.Pages = pages;
            return slideshow;
        }

        /// <summary>
        /// Entity key column. Unlike the other setters, this one reports only when the value
        /// actually differs. Assigning 0 to a new object, which already holds 0, therefore raises
        /// no change and does not trigger the music-setting lookup in self_PropertyChanged.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long PKSlideshow
        {
            get
            {
                return _PKSlideshow;
            }
            set
            {
                if (_PKSlideshow != value)
                {
                    this.ReportPropertyChanging("PKSlideshow");
                    _PKSlideshow = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "PKSlideshow");
                    this.ReportPropertyChanged("PKSlideshow");
                }
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                // Passing false to SetValidValue rejects null, so a null name throws
                // ConstraintException before the field changes. CreateSlideshow(context, null)
                // therefore fails before anything is added to the context.
                _Name = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Name");
                this.ReportPropertyChanged("Name");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> SlideDuration
        {
            get
            {
                return _SlideDuration;
            }
            set
            {
                // From here on, each setter reports a change on every assignment, even when the
                // same value is assigned again.
                this.ReportPropertyChanging("SlideDuration");
                _SlideDuration = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "SlideDuration");
                this.ReportPropertyChanged("SlideDuration");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> VolumeMix
        {
            get
            {
                return _VolumeMix;
            }
            set
            {
                this.ReportPropertyChanging("VolumeMix");
                _VolumeMix = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "VolumeMix");
                this.ReportPropertyChanged("VolumeMix");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OpeningTitle
        {
            get
            {
                return _OpeningTitle;
            }
            set
            {
                this.ReportPropertyChanging("OpeningTitle");
                // Passing true to SetValidValue accepts null, which matches IsNullable = true on
                // the attribute, so the title can be cleared.
                _OpeningTitle = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "OpeningTitle");
                this.ReportPropertyChanged("OpeningTitle");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ClosingTitle
        {
            get
            {
                return _ClosingTitle;
            }
            set
            {
                this.ReportPropertyChanging("ClosingTitle");
                _ClosingTitle = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "ClosingTitle");
                this.ReportPropertyChanged("ClosingTitle");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ThemeGuid
        {
            get
            {
                return _ThemeGuid;
            }
            set
            {
                this.ReportPropertyChanging("ThemeGuid");
                _ThemeGuid = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "ThemeGuid");
                this.ReportPropertyChanged("ThemeGuid");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TemplateLabel
        {
            get
            {
                return _TemplateLabel;
            }
            set
            {
                this.ReportPropertyChanging("TemplateLabel");
                _TemplateLabel = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "TemplateLabel");
                this.ReportPropertyChanged("TemplateLabel");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<bool> IsPanAndZoomDisabled
        {
            get
            {
                return _IsPanAndZoomDisabled;
            }
            set
            {
                this.ReportPropertyChanging("IsPanAndZoomDisabled");
                _IsPanAndZoomDisabled = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "IsPanAndZoomDisabled");
                this.ReportPropertyChanged("IsPanAndZoomDisabled");
            }
        }
        /// <summary>
        /// Holds a SlideshowKind value cast to short. The context-taking factories store
        /// SlideshowKind.Photobook or SlideshowKind.Slideshow here.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public short Kind
        {
            get
            {
                return _Kind;
            }
            set
            {
                this.ReportPropertyChanging("Kind");
                _Kind = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Kind");
                this.ReportPropertyChanged("Kind");
            }
        }
        /// <summary>
        /// CreateSlideshow(context, name) stores 0 here, while CreatePhotobook stores the caller's
        /// page count unchanged.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Pages
        {
            get
            {
                return _Pages;
            }
            set
            {
                this.ReportPropertyChanging("Pages");
                _Pages = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Pages");
                this.ReportPropertyChanged("Pages");
            }
        }
        /// <summary>
        /// Stored as text. CreatePhotobook writes projectId.ToString() and CreateSlideshow(context,
        /// name) writes Guid.Empty.ToString(), so code reading it gets a string, not a Guid.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ProjectGuid
        {
            get
            {
                return _ProjectGuid;
            }
            set
            {
                this.ReportPropertyChanging("ProjectGuid");
                _ProjectGuid = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "ProjectGuid");
                this.ReportPropertyChanged("ProjectGuid");
            }
        }

        /// <summary>
        /// Non-nullable flag that starts false. No factory here sets either skip flag, so both stay
        /// false until assigned.
        /// </summary>
        private bool _SkipIntroSlide = false;
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SkipIntroSlide
        {
            get
            {
                return _SkipIntroSlide;
            }
            set
            {
                this.ReportPropertyChanging("SkipIntroSlide");
                _SkipIntroSlide = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "SkipIntroSlide");
                this.ReportPropertyChanged("SkipIntroSlide");
            }
        }
        private bool _SkipOutroSlide = false;
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SkipOutroSlide
        {
            get
            {
                return _SkipOutroSlide;
            }
            set
            {
                this.ReportPropertyChanging("SkipOutroSlide");
                _SkipOutroSlide = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "SkipOutroSlide");
                this.ReportPropertyChanged("SkipOutroSlide");
            }
        }
        /// <summary>
        /// Every factory passes null for both timestamps, and nothing in this class fills them in.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> CreationTime
        {
            get
            {
                return _CreationTime;
            }
            set
            {
                this.ReportPropertyChanging("CreationTime");
                _CreationTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "CreationTime");
                this.ReportPropertyChanged("CreationTime");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> ModificationTime
        {
            get
            {
                return _ModificationTime;
            }
            set
            {
                this.ReportPropertyChanging("ModificationTime");
                _ModificationTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ModificationTime");
                this.ReportPropertyChanged("ModificationTime");
            }
        }

        // position given to the next file added to this slideshow
        int position = Int32.MaxValue / 2;

        /// <summary>
        /// Keys under which the two music settings are stored as Property records scoped to this
        /// slideshow. The PropertyName constants below carry the same text but are used as the
        /// names in the change notifications for IsOwnMusicEnabled and IsUseNoMusic.
        /// </summary>
        const string IsOwnMusicEnabledKey = "IsOwnMusicEnabled";
        const string IsUseNoMusicKey = "IsUseNoMusic";

        const string IsOwnMusicEnabledPropertyName = "IsOwnMusicEnabled";
        const string IsUseNoMusicPropertyName = "IsUseNoMusic";

        /// <summary>
        /// Cached Property records. They are set by self_PropertyChanged or by a setter enabling
        /// the setting, and a null record reads as false in both getters.
        /// </summary>
        Property isOwnMusicEnabledProperty;
        Property isUseNoMusicProperty;

        /// <summary>
        /// The object subscribes to its own PropertyChanged. On an EF entity, ReportPropertyChanged
        /// raises PropertyChanged, and this is how a key assignment in the PKSlideshow setter
        /// reaches self_PropertyChanged.
        /// </summary>
        public Slideshow()
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(self_PropertyChanged);
        }
        private void self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // we wait for the PKSlideshow to be set
            if (e.PropertyName == "PKSlideshow")
            {
                // The lookup must wait for the key because the scope comes from GetScopeOf(this).
                // Both lookups run again on every key change and overwrite the cached records. The
                // getters treat a null result as false.
                Property.TryGet(Context, EntityBase.GetScopeOf(this), IsOwnMusicEnabledKey, out isOwnMusicEnabledProperty);
                Property.TryGet(Context, EntityBase.GetScopeOf(this), IsUseNoMusicKey, out isUseNoMusicProperty);
            }
        }

        public bool IsOwnMusicEnabled
        {
            get
            {
                // A missing record reads as false, so reading this property never creates anything
                // in the store.
                if (isOwnMusicEnabledProperty != null)
                {
                    // The stored Value must hold a bool; the unboxing cast throws
                    // InvalidCastException otherwise.
                    return (bool)isOwnMusicEnabledProperty.Value;
                }
                return false;
            }
            set
            {
                // Enabling calls GetOrCreate only when no record is cached, then writes true and
                // raises the notification. The notification is raised even if the value was
                // already true.
                if (value)
                {

                    if (isOwnMusicEnabledProperty == null)
                    {
                        isOwnMusicEnabledProperty = Property.GetOrCreate(Context, EntityBase.GetScopeOf(this), IsOwnMusicEnabledKey);
                    }
                    isOwnMusicEnabledProperty.Value = value;

                    OnPropertyChanged(IsOwnMusicEnabledPropertyName);

                }

                else

                {

                    // Disabling never creates a record. It writes and notifies only when a cached
                    // record currently holds true. For example, with no record, the getter returns
                    // false and setting false is a no-op.
                    if (isOwnMusicEnabledProperty != null && (bool)isOwnMusicEnabledProperty.Value)
                    {
                        isOwnMusicEnabledProperty.Value = value;
                        OnPropertyChanged(IsOwnMusicEnabledPropertyName);
                    }
                }
            }
        }
        public bool IsUseNoMusic
        {
            get
            {
                if (isUseNoMusicProperty != null)
                {
                    return (bool)isUseNoMusicProperty.Value;
                }
                return false;
            }
            set
            {
                // Same pattern as IsOwnMusicEnabled: true creates the record if needed and always
                // notifies. The two flags are independent, and setting one does not change the
                // other.
                if (value)
                {

                    if (isUseNoMusicProperty == null)
                    {
                        isUseNoMusicProperty = Property.GetOrCreate(Context, EntityBase.GetScopeOf(this), IsUseNoMusicKey);
                    }
                    isUseNoMusicProperty.Value = value;

                    OnPropertyChanged(IsUseNoMusicPropertyName);

                }

                else

                {

                    // False writes and notifies only when a record exists and holds true, so a
                    // repeated false raises no second notification.
                    if (isUseNoMusicProperty != null && (bool)isUseNoMusicProperty.Value)
                    {
                        isUseNoMusicProperty.Value = value;
                        OnPropertyChanged(IsUseNoMusicPropertyName);
                    }
                }
            }
        }


        /// <summary>
        /// Creates a new photobook with given name, page count and project.
        /// The context is immediately saved.
        /// </summary>
        public static Slideshow CreatePhotobook(Entities context, string name, long pages, Guid projectId)
        {
            // A null context throws before any object is built. Name and pages are not checked
            // here, but a null name still fails inside the Name setter.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The named arguments select the seven-parameter CreateSlideshow overload below. Key 0
            // equals the new object's default, so no key change is reported and no music-setting
            // lookup happens yet.
            var slideshow = Slideshow.CreateSlideshow(
                    keySlideshow: 0,
                    name: name,
                    kind: (short)SlideshowKind.Photobook,
                    pages: pages,
                    projectGuid: projectId.ToString(),
                    creationTime: null,
                    modificationTime: null
                );

            // The object is added and the library is saved before returning, so the caller
            // receives an entity that is already in the context.
            context.AddToSlideshow(slideshow);
            context.MediaLibrary.Save(true);

            return slideshow;
        }


        /// <summary>
        /// Creates a new slideshow with given name and default values.
        /// The context is immediately saved.
        /// </summary>
        public static Slideshow CreateSlideshow(Entities context, string name)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Same path as CreatePhotobook, but with Kind Slideshow, 0 pages and the empty Guid's
            // text as project.
            var slideshow = Slideshow.CreateSlideshow(
                    keySlideshow: 0,
                    name: name,
                    kind: (short)SlideshowKind.Slideshow,
                    pages: 0,
                    projectGuid: Guid.Empty.ToString(),
                    creationTime: null,
                    modificationTime: null
                );
            // The opening title starts as the slideshow's name; CreatePhotobook leaves it null.
            slideshow.OpeningTitle = name;

            context.AddToSlideshow(slideshow);
            context.MediaLibrary.Save(true);

            return slideshow;
        }
        /// <summary>
        /// Seven-argument factory used by both context-taking factories. It only builds the object
        /// and sets each value through its setter, so the same null and change-report rules apply.
        /// It does not add the object to any context.
        /// </summary>
        public static Slideshow CreateSlideshow(long keySlideshow, string name, short kind, long pages, string projectGuid, DateTime? creationTime, DateTime? modificationTime)
        {
            Slideshow slideshow = new Slideshow();
            slideshow.PKSlideshow = keySlideshow;
            slideshow.Name = name;
            slideshow.Kind = kind;
            slideshow.Pages = pages;
            slideshow.ProjectGuid = projectGuid;
            slideshow.CreationTime = creationTime;
            slideshow.ModificationTime = modificationTime;

            return slideshow;
        }
        public SlideshowFile AddFile(File newItem)
        {
            // A null file throws here; a File whose key is 0 or unsaved is not checked.
            if (newItem == null) throw new ArgumentNullException("newItem");
            // Position comes from this object's counter, which starts at Int32.MaxValue / 2 =
            // 1073741823. With post-increment, the first AddFile on this object uses 1073741823,
            // the next 1073741824, and so on. FKSlideshow is copied from PKSlideshow at this
            // moment, so the slideshow's key must already be set. The new row is added to the
            // context but not saved.
            return SlideshowFile.CreateNewSlideshowFile(this.Context, this, newItem.PKFile, position++);
        }

        public static void Delete(Slideshow slideshow)
        {
            if (slideshow == null)
                throw new ArgumentNullException("slideshow");
            var context = slideshow.Context;
            try
            {
                // A slideshow that is no longer alive is skipped silently.
                if (slideshow.IsObjectAlive)
                {
                    // Looks up the instance the context tracks under this key. DeleteObject then
                    // marks it deleted, and the row is removed only on the next save, which this
                    // method does not perform.
                    object objToDelete = context.GetObjectByKey(slideshow.EntityKey);

                    context.DeleteObject(objToDelete);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the delete is traced and swallowed, so the
                // caller cannot tell whether the delete happened.
                MHStackTrace.Instance.Trace(ex);
            }
        }

        public static void RemoveFile(SlideshowFile slideshowFile)
        {
            // Forwards to SlideshowFile.Delete, so it has the same null check, the same alive
            // guard and the same swallowed errors.
            SlideshowFile.Delete(slideshowFile);
        }

    }

    /// <summary>
    /// Represents an instance of the EntityType Model.SlideshowFile - <see cref="T:Ellemex.Framework.MediaLibrary.SlideshowFile" />
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Model", Name="SlideshowFile")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    public class SlideshowFile : EntityBase
    {
        /// <summary>
        /// Each row links one File (FKFile) to one Slideshow (FKSlideshow) at a Position. TrimBegin
        /// and TrimEnd are optional and stay null when created through the factories.
        /// </summary>
        private long _PKSlideshowFile;
        private long _FKSlideshow;
        private long _FKFile;
        private int _Position;
        private global::System.Nullable<long> _TrimBegin;
        private global::System.Nullable<long> _TrimEnd;

        /// <summary>
        /// Create a new SlideshowFile object.
        /// </summary>
        /// <param name="pKSlideshowFile">Initial value of the PKSlideshowFile property.</param>
        /// <param name="fKSlideshow">Initial value of the FKSlideshow property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        /// <param name="position">Initial value of the Position property.</param>
        public static SlideshowFile CreateSlideshowFile(long pKSlideshowFile, long fKSlideshow, long fKFile, int position)
        {
            // Sets the four required columns through their setters; the trim values stay null.
            SlideshowFile slideshowFile = new SlideshowFile();
            slideshowFile.PKSlideshowFile = pKSlideshowFile;
            slideshowFile.FKSlideshow = fKSlideshow;
            slideshowFile.FKFile = fKFile;
            slideshowFile.Position = position;
            return slideshowFile;
        }

        /// <summary>
        /// Like PKSlideshow, the key setter reports only on an actual change; the remaining setters
        /// report on every assignment.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long PKSlideshowFile
        {
            get
            {
                return _PKSlideshowFile;
            }
            set
            {
                if (_PKSlideshowFile != value)
                {
                    this.ReportPropertyChanging("PKSlideshowFile");
                    _PKSlideshowFile = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "PKSlideshowFile");
                    this.ReportPropertyChanged("PKSlideshowFile");
                }
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FKSlideshow
        {
            get
            {
                return _FKSlideshow;
            }
            set
            {
                this.ReportPropertyChanging("FKSlideshow");
                _FKSlideshow = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "FKSlideshow");
                this.ReportPropertyChanged("FKSlideshow");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long FKFile
        {
            get
            {
                return _FKFile;
            }
            set
            {
                this.ReportPropertyChanging("FKFile");
                _FKFile = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "FKFile");
                this.ReportPropertyChanged("FKFile");
            }
        }
        /// <summary>
        /// Orders the files within a slideshow. Values from AddFile start at 1073741823 and grow by
        /// one per call on the same Slideshow object.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                this.ReportPropertyChanging("Position");
                _Position = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Position");
                this.ReportPropertyChanged("Position");
            }
        }
        /// <summary>
        /// Optional value; null is accepted and no range is checked here.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> TrimBegin
        {
            get
            {
                return _TrimBegin;
            }
            set
            {
                this.ReportPropertyChanging("TrimBegin");
                _TrimBegin = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "TrimBegin");
                this.ReportPropertyChanged("TrimBegin");
            }
        }
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> TrimEnd
        {
            get
            {
                return _TrimEnd;
            }
            set
            {
                this.ReportPropertyChanging("TrimEnd");
                _TrimEnd = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "TrimEnd");
                this.ReportPropertyChanged("TrimEnd");
            }
        }

        public static SlideshowFile CreateNewSlideshowFile(Entities context, Slideshow slideshow, long fileKey, int pos)
        {
            // Null context or slideshow throws. fileKey and pos are taken as given, with no check
            // against existing rows.
            if (context == null) throw new ArgumentNullException("context");
            if (slideshow == null) throw new ArgumentNullException("slideshow");
            // Key 0 and the slideshow's current PKSlideshow are passed. Unlike the Slideshow
            // factories, this adds the row to the context without saving it.
            var slideshowFile = CreateSlideshowFile(
                        pKSlideshowFile: 0,
                        fKFile: fileKey,
                        fKSlideshow: slideshow.PKSlideshow,
                        position: pos
                    );
            context.AddToSlideshowFile(slideshowFile);
            return slideshowFile;
        }

        public static void Delete(SlideshowFile slideshowFile)
        {
            if (slideshowFile == null)
                throw new ArgumentNullException("slideshowFile");
            var context = slideshowFile.Context;
            try
            {
                // Mirrors Slideshow.Delete: an object that is not alive is skipped, the tracked
                // instance is marked deleted, nothing is saved here, and errors are traced and
                // swallowed.
                if (slideshowFile.IsObjectAlive)
                {
                    object objToDelete = context.GetObjectByKey(slideshowFile.EntityKey);

                    context.DeleteObject(objToDelete);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
