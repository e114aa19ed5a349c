
namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum CropAspectRatio
    {

    }
}
