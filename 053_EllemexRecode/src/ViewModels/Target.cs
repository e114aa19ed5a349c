/*
 * Pairs a target type with a localized display name: the type is fixed at construction, and Name
 * loads a resource string for the media, ISO image and disc targets and returns an empty string
 * for file streaming or any other value.
 */
using System.Text;

namespace Ellemex.Recode.ViewModels
{
    public class Target
    {
        public Ellemex.Recode.CommonContracts.Encoding.TargetType ID { get; private set; }
        public string Name
        {
            get
            {
                switch (ID)
                {
                    case Recode.CommonContracts.Encoding.TargetType.MEDIA:
                        return Recode.Resources.StringLoader.Load("idsJobTargetHDD");
                    case CommonContracts.Encoding.TargetType.ISOIMAGE:
                        return Recode.Resources.StringLoader.Load("idsJobTargetISO");
                    case CommonContracts.Encoding.TargetType.DISC:
                        return Recode.Resources.StringLoader.Load("idsJobTargetDisc");
                    case CommonContracts.Encoding.TargetType.FILE_STREAMING:
                    default:
                        return "";
                }
            }

        }

        public Target(Ellemex.Recode.CommonContracts.Encoding.TargetType id)
        {
            ID = id;
        }
    }
}
