namespace MiniHub.ViewModels
{
    /// <summary>
    /// Kinds of the entries of the tag browser (TagItemViewModel.Kind: its GroupIndex/GroupName
    /// read 1 as tags, 2 as persons, 3 as places). Scene tags are tags: their sub-kind
    /// (FindTagSubKind.SceneDetection) puts them into their own group. The tag browser also
    /// compares stored tag types (Tag.TagType) with these kinds and leaves out device and IPTC
    /// keyword tags; no file shows stored numbers for those two, so they match no stored tag.
    /// </summary>
    public enum MediaTagType
    {
        UserTag = 1,
        Person = 2,
        Place = 3,
        SceneTag = UserTag,
        DeviceTag = 14,
        IptcKeyword = 15
    }
}
