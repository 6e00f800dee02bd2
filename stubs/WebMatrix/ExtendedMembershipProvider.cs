// Stand-in for WebMatrix.WebData (ASP.NET Web Pages), not served here: the membership base of the extended
// (Web Pages) providers, with the members the providers implement and their callers use.
using System;
using System.Collections.Generic;
using System.Web.Security;

namespace WebMatrix.WebData
{
    public abstract class ExtendedMembershipProvider : MembershipProvider
    {
        public abstract string CreateUserAndAccount(string userName, string password, bool requireConfirmation, IDictionary<string, object> values);

        public abstract string CreateAccount(string userName, string password, bool requireConfirmationToken);

        public abstract bool ConfirmAccount(string accountConfirmationToken);

        public abstract bool DeleteAccount(string userName);

        public abstract bool IsConfirmed(string userName);

        public abstract int GetUserIdFromPasswordResetToken(string token);

        public abstract string GeneratePasswordResetToken(string userName, int tokenExpirationInMinutesFromNow);

        public abstract bool ResetPasswordWithToken(string token, string newPassword);

        public abstract int GetPasswordFailuresSinceLastSuccess(string userName);

        public abstract DateTime GetCreateDate(string userName);

        public abstract void CreateOrUpdateOAuthAccount(string provider, string providerUserId, string userName);

        public abstract int GetUserIdFromOAuth(string provider, string providerUserId);
    }
}
