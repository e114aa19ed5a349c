/*
 * Holds whether parts of the UI are expanded or checked, with every flag starting false, and
 * round-trips three of them through the attributes of one XML element.
 */
using System.Xml.Linq;

using Ellemex.Recode.Utilities;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
  public class RecodeOptionsViewPrefs
  {
      public bool SourceInfoExpanded { get; set; }
      public bool EditProfileAdvancedVideoSettingsExpanded { get; set; }
      public bool DisablePreviewChecked { get; set; }
      public bool AudioTabMoreOptionsExpanded { get; set; }

      public RecodeOptionsViewPrefs()
      {
          EditProfileAdvancedVideoSettingsExpanded = false;
          SourceInfoExpanded = false;
          DisablePreviewChecked = false;
          AudioTabMoreOptionsExpanded = false;
      }

      public XElement XmlSerialize(string name)
     {
         return new XElement(name,
             new XAttribute("SourceInfoExpanded",SourceInfoExpanded), 
             new XAttribute("EditProfileAdvancedVideoSettingsExpanded",EditProfileAdvancedVideoSettingsExpanded), 
             new XAttribute("DisablePreviewChecked", DisablePreviewChecked));
     }
     /// <summary>
     /// A null element keeps all the flags. Each read passes the current value as the fallback, so
     /// a missing attribute keeps the constructor's false or the value loaded earlier.
     /// </summary>
     public void XmlDeserialize(XElement xmlElement)
     {
         if (xmlElement != null)
         {
            SourceInfoExpanded = xmlElement.GetBoolAttribute("SourceInfoExpanded", SourceInfoExpanded);
            EditProfileAdvancedVideoSettingsExpanded = xmlElement.GetBoolAttribute("EditProfileAdvancedVideoSettingsExpanded", EditProfileAdvancedVideoSettingsExpanded);
            DisablePreviewChecked = xmlElement.GetBoolAttribute("DisablePreviewChecked", DisablePreviewChecked);
         }
     }
  }
}
