// Stand-in for Ellemex.GA.GAConst, the maker's analytics event names: the ones CalmeVan sends.
namespace Ellemex.GA
{
    public static class GAConst
    {
        public const string SessionCategory = "Session";
        public const string ActionImageOpenNew = "Image Open New";
    }
}
