/*
 * Declares a popup render mode and two result structs whose list and dictionary fields are null in
 * a default instance and shared by reference between copies.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Duplicate.Helper
{
    public enum PopupRenderMode
    {
        Hardware,
        Software,
        Default
    }

    public struct SimilarResult
    {
        public List<SimilarDupItem> similarItems;
    }

    public struct ExactResult
    {
       public Dictionary<int, List<List<string>>> Folder;
       public List<List<string>> Images;
       public List<List<string>> Flags;
    }
}
