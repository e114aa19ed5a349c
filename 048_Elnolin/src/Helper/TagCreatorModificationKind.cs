namespace Elnolin.Helper {
    /// <summary>
    /// Undefined is set to -1 so the real kinds start at 0; a default-initialized variable
    /// therefore holds AddTagSingle, not Undefined.
    /// </summary>
    enum TagCreatorModificationKind {
        /// <summary>
        /// Any code that stores or compares these values numerically relies on Undefined staying
        /// negative and the rest staying in declaration order.
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// add a tag or series and set that new tag as current node.
        /// Tags can contain other tags.
        /// </summary>
        AddTagSingle,

        /// <summary>
        /// add a tag and set some nodes as tag items that currently have empty strings
        /// for this tag. Parent must be either tag item or has money tag parent.
        /// </summary>
        AddTagRecursively,

        /// <summary>
        /// remove tag from a node only for current selected node
        /// </summary>
        RemoveTagSingle,

        /// <summary>
        /// remove this tag from all occurences in the sub tree of the node
        /// </summary>
        RemoveTagAll,

        /// <summary>
        /// Rename a tag for the current node once. Subsequent tags with the
        /// same name are SHALLOW COPIES. This means it will share the same tag
        /// values as the one that has been renamed.
        /// </summary>
        RenameTagSingle,

        /// <summary>
        /// Rename a tag object for the current selected node in all subtree nodes
        /// that are referencing this tag.
        /// </summary>
        RenameTagAll,
    }
}
