/*
 * Builds and caches a shared table of WPF FontFamily objects, keyed by the font names that a
 * NEEPro editing engine COM object reports. Initialize fills the table by calling
 * EnumerateMediaFonts on Instance, then sets IsInitialized and raises Initialized; later calls
 * return early while the table has entries. Enumeration asks the engine's effect manager for each
 * name by index, releases both COM objects, drops the names in SkipList and rebuilds the table
 * sorted by name. FontFamilies hands out the cached table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using DorleRex.Helper;

namespace DorleRex.Timeline.Helper
{
    public sealed class FontManager : SingletonObject<FontManager>
    {
        public event EventHandler<EventArgs> Initialized;

        public bool IsInitialized
        {
            get;
            set;
        }

        #region Fields

        private Dictionary<string, FontFamily> _fontFamilies = new Dictionary<string, FontFamily>();

        #endregion Fields

        #region Constructors

        private FontManager()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Only a non-empty table stops the work, so a run that found no fonts is repeated on the
        /// next call, even though IsInitialized and Initialized were already set.
        /// </summary>
        public void Initialize()
        {
            if (!_fontFamilies.IsNullOrEmpty())
            {
                return;
            }

            Instance.EnumerateMediaFonts();
            IsInitialized = true;

            if (Initialized != null)
            {
                Initialized(this, EventArgs.Empty);
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns the cached dictionary itself, not a copy; if reaching Instance throws
        /// InvalidOperationException, the message is traced and a new empty dictionary is returned.
        /// </summary>
        public static Dictionary<string, FontFamily> FontFamilies
        {
            get
            {
                try
                {
                    return Instance._fontFamilies;
                }
                catch (InvalidOperationException ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }

                return new Dictionary<string, FontFamily>();
            }
        }

        #endregion Properties

        #region Non-public methods

        private void EnumerateMediaFonts()
        {
            // Clearing first means a repeated enumeration starts from an empty table and does not
            // merge with old names.
            _fontFamilies.Clear();
            string[] SkipList = new string[] { "HoloLens MDL2 Assets", "MS Outlook", "MS Reference Specialty", "MT Extra", "Segoe MDL2 Assets", "Bookshelf Symbol 7", "Marlett", "Webdings", "Wingdings", "Wingdings 2", "Wingdings 3", "Symbol" };
            NEEPro.IEditingEngine EditingEngine = null;
            NEEPro.IEffectManager EffectManager = null;

            try
            {
                EditingEngine = new NEEPro.EditingEngineClass();
                EffectManager = EditingEngine.GetEffectManager();
                if (EffectManager != null)
                {
                    uint family_count = EffectManager.GetFontFamilySize();
                    for (uint i = 0; i < family_count; i++)
                    {
                        string m_bstrFontFamiliy = EffectManager.GetFontNameByIndex(i);
                        // A name reported more than once is added only the first time.
                        if (!_fontFamilies.ContainsKey(m_bstrFontFamiliy))
                        {
                            _fontFamilies.Add(m_bstrFontFamiliy, new FontFamily(m_bstrFontFamiliy));
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                // These four exception types return at once, so the skip list and sorting below
                // are not applied; any other exception is traced and still reaches those steps.
                MHStackTrace.Instance.TraceMessage(ex.Message);
                return;
            }
            catch (ArgumentNullException ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
                return;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
                return;
            }
            catch (InvalidOperationException ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
                return;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            finally
            {
                // Each COM reference is released whether enumeration succeeded or threw, but only
                // if it was created and is a COM object.
                if (EditingEngine != null && Marshal.IsComObject(EditingEngine))
                {
                    Marshal.ReleaseComObject(EditingEngine);
                }

                if (EffectManager != null && Marshal.IsComObject(EffectManager))
                {
                    Marshal.ReleaseComObject(EffectManager);
                }
            }

            foreach (string fontName in SkipList)
            {
                _fontFamilies.Remove(fontName);
            }

            // The field is replaced by a new dictionary built in key order, so a reference taken
            // earlier from FontFamilies still holds the old unsorted one.
            _fontFamilies = _fontFamilies.OrderBy(item => item.Key).ToDictionary(item => item.Key, item => item.Value);
        }

        #endregion Non-public methods
    }
}
