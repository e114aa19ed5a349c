/*
 * Declares an empty InputTagViewModel class in the view-model namespace; it has no fields,
 * properties, commands or methods, so it holds no state and does nothing.
 */
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework;
using Ellemex.Framework.SmmContracts.FileDeletion;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Resources;
using Ellemex.MediaLibrary;
using Ellemex.Framework.ServiceLocation;
using System.Windows;
using Ellemex.Framework.Log;
using Ellemex.Framework.Logging.Interfaces;
using Elnolin.Sdk.Utils;

namespace MiniHub.ViewModels
{
    public class InputTagViewModel
    {

    }
}
