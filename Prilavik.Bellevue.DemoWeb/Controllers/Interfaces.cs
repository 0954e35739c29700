/*
 * Declares interfaces for forms sign-in and for membership operations, so account code can depend
 * on them; AccountMembershipService implements the membership one.
 */
using System.Web;
using System.Web.Security;

namespace Prilavik.Bellevue.DemoWeb.Controllers
{
    public interface IFormsAuthentication
    {
        void SignIn(string userName, bool createPersistentCookie);
        void SignOut();
    }
    
    public interface IMembershipService
    {
        int MinPasswordLength { get; }

        bool ValidateUser(string userName, string password);
        MembershipCreateStatus CreateUser(string userName, string password, string email);
        bool ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
