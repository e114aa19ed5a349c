/*
 * View model for a library item with three scene name and matching score pairs and an IsManual
 * flag, all plain settable properties.
 */
namespace Elnolin.Sdk.ViewModels
{
    public class SceneTagItemViewModel : LibraryItemViewModel
    {
        public SceneTagItemViewModel()
        {
        }

        public string Name1
        { get; set; }

        public int MatchingScore1 { get; set; }


        public string Name2
        { get; set; }

        public int MatchingScore2 { get; set; }


        public string Name3
        { get; set; }

        public int MatchingScore3 { get; set; }


        public bool IsManual
        { get; set; }
    }
}
