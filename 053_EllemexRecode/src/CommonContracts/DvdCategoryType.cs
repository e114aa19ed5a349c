
namespace Ellemex.Recode.CommonContracts
{
    public enum DvdCategoryType
    {
        MainMovies,
        Menus,
        Extras
    }
}
