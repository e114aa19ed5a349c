/*
 * Lists the media kinds it can create and, for any kind passed back in, supplies a create command
 * and a groupable item.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.ViewModels
{
    public interface ICreateNewProjectProvider
    {
        IEnumerable<MediaKindExtension> MediaKinds { get; }

        ICommand GetCreateNewCommand(MediaKindExtension mediaKind);

        IGroupableItem GetGroupableItem(MediaKindExtension mediaKind);
    }
}
