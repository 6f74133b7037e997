/*
 * Auth reply: the session token and its user, both stored by DeviceLogin.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class AuthResult
    {
        public string Token { get; set; }
        public User User { get; set; }
    }
}
