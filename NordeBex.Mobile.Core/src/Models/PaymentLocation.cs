/*
 * One payment location card: name, street, full address, map coordinates and weekly hours, as
 * built by PaymentLocationMediator.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class PaymentLocation
    {
        public int CardID { get; set; }
        public string LocationName { get; set; }
        public string StreetName { get; set; }
        public string StreetAddress { get; set; }
        public double PositionLatitude { get; set; }
        public double PositionLongitude { get; set; }
        public PaymentLocationWeek ServiceTime { get; set; }
    }

    
}
