/*
 * Empty view model that derives from ViewModelBase and adds no state or behaviour.
 */
using Ellemex.Duplicate.Models;

namespace Ellemex.Duplicate.Controls
{
    public class DateSelectorViewModel:ViewModelBase
    {
        public DateSelectorViewModel()
        {
        }
    }
}
