/*
 * Exposes a project's media kind, creation and modification dates, and subtitle text.
 */
using System;

namespace Elnolin.Sdk.ViewModels
{
    public interface IProjectInfoProvider
    {
        MediaKindExtension MediaKindExtension { get; }

        DateTime CreationDate { get; }

        DateTime ModificationDate { get; }

        string Subtitle { get; }
    }
}
