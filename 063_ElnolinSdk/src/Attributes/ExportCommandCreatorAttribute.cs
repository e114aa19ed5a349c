/*
 * Declares a MEF export attribute for methods, exported under the given contract name as a
 * function that builds a command from a selection provider.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Elnolin.Sdk.Attributes
{
    using Elnolin.Sdk.ViewModels;

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportCommandCreatorAttribute : ExportAttribute
    {
        public ExportCommandCreatorAttribute(string contractName)
            : base(contractName, typeof(Func<ISelectionProvider, ICommand>))
        {
        }
    }
}
