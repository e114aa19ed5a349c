namespace Elnolin.ViewModels
{
    /// <summary>
    /// The information the user edits: starts as a copy of another candidate (Update) and takes the
    /// user's changes, such as a cover from a local file.
    /// </summary>
    public class CustomMovieItemViewModel : MatchMovieItemViewModel
    {
        /// <summary>
        /// Takes over the information and cover of <paramref name="source"/>.
        /// </summary>
        public void Update(MatchMovieItemViewModel source)
        {
            if (source == null || source == this)
            {
                return;
            }

            Id = source.Id;
            Title = source.Title;
            Year = source.Year;
            OriginalName = source.OriginalName;
            Rating = source.Rating;
            CoverImage = source.CoverImage;
            CoverImageUri = source.CoverImageUri;
            CoverImageFile = source.CoverImageFile;
        }
    }
}
