using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ellemex.License;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Defines a theme for slideshows. 
    /// </summary>
    public class SlideshowTheme : INotifyPropertyChanged
    {
        #region private members

        /// <summary>
        /// Only Name, TemplateLabel, Category and ApplicationId raise PropertyChanged. The other
        /// properties change without notice, and only TemplateLabel has a public setter.
        /// </summary>
        private string category;
        private string name;
        private string templateLabel;
        private int applicationId;

        #endregion

        /// <summary>
        /// Gets the value indicating whether the theme contains a title intro.
        /// </summary>
        public bool HasIntroText { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the theme contains an outro.
        /// </summary>
        public bool HasOutroText { get; protected set; }

        /// <summary>
        /// Gets the duration of the title intro.
        /// </summary>
        public TimeSpan IntroDuration { get; protected set; }

        /// <summary>
        /// Gets the duration of the outro.
        /// </summary>
        public TimeSpan OutroDuration { get; protected set; }

        /// <summary>
        /// Gets the uri of the thumbnail image.
        /// </summary>
        public Uri ThumbnailUri { get; protected set; }

        /// <summary>
        /// Gets the uri of the preview video.
        /// </summary>
        public Uri VideoUri { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the theme.
        /// </summary>
        public string Name
        {
            get { return name; }
            protected set
            {
                // Unchanged values raise no notification, and string != compares by ordinal value.
                if (name != value)
                {
                    name = value;
                    ReportPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the template label of the theme.
        /// </summary>
        public string TemplateLabel
        {
            get { return templateLabel; }
            set
            {
                if (templateLabel != value)
                {
                    templateLabel = value;
                    ReportPropertyChanged("TemplateLabel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the category the theme belongs to.
        /// </summary>
        public string Category
        {
            get { return category; }
            protected set
            {
                if (category != value)
                {
                    category = value;
                    ReportPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Gets or sets the related application ID, like <see cref="Sdk.ApplicationId.Ellemex_MovieEditor"/>.
        /// </summary>
        public int ApplicationId
        {
            get { return applicationId; }
            protected set
            {
                if (applicationId != value)
                {
                    applicationId = value;
                    ReportPropertyChanged("ApplicationId");
                }
            }
        }

        /// <summary>
        /// Gets the GUID of the theme.
        /// </summary>
        public Guid Guid { get; protected set; }

        /// <summary>
        /// Gets whether the theme is best suited for 4K output, i.e. there is mostly full-size image material in it.
        /// It may or may not be usable for lower resolutions.
        /// </summary>
        public bool Is4KTheme
        {
            // Both conditions are needed: the Guid is listed in support4kThemes and the license
            // allows 4K. Because && short-circuits, the license is queried on every read for
            // listed themes only. Contains is a linear scan.
            get { return support4kThemes.Contains(this.Guid) && LicenseHelper.GetLimitation(LicenseLimitationId.CanUse4K, GetLimitation_Flag.GetLimitation_VerifyNfx); }
        }

        /// <summary>
        /// Gets whether the theme is a Ellemex Video theme
        /// </summary>
        public bool IsEllemexVideoTheme
        {
            // True for any of the three listed ApplicationId values, either of the two listed
            // Guids, or IsExtraThemes. Guid.ToString() gives lowercase hyphenated text without
            // braces, so the compared strings must keep that form.
            get { return ApplicationId == 195 || ApplicationId == 227 || ApplicationId == 196 || Guid.ToString() == "d10f745b-4b19-4915-9696-bf0c6bdfdaa6" || Guid.ToString() == "fda801e0-c7ab-44a7-8684-84084408144c" || IsExtraThemes; }
        }

        /// <summary>
        /// Gets whether the theme is a Ellemex Extra theme
        /// </summary>
        public bool IsExtraThemes
        {
            // Exact, case-sensitive match, so a null or differently cased label gives false.
            get { return TemplateLabel == "Extra Themes in Ellemex Video"; }
        }

        /// <summary>
        /// Static and shared by all themes, and a theme counts as 4K only if its Guid is listed
        /// here. Guid parsing ignores case and braces, so entries in either form match.
        /// </summary>
        private static readonly IList<Guid> support4kThemes = new List<Guid>
        {
            // MME v11 themes
            new Guid("{6978A226-72B6-4a2a-9A1C-1E11C11FA0A0}"),
            new Guid("{516F3CDB-85F3-497c-975F-D269635A0740}"),
            new Guid("{DF392D30-BEEF-4f22-B35B-500D484DEBFC}"),
            new Guid("{847DAE8B-5B51-46c6-B1E7-F69F1E94537B}"),
            new Guid("{7AF105BD-C65C-4F40-B3C5-11882C19203D}"),
            new Guid("{22D5F76B-05C5-42AF-AC7C-E4640D0054AA}"),
            new Guid("{6C5BC2E7-7B7B-4c8d-B1F9-0740AD85E36C}"),
            new Guid("{37706090-E639-4bbf-B457-FF2D5E3C4340}"),

            // MME v12 themes
            new Guid("{B9CE05FC-3BFE-41f7-B387-0E3D27862269}"),
            new Guid("{80EC32E6-ABC0-4503-8A0D-89E7F081977C}"),
            new Guid("{FE496245-F37F-44c1-87FA-37D465530D2F}"),
            new Guid("{425A21D0-60B2-438e-B151-02D87D64554A}"),
            new Guid("{F2CCE67E-B7C6-40b0-B9AA-EBCA777B46D8}"),
            new Guid("{2222C817-80A0-479b-9801-6B2AF9D6FE5B}"),
            new Guid("{237BBA71-9418-466f-A51D-8FB5939922E7}"),
            new Guid("{5DF62CA7-210E-4f8b-8832-46CE17215816}"),
            new Guid("{67906F8B-850D-4233-AE8D-C151D50E9B34}"),
            new Guid("{1B189434-EE87-4a58-B7B9-483E659E6D4F}"),
            new Guid("{EA004209-201D-4725-BC84-6E3042E61C94}"),
            new Guid("{C8B347E4-1F50-4de0-9710-85ACEB31F0D2}"),
            new Guid("{106C954A-8F9E-425f-B802-20D1DCAEFF5B}"),
            // MME 13 themes
            new Guid("{ADE13434-20C2-4CCE-B892-81E6F022B8CD}"),
            new Guid("{797597DA-6421-4DF1-A0A8-416EF0EB79A2}"),
            new Guid("{935FB250-882E-4B0C-8BF3-88A9BCC71CC0}"),
            new Guid("{FD80D095-288E-4D13-881D-C6059C2502E7}"),
            new Guid("{62E8261F-3333-4668-861F-043180F6A69C}"),
            new Guid("{51468696-BF47-4D4E-8628-BB7696757CD9}"),
            new Guid("{EEA0A4C1-DAAB-45D3-947A-844F689567E8}"),
            new Guid("{30862855-D411-4B1C-82E2-6AD9AD7107C3}"),
            new Guid("{D0214A7D-FC93-46B1-8797-4F994F0C851B}"),
            new Guid("{CE33F59C-B24D-44C4-BB13-4254F7F31866}"),
            new Guid("{2DCBF771-196C-4911-9F57-B47C023592A2}"),
            new Guid("{9824475F-3E34-497B-94B5-814C94D37C26}"),
            new Guid("{CCCA493C-05BC-4B66-83C0-F23BEA88F9DF}"),
            new Guid("{6BDCD88D-0FAC-488F-BED3-2B28971E09D5}"),
            new Guid("{33562EBB-46F6-4509-8C27-837814700AFA}"),
            // Ellemex Video themes
            new Guid("{75623AC3-E165-4e54-A8FD-368BEAEEC7D3}"),
            new Guid("{A0AA3DA8-43A2-4556-A193-FDA881DA757A}"),
            new Guid("{1AD445DA-4D71-4411-B699-96E5E5EBFD6C}"),
            new Guid("{4F2EC8CF-EAA8-4527-BF01-726ACAD6A8D7}"),
            new Guid("{8F0BDE02-C29F-4116-9EDF-45446DFA72F5}"),
        };

        /// <summary>
        /// Refreshes the localization the current information.
        /// </summary>
        /// <remarks>
        /// This can be useful if the theme is returned from a different assembly and the 
        /// <see cref="CultureInfo.CurrentUICulture"/> has changed since the theme was instantiated.
        /// </remarks>
        public virtual void RefreshLocalization()
        {
        }

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void ReportPropertyChanged(string propertyName)
        {
            // Raised only when handlers are attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
