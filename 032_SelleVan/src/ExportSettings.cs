/*
 * Carries no settings yet; its parameterless constructor leaves the instance empty.
 */
namespace SelleVan
{
    public class ExportSettings
    {
       public ExportSettings()
        {
        }
    }
}
