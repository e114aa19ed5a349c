/*
 * Lists the ways a movie-making session can start, as fixed integers.
 */
namespace SelleVan
{
    public enum MakeMovieType
    {
        NormalMakeMovie = 0,
        EditMakeMovie = 1,
        NewMakeMovie = 2
    }
}
