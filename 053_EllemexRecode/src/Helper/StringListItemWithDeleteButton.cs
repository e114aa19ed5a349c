using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// An entry of an options list that the user can delete (e.g. a preselected language).
    /// </summary>
    public class StringListItemWithDeleteButton
    {
        public string Name { get; set; }
    }
}
