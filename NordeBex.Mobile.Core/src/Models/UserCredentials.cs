/*
 * Login request body sent to Auth: account number and last four SSN digits.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class UserCredentials
    {
        public string AccountNumber { get; set; }
        public string SsnLast4 { get; set; }
    }
}
