/*
 * The state shown while the user signs in. Continuing refreshes the account token and goes back to
 * Prepare when the token is valid, otherwise to Unauthorized.
 */
using System.Threading.Tasks;
using CalmeVan.Account;
using CalmeVan.Resources;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class WaitingForLoginState : NoneInProgressState
    {
        public override Status Status
        {
            get { return Status.WaitingForLogin; }
        }

        public WaitingForLoginState()
        {
            Message = StringLoader.LoadString("IDS_SIGN_IN_DESCRIPTION");
        }

        public override async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            // A valid refreshed token restarts the flow at Prepare; any other result loops back to
            // Unauthorized, which offers the sign-in again.
            if ((await AccountManager.Instance.RefreshTokenAsync()).IsValid())
                return await Task.FromResult(Status.Prepare);
            return await Task.FromResult(Status.Unauthorized);
        }
    }
}
