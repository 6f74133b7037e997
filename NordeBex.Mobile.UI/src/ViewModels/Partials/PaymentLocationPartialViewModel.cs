/*
 * Builds the display values for one payment location card, showing only today's walk-in and
 * drive-through hours picked from the location's Saturday, Sunday or weekday schedule. The day is
 * read once at construction, so a card kept past midnight still shows the day it was made for.
 * Directions are handed to the device mediator with the street address, and the full schedule is
 * shown in an alert on demand.
 */
using System;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;

namespace NordeBex.Mobile.UI.ViewModels.Partials
{
    public class PaymentLocationPartialViewModel : BindableBase
    {
        public string LocationName
        {
            get => _locationName;
            set => SetProperty(ref _locationName, value);
        }

        public string DayofTheWeek
        {
            get => _dayOfTheWeek;
            set => SetProperty(ref _dayOfTheWeek, value);
        }

        public string StreetName
        {
            get => streetName;
            set => SetProperty(ref streetName, value);
        }

        public string WalkInHours
        {
            get => _walkInHours;
            set => SetProperty(ref _walkInHours, value);
        }
        public string DriveThroughHours
        {
            get => _driveThroughHours;
            set => SetProperty(ref _driveThroughHours, value);
        }

        public string CardNumber
        {
            get => _cardNumber;
            set => SetProperty(ref _cardNumber, value);
        }

        #region Commmands

        public DelegateCommand DirectionsCommand { get; set; }
        public DelegateCommand ViewAllHoursClickedCommand { get; set; }

        #endregion

        #region Constructors

        public PaymentLocationPartialViewModel(PaymentLocation card, IPageDialogService dialogService, IDeviceMediator deviceMediator) : base()
        {
            // One timestamp feeds both the day label and the schedule choice, so they cannot
            // disagree.
            var now = DateTime.Now;

            // card and card.ServiceTime must be non-null, along with the day entry chosen below.
            LocationName = card.LocationName;
            StreetName = card.StreetName;
            
            // Set the current day display item in the list
            DayofTheWeek = $"{now.ToString("ddd").ToUpper()}:";
            
            // Monday through Friday share the Weekday entry; on a Wednesday the label is "WED:"
            // under en-US and Weekday hours are used.
            if (now.DayOfWeek == DayOfWeek.Saturday)
            {
                WalkInHours = card.ServiceTime.Saturday.WalkIn;
                DriveThroughHours = card.ServiceTime.Saturday.DriveThru;
            }
            else if (now.DayOfWeek == DayOfWeek.Sunday)
            {
                WalkInHours = card.ServiceTime.Sunday.WalkIn;
                DriveThroughHours = card.ServiceTime.Sunday.DriveThru;
            }
            else
            {
                WalkInHours = card.ServiceTime.Weekday.WalkIn;
                DriveThroughHours = card.ServiceTime.Weekday.DriveThru;
            }

            CardNumber = card.CardID.ToString();
            
            // Set up the directions command
            DirectionsCommand = new DelegateCommand(() => {
                // Uses StreetAddress, not the StreetName shown on the card.
                deviceMediator.ShowDirectionsToLocation(card.StreetAddress);
            });
            
            // Set up the ViewAll hours command
            ViewAllHoursClickedCommand = new DelegateCommand(() => {
                // The full hours text is passed as the alert title, with no message and a single
                // OK button.
                dialogService.DisplayAlertAsync(card.ServiceTime.GetFullHoursDisplay(), null, "OK");
            });
        }

        #endregion

        #region Private Members

        private string _locationName;
        private string _dayOfTheWeek;
        private string streetName;
        private string _walkInHours;
        private string _driveThroughHours;
        private string _cardNumber;
        #endregion
    }
}
