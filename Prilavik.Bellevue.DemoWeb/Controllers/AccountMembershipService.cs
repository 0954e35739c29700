/*
 * Wraps an ASP.NET MembershipProvider behind IMembershipService, so account code calls the
 * interface and a provider can be passed in; without one, the application's configured default
 * provider is used.
 */
using System.Web.Security;

namespace Prilavik.Bellevue.DemoWeb.Controllers
{
    public class AccountMembershipService : IMembershipService
    {
        private MembershipProvider _provider;

        public AccountMembershipService() : this(null)
        {
        }

        public AccountMembershipService(MembershipProvider provider)
        {
            // The parameterless constructor passes null, which selects Membership.Provider here.
            _provider = provider ?? Membership.Provider;
        }

        public int MinPasswordLength
        {
            get
            {
                return _provider.MinRequiredPasswordLength;
            }
        }

        public bool ValidateUser(string userName, string password)
        {
            return _provider.ValidateUser(userName, password);
        }

        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            MembershipCreateStatus status;
            // Only name, password and email are given; question, answer and key are null and the
            // account is created approved. The outcome comes back through status, and the returned
            // user is discarded.
            _provider.CreateUser(userName, password, email, null, null, true, null, out status);
            return status;
        }

        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            MembershipUser currentUser = _provider.GetUser(userName, true /* userIsOnline */);
            return currentUser.ChangePassword(oldPassword, newPassword);
        }
    }
}
