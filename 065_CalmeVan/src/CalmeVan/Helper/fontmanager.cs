/*
 * Holds font data for the editor. LOGFONT mirrors the native font layout for interop calls, and
 * FontTemplate holds one text preset's fill, outline, shadow and font settings. FontManager builds
 * both lists when it is constructed: it scans a Fonts folder next to the running executable,
 * parses every .xml preset file, loads each preset's thumbnail and keeps templates and images in
 * lists. A template's thumnailIndex points into TemplateImages. The static properties only return
 * the lists held by FontManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace CalmeVan.Helper
{
    /// <summary>
    /// to store Font logics
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    public class LOGFONT
    {
        /// <summary>
        /// Sequential layout with a Unicode charset matches the Win32 LOGFONTW layout: five ints,
        /// eight bytes, then the face name. The fields must stay in this order, because marshalling
        /// follows declaration order.
        /// </summary>
        public int lfHeight = 0;
        public int lfWidth = 0;
        public int lfEscapement = 0;
        public int lfOrientation = 0;
        public int lfWeight = 0;
        public byte lfItalic = 0;
        public byte lfUnderline = 0;
        public byte lfStrikeOut = 0;
        public byte lfCharSet = 0;
        public byte lfOutPrecision = 0;
        public byte lfClipPrecision = 0;
        public byte lfQuality = 0;
        public byte lfPitchAndFamily = 0;
        /// <summary>
        /// Marshalled as an inline buffer of 32 characters; a longer name is cut to fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String lfFaceName;
    }

    /// <summary>
    /// store font fill, color, opcatiy, and other line styles
    /// </summary>
    public class FontTemplate
    {
        /// <summary>
        /// The parser sets the fill modes to 0 for the text "Pure" and to 1 for any other text,
        /// including empty text.
        /// </summary>
        public FontFillMode FillMode;
        /// <summary>
        /// Colours are parsed with int.TryParse, so only plain decimal text is accepted: "255"
        /// works, while "0xFF" leaves the field at 0.
        /// </summary>
        public int Color = 0x0;
        public int GradientColor = 0x0;
        public double GradientAngle = 0;
        public double Opacity = 0;

        public bool IsMultiLine = false;
        public int TileTex = 0;

        public FontFillMode ShadowFillMode;
        public int ShadowColor = 0x0;
        public int ShadowGradientColor = 0x0;
        public double ShadowGradientAngle = 0;
        public double ShadowAngle = 0;
        public double ShadowDistance = 0;
        public double ShadowOpacity = 0;
        public double ShadowSmooth = 0;

        public FontFillMode OutlineFillMode;
        public int OutlineColor = 0x0;
        public int OutlineGradientColor = 0x0;
        public double OutlineGradientAngle = 0;
        public double OutlineOpacity = 0;
        public double OutlineThickness = 0;
        public double OutlineTileTex = 0;

        public string FontName;
        public int FontSize;
        public int FontStyle;
        /// <summary>
        /// Index into TemplateImages at the moment the thumbnail was added; the image list can hold
        /// more entries than the template list, so the two positions can differ.
        /// </summary>
        public int thumnailIndex;

        /// <summary>
        /// Center is also kept when the XML alignment text is not Center, Left or Right.
        /// </summary>
        public TextAlignment Alignment = TextAlignment.Center;
    }

    /// <summary>
    /// a singleton to store each font's information
    /// </summary>
    public sealed class FontManager : SingletonObject<FontManager>
    {
        /// <summary>
        /// Each list is filled only by the constructor's enumeration; later additions show up in
        /// every caller, because the static properties return these same list objects.
        /// </summary>
        private IList<string> _fontFamilies = new List<string>();
        /// <summary>
        /// Gets an image for every thumbnail file found, even for presets that are then left out,
        /// so indexes line up with thumnailIndex and not with _fontTemplates.
        /// </summary>
        private IList<ImageSource> _templateImages = new List<ImageSource>();
        private IList<FontTemplate> _fontTemplates = new List<FontTemplate>();

        private FontManager()
        {
            EnumerateMediaFonts();

            // Enumerate Templates fonts
            EnumerateTemplateFonts();
        }

        public static IList<ImageSource> TemplateImages
        {
            get
            {
                try
                {
                    return FontManager.Instance._templateImages;
                }
                catch (InvalidOperationException e)
                {
                    MHStackTrace.Instance.TraceMessage(e.Message);
                }
                // Unlike FontTemplates and FontFamilies, which fall back to an empty list, this
                // one returns null on that error, so callers must check for null.
                return null;
            }
        }
        public static IList<FontTemplate> FontTemplates
        {
            get
            {
                try
                {
                    return FontManager.Instance._fontTemplates;
                }
                catch (InvalidOperationException e)
                {
                    MHStackTrace.Instance.TraceMessage(e.Message);
                }

                return new List<FontTemplate>();
            }
        }

        public static IList<string> FontFamilies
        {
            get
            {
                try
                {
                    return FontManager.Instance._fontFamilies;
                }
                catch (InvalidOperationException e)
                {
                    MHStackTrace.Instance.TraceMessage(e.Message);
                }

                return new List<string>();
            }
        }

        private void EnumerateMediaFonts()
        {
        }

        /// <summary>
        /// OnLoad decodes the whole file during EndInit so the file is not held open afterwards.
        /// Freeze makes the image read-only so it can be used from other threads. The path must be
        /// absolute, because new Uri throws UriFormatException on a relative path.
        /// </summary>
        private ImageSource LoadTemplateBitmap(string path)
        {
            BitmapImage returnBitmapImage = new BitmapImage();
            returnBitmapImage.BeginInit();
            returnBitmapImage.UriSource = new Uri(path);
            returnBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            returnBitmapImage.EndInit();
            returnBitmapImage.Freeze();
            return returnBitmapImage;
        }

        /// <summary>
        /// Builds the folder path from the executable's own location, not from the current
        /// directory.
        /// </summary>
        private void EnumerateTemplateFonts()
        {
            try
            {
                string filename = Process.GetCurrentProcess().MainModule.FileName;
                int index = filename.LastIndexOf("\\");
                // Example: dir\app.exe gives dir\Fonts; everything after the last backslash is
                // dropped.
                string dirPath = filename.Substring(0, index) + "\\Fonts";
                if (Directory.Exists(dirPath))
                {
                    DirectoryInfo dir = new DirectoryInfo(dirPath);
                    // GetFiles returns files in no fixed order, so the order of templates and
                    // images follows the file system.
                    foreach (FileInfo FileInfo in dir.GetFiles())
                    {
                        // The match is case-sensitive, so a file named preset.XML is skipped.
                        if (FileInfo.Name.EndsWith(".xml"))
                        {
                            ParseFontTemplate(FileInfo.FullName);
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Walks one preset file node by node. Each FXPropertyTextPreSetting element starts a new
        /// FontTemplate, and the child elements that follow write into it. A template is added once
        /// it has both an ObjectID and a thumbnail file that exists.
        /// </summary>
        private void ParseFontTemplate(string xmlPath)
        {
            XmlTextReader textReader = null;
            // Thumbnails are looked up in this folder, the one holding the XML file.
            string directory = xmlPath.Substring(0, xmlPath.LastIndexOf("\\"));
            try
            {
                textReader = new XmlTextReader(xmlPath);
                // With no resolver, DTDs and external entities are not fetched.
                textReader.XmlResolver = null;
                textReader.MoveToContent();
                // Moves straight to the first preset element; a file without one adds nothing.
                // Because the reader starts on a preset, ft is set before any child element is
                // handled.
                if (textReader.ReadToDescendant("FXPropertyTextPreSetting"))
                {
                    string thumImport = "", thumName = "";
                    FontTemplate ft = null;
                    do
                    {
                        // The do-while visits every node, and only elements are handled. After
                        // each handled element the loop's Read moves past its text.
                        if (textReader.NodeType == XmlNodeType.Element)
                        {
                            Console.WriteLine(textReader.Name);
                            if (textReader.Name.Equals("FXPropertyTextPreSetting"))
                            {
                                // Starting a new preset resets the pair of flags; a missing
                                // ObjectID is taken as empty, so that preset is never added.
                                thumImport = thumName = "";
                                thumName = textReader.GetAttribute("ObjectID") ?? "";
                                // Later elements write into this new object; the previous template
                                // stays in the list if it was added.
                                ft = new FontTemplate();
                            }
                            else if (textReader.Name.Equals("FillMode"))
                            {
                                // Read moves onto the element's text node, and Value is its text.
                                // For an empty element it is the next node's value, usually empty.
                                textReader.Read();
                                string s = textReader.Value;
                                ft.FillMode = (FontFillMode)(s.CompareTo("Pure") == 0 ? 0 : 1);
                            }
                            else if (textReader.Name.Equals("OutlineFillMode"))
                            {
                                textReader.Read();
                                string s = textReader.Value;
                                ft.OutlineFillMode = (FontFillMode)(s.CompareTo("Pure") == 0 ? 0 : 1);
                            }
                            else if (textReader.Name.Equals("ShadowFillMode"))
                            {
                                textReader.Read();
                                string s = textReader.Value;
                                ft.ShadowFillMode = (FontFillMode)(s.CompareTo("Pure") == 0 ? 0 : 1);
                            }
                            else if (textReader.Name.Equals("FontName"))
                            {
                                textReader.Read();
                                string fontName = textReader.Value;
                                ft.FontName = fontName;
                            }
                            else if (textReader.Name.Equals("FontSize"))
                            {
                                textReader.Read();
                                string fontSize = textReader.Value;
                                int v = 0;
                                // A failed parse leaves the field unchanged: "12.5" keeps FontSize
                                // at 0.
                                if (int.TryParse(fontSize, out v))
                                {
                                    ft.FontSize = v;
                                }
                            }
                            else if (textReader.Name.Equals("FontStyle"))
                            {
                                textReader.Read();
                                string fontStyle = textReader.Value;
                                int v = 0;
                                if (int.TryParse(fontStyle, out v))
                                {
                                    ft.FontStyle = v;
                                }
                            }
                            else if (textReader.Name.Equals("Alignment"))
                            {
                                textReader.Read();
                                string alignment = textReader.Value;
                                TextAlignment align = TextAlignment.Center;
                                // Any other text, such as "Justify", keeps the Center default.
                                switch (alignment)
                                {
                                    case "Center":
                                        {
                                            align = TextAlignment.Center;
                                        }
                                        break;
                                    case "Left":
                                        {
                                            align = TextAlignment.Left;
                                        }
                                        break;
                                    case "Right":
                                        {
                                            align = TextAlignment.Right;
                                        }
                                        break;
                                }
                                ft.Alignment = align;
                            }
                            else if (textReader.Name.Equals("OutlineColor"))
                            {
                                textReader.Read();
                                string outlineColor = textReader.Value;
                                int v = 0;
                                if (int.TryParse(outlineColor, out v))
                                {
                                    ft.OutlineColor = v;
                                }
                            }
                            else if (textReader.Name.Equals("OutlineGradientColor"))
                            {
                                textReader.Read();
                                string outlineGColor = textReader.Value;
                                int v = 0;
                                if (int.TryParse(outlineGColor, out v))
                                {
                                    ft.OutlineGradientColor = v;
                                }
                            }
                            else if (textReader.Name.Equals("Color"))
                            {
                                textReader.Read();
                                string color = textReader.Value;
                                int v = 0;
                                if (int.TryParse(color, out v))
                                {
                                    ft.Color = v;
                                }
                            }
                            else if (textReader.Name.Equals("GradientColor"))
                            {
                                textReader.Read();
                                string gcolor = textReader.Value;
                                int v = 0;
                                if (int.TryParse(gcolor, out v))
                                {
                                    ft.GradientColor = v;
                                }
                            }
                            else if (textReader.Name.Equals("ShadowColor"))
                            {
                                textReader.Read();
                                string sColor = textReader.Value;
                                int v = 0;
                                if (int.TryParse(sColor, out v))
                                {
                                    ft.ShadowColor = v;
                                }
                            }
                            else if (textReader.Name.Equals("ShadowGradientColor"))
                            {
                                textReader.Read();
                                string sColor = textReader.Value;
                                int v = 0;
                                if (int.TryParse(sColor, out v))
                                {
                                    ft.ShadowGradientColor = v;
                                }
                            }
                            else if (textReader.Name.Equals("ShadowGradientAngle"))
                            {
                                // ReadString leaves the reader on the element's end tag, so the
                                // loop's Read moves on to the following node. Bad numbers throw
                                // FormatException and abandon the rest of the file.
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.ShadowGradientAngle = v;
                            }
                            else if (textReader.Name.Equals("ShadowAngle"))
                            {
                                // InvariantCulture reads "0.5" as one half whatever the machine's
                                // regional settings.
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.ShadowAngle = v;
                            }
                            else if (textReader.Name.Equals("OutlineGradientAngle"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.OutlineGradientAngle = v;
                            }
                            else if (textReader.Name.Equals("OutlineOpacity"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.OutlineOpacity = v;
                            }
                            else if (textReader.Name.Equals("OutlineThickness"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.OutlineThickness = v;
                            }
                            else if (textReader.Name.Equals("ShadowDistance"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.ShadowDistance = v;
                            }
                            else if (textReader.Name.Equals("ShadowOpacity"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.ShadowOpacity = v;
                            }
                            else if (textReader.Name.Equals("ShadowSmooth"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.ShadowSmooth = v;
                            }
                            else if (textReader.Name.Equals("GradientAngle"))
                            {                                
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.GradientAngle = v;
                            }
                            else if (textReader.Name.Equals("Opacity"))
                            {
                                double v = double.Parse(textReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                                ft.Opacity = v;
                            }
                            else if (textReader.Name.Equals("Thumbnails"))
                            {
                                // Only the file name is kept from the stored path: "a\b\t.png"
                                // becomes directory + "\t.png".
                                textReader.Read();
                                string filepath = textReader.Value;
                                int indexs = filepath.LastIndexOf("\\");
                                if (indexs >= 0)
                                {
                                    filepath = filepath.Substring(indexs + 1);
                                }
                                string thumbnailPath = directory + "\\" + filepath;
                                // Loader errors are handled by this method's catches:
                                // UriFormatException is a FormatException, and an unsupported
                                // image raises NotSupportedException. Either one ends parsing of
                                // this file.
                                if (File.Exists(thumbnailPath))
                                {
                                    ImageSource thumnail = LoadTemplateBitmap(thumbnailPath);
                                    _templateImages.Add(thumnail);
                                    thumImport = textReader.Value;
                                    // The index is taken right after Add, so it points at the
                                    // image just loaded.
                                    ft.thumnailIndex = (_templateImages.Count - 1);
                                }
                                else
                                {
                                    // Clearing thumName as well means this preset is never added,
                                    // even if a later Thumbnails element in it finds a file.
                                    thumImport = thumName = "";
                                }
                            }
                            else if (textReader.Name.Equals("Name"))
                            {
                                textReader.Read();
                                string filepath = textReader.Value;
                            }
                            else if (textReader.Name.Equals("GraphicObjectType"))
                            {
                                textReader.Read();
                                string graphicType = textReader.Value;
                            }

                            // Runs after every element, but both flags can only be set right after
                            // a thumbnail loads inside a preset with an ObjectID, so each preset
                            // is added at most once.
                            if ((thumImport.Length > 0) && (thumName.Length > 0))
                            {
                                // The template goes in at its Thumbnails element. Elements after
                                // that in the same preset still fill in the same object, which is
                                // already in the list.
                                _fontTemplates.Add(ft);
                                thumImport = thumName = "";
                            }
                        }

                    } while (textReader.Read());

                }
                // The caught exceptions end parsing of this file only. Templates and images added
                // so far stay, including one whose later fields were never read.
                return;
            }
            catch (FileNotFoundException e)
            {
                return;
            }
            catch (DirectoryNotFoundException e)
            {
                return;
            }
            catch (ArgumentException e)
            {
                return;
            }
            catch (FormatException e)
            {
                return;
            }
            catch (InvalidOperationException e)
            {
                return;
            }
            catch (NotSupportedException e)
            {
                return;
            }
            finally
            {
                // Closes the reader on every path, whether parsing finished, returned early or
                // threw.
                if (textReader != null)
                {
                    textReader.Close();
                }
            }

        }
    }
}
