/*
 * Exposes a single command for sending by mail.
 */
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface ISendMailer
    {
        ICommand SendByMailCommand { get; }
    }
}
