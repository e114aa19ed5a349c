
namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum CropMode
    {

    }
}
