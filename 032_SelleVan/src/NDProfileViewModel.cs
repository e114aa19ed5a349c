/*
 * Passes the format and profile names unchanged to the BaseProfileViewModel constructor and adds
 * nothing else.
 */
namespace SelleVan
{
    public class NDProfileViewModel:BaseProfileViewModel
    {
        public NDProfileViewModel(string formatName, string profileName)
            :base (formatName, profileName)
        {       
        }
    }
}
