namespace Elnolin.Sdk.ViewModels
{
    public interface IPlaceInspector
    {
        /// <summary>
        /// Gets/sets if the inspector should show the select for the passed POI 
        /// </summary>
        bool ShouldShowSelect { get; set; }
    }
}
