/*
 * A taskbar item description that adds a placement value and a button width.
 */
using System.ComponentModel.Design;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Composition;

namespace Elnolin.Sdk.Composition
{
    public interface IPrio1TaskbarItemDescription : ITaskbarItemDescription
    {
        Prio1Placement Placement { get; }

        double ButtonWidth { get; }
    }
}
