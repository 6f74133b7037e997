/*
 * Serves a fixed, in-memory list of two payment locations, built once per instance in the
 * constructor with no API call. RetrieveCardList hands back the same list object every time. Any
 * change a caller makes to the list or its items is therefore seen by every later caller of this
 * instance.
 */
using System.Collections.Generic;
using NordeBex.Mobile.Core.Models;
using NordeBex.Mobile.Core.Mediators.Interfaces;

namespace NordeBex.Mobile.Core.Mediators
{
    public class PaymentLocationMediator : IPaymentLocationMediator
    {
        /// <summary>
        /// Filled only in the constructor. The field is readonly, but the list itself stays
        /// mutable.
        /// </summary>
        readonly List<PaymentLocation> Cards;

        public PaymentLocationMediator()
        {
            Cards = new List<PaymentLocation>();
            // CardID is assigned by hand for each entry, so a new entry has to pick its own
            // number.
            Cards.Add(new PaymentLocation()
            {
                CardID = 1,
                LocationName = "Customer Center Downtown",
                StreetName = "100 Main Street",
                StreetAddress = "100 Main Street, Springfield, ST 00001",
                PositionLatitude = 35.608732,
                PositionLongitude = -88.810557,
                ServiceTime = new PaymentLocationWeek()
                {
                    Weekday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "7:30am - 6pm",
                        WalkIn = "8am - 5pm"
                    },
                    Saturday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "Closed",
                        WalkIn = "Closed"
                    },
                    Sunday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "Closed",
                        WalkIn = "Closed"
                    }
                }
            });
            // Hours are free text. GetFullHoursDisplay prints them as given, so Closed appears as
            // the literal text, e.g. WalkIn Closed.
            Cards.Add(new PaymentLocation()
            {
                CardID = 2,
                LocationName = "Customer Center North",
                StreetName = "200 Oak Avenue",
                StreetAddress = "200 Oak Avenue, Springfield, ST 00002",
                PositionLatitude =  35.669850,
                PositionLongitude = -88.860485,
                ServiceTime = new PaymentLocationWeek()
                {
                    Weekday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "7:30am - 6pm",
                        WalkIn = "8am - 6pm"
                    },
                    Saturday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "Closed",
                        WalkIn = "Closed"
                    },
                    Sunday = new PaymentLocationServiceTime()
                    {
                        DriveThru = "Closed",
                        WalkIn = "Closed"
                    }
                }
            });
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<PaymentLocation> RetrieveCardList()
        {
            return Cards;
        }
    }
}
