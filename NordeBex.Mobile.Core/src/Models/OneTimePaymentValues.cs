/*
 * Values returned by the OneTimePaymentValues endpoint for an account, all kept as plain strings.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class OneTimePaymentValues
    {
        public string AccountNumber { get; set; }
        public string Last4Ssn { get; set; }
        public string MobileFlag { get; set; }
        public string EvratoId { get; set; }
    }
}
