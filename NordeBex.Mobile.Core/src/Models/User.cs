/*
 * An account holder with service locations, one of them selected by account number.
 * SelectedLocation searches Locations on every read and returns null when nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;

namespace NordeBex.Mobile.Core.Models
{
    public class User
    {
        public string AccountNumber { get; set; }
        public string Name { get; set; }
        public List<ServiceLocation> Locations { get; set; }

        private string selectedAccountNumber;

        public ServiceLocation SelectedLocation
        {
            get
            {
                return string.IsNullOrWhiteSpace(selectedAccountNumber) ? null : Locations.FirstOrDefault(x => x.AccountNumber == selectedAccountNumber);
            }
        }

        public bool ChangeSelectedLocation(string accountNumber)
        {
            // Returns false for a blank number, the number already selected, or a number absent
            // from Locations. InitializeUser relies on false to try its next fallback, and
            // Locations must be non-null.
            if (!string.IsNullOrWhiteSpace(accountNumber) && accountNumber != selectedAccountNumber && Locations.Exists(x => x.AccountNumber == accountNumber))
            {
                selectedAccountNumber = accountNumber;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
