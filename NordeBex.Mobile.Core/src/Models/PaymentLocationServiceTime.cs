/*
 * Free-text drive-thru and walk-in hours for one group of days.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class PaymentLocationServiceTime
    {
        public string DriveThru { get; set; }
        public string WalkIn { get; set; }
    }
}
