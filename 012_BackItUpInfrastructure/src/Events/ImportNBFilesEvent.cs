/*
 * Declares a Prism event whose payload is a list of strings.
 */
namespace BackItUp.Infrastructure.Events
{
    using Microsoft.Practices.Prism.Events;
    using System.Collections.Generic;

    public class ImportNBFilesEvent : CompositePresentationEvent<IList<string>> { }
}
