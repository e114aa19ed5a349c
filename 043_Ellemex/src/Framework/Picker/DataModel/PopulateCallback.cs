/*
 * Declares the callback that receives a batch of newly populated IFile entries.
 */
using System.Collections.Generic;

namespace Ellemex.Framework.Picker.DataModel
{
    internal delegate void PopulateCallback(IEnumerable<IFile> newFiles);
}
