/*
 * One service account with its address, bill detail and outage status. A local outage report made
 * within the last minute overrides the stored status.
 */
using System;

namespace NordeBex.Mobile.Core.Models
{
    public class ServiceLocation
    {
        public string AccountNumber { get; set; }
        public string AccountNumberForDisplay
        {
            get
            {
                // Example: 123456789012 becomes 123456-789012; any other length, and null or
                // empty, is returned unchanged.
                if (!string.IsNullOrEmpty(AccountNumber) && AccountNumber.Length == 12)
                    return AccountNumber.Insert(6, "-");
                else
                    return AccountNumber;
            }
        }
        public string Address { get; set; }
        public BillDetail BillDetail { get; set; }
        private OutageStatus outageStatus;
        public OutageStatus OutageStatus {
            get {
                // Compares UtcNow with the UTC time from SetOutageSubmissionTime. The value given
                // to the setter is kept and shows again once the minute passes; InitializeUser
                // copies this timestamp across user refreshes.
                if (LastOutageSubmission.HasValue && (DateTime.UtcNow - LastOutageSubmission.Value).TotalMinutes <= 1)
                {
                    return OutageStatus.HasOutage;
                }
                else
                {
                    return outageStatus;
                }
            }
            set {
                outageStatus = value;
            }
        }
        public DateTime? LastOutageSubmission { get; set; }

        public void SetOutageSubmissionTime()
        {
            LastOutageSubmission = DateTime.UtcNow;
        }
    }
}
