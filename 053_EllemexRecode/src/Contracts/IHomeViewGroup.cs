/*
 * Home view group contract: a title, an icon and a sequence of tasks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Ellemex.Recode.Contracts
{
    public interface IHomeViewGroup
    {
        String Title { get; }

        ImageSource Icon { get; }

        IEnumerable<IHomeViewTask> Tasks { get; }
    }
}
