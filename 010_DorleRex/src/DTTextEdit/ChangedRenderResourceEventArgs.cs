/*
 * Declares the editor's event delegates and its small shared enums: update kinds, string
 * alignment, scroll directions, render resource kinds, filled rectangle kinds and move flow, each
 * numbered from zero by default.
 */
namespace DorleRex.DTTextEdit
{
    public delegate void DocumentUpdateEventHandler(object sender, DocumentUpdateEventArgs e);

    internal delegate void ChangedRenderResourceEventHandler(object sender, ChangedRenderRsourceEventArgs e);

    public enum UpdateType { Replace, Clear };

    internal enum StringAlignment { Left,Center,Right};

    internal enum ScrollDirection { Up, Down, Left, Right };

    internal enum ResourceType { Font, Brush, Antialias, InlineChar };

    internal enum FillRectType { OverwriteCaret, InsertCaret, LineMarker, UpdateArea };

    internal enum MoveFlow { Horizontical, Vertical };
}
