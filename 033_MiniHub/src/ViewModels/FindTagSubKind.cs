namespace MiniHub.ViewModels
{
    /// <summary>
    /// Sub-kinds of the entries of the tag browser (TagItemViewModel.SubKind): the library's
    /// stored tag types (TagTypeValue) where there is one (folders 8/9, scene tags 10, locations 12).
    /// </summary>
    public enum FindTagSubKind
    {
        Face = 0,
        ImageFolder = 8,
        VideoFolder = 9,
        SceneDetection = 10,
        Location = 12
    }
}
