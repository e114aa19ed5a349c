/*
 * A failed state shown when the token is no longer accepted; continuing starts a sign-in.
 */
using System.Threading.Tasks;
using CalmeVan.Account;
using CalmeVan.Resources;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class UnauthorizedState : FailedState
    {
        public override Status Status
        {
            get { return Status.Unauthorized; }
        }

        public UnauthorizedState()
        {
            Message = StringLoader.LoadString("IDS_TOKEN_EXPIRED");
        }

        public override async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            // Returns WaitingForLogin after the sign-in call completes, whatever its outcome,
            // leaving token validation to WaitingForLoginState.
            await AccountManager.Instance.SignInAsync();
            return await Task.FromResult(Status.WaitingForLogin);
        }
    }
}
