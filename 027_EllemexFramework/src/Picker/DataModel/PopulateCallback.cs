/*
 * Delegate that receives a sequence of new files in one call.
 */
using System.Collections.Generic;

namespace Ellemex.Framework.Picker.DataModel
{
    internal delegate void PopulateCallback(IEnumerable<IFile> newFiles);
}
