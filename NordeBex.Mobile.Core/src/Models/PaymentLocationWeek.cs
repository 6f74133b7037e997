/*
 * Holds hours for three day groups and renders them as one multi-line display string.
 * GetFullHoursDisplay builds a block for each non-null group. Each block is a header line, then a
 * walk-in line, then a drive-thru line, with blank hour strings skipped. The blocks are
 * concatenated with no separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NordeBex.Mobile.Core.Models
{
    public class PaymentLocationWeek
    {
        public PaymentLocationServiceTime Weekday { get; set; }
        public PaymentLocationServiceTime Saturday { get; set; }
        public PaymentLocationServiceTime Sunday { get; set; }

        /// <summary>
        /// The {0} slot receives the raw hours text, e.g. WalkIn 8am - 5pm.
        /// </summary>
        private const string walkInFormat = "WalkIn {0}";
        private const string driveThruFormat = "Drive-Thru {0}";

        public string GetFullHoursDisplay()
        {
            List<string> HoursDisplays = new List<string>();
            if (Weekday != null)
            {
                StringBuilder WeekdayDisplay = new StringBuilder();
                // The header always ends in a newline, so a group whose hour strings are both
                // blank still emits Mon-Fri: followed by a bare newline.
                WeekdayDisplay.Append("Mon-Fri: " + Environment.NewLine);
                List<string> weekdayTimes = new List<string>();
                if (!string.IsNullOrWhiteSpace(Weekday.WalkIn))
                {
                    weekdayTimes.Add(string.Format(walkInFormat, Weekday.WalkIn));
                }
                if (!string.IsNullOrWhiteSpace(Weekday.DriveThru))
                {
                    weekdayTimes.Add(string.Format(driveThruFormat, Weekday.DriveThru));
                }
                WeekdayDisplay.Append(string.Join(Environment.NewLine, weekdayTimes));
                HoursDisplays.Add(WeekdayDisplay.ToString());
            }
            if (Saturday != null)
            {
                StringBuilder SaturdayDisplay = new StringBuilder();
                // Weekend headers start with a newline because the blocks are joined with an empty
                // separator. The weekday block needs none since it comes first, but if Weekday is
                // null the output opens with a blank line.
                SaturdayDisplay.Append(Environment.NewLine + "Sat: " + Environment.NewLine);
                List<string> saturdayTimes = new List<string>();
                if (!string.IsNullOrWhiteSpace(Saturday.WalkIn))
                {
                    saturdayTimes.Add(string.Format(walkInFormat, Saturday.WalkIn));
                }
                if (!string.IsNullOrWhiteSpace(Saturday.DriveThru))
                {
                    saturdayTimes.Add(string.Format(driveThruFormat, Saturday.DriveThru));
                }
                SaturdayDisplay.Append(string.Join(Environment.NewLine, saturdayTimes));
                HoursDisplays.Add(SaturdayDisplay.ToString());
            }
            if (Sunday != null)
            {
                StringBuilder SundayDisplay = new StringBuilder();
                SundayDisplay.Append(Environment.NewLine + "Sun: " + Environment.NewLine);
                List<string> sundayTimes = new List<string>();
                if (!string.IsNullOrWhiteSpace(Sunday.WalkIn))
                {
                    sundayTimes.Add(string.Format(walkInFormat, Sunday.WalkIn));
                }
                if (!string.IsNullOrWhiteSpace(Sunday.DriveThru))
                {
                    sundayTimes.Add(string.Format(driveThruFormat, Sunday.DriveThru));
                }
                SundayDisplay.Append(string.Join(Environment.NewLine, sundayTimes));
                HoursDisplays.Add(SundayDisplay.ToString());
            }
            // Example for the downtown card: Mon-Fri:, WalkIn 8am - 5pm, Drive-Thru 7:30am - 6pm,
            // Sat:, WalkIn Closed, Drive-Thru Closed, Sun:, WalkIn Closed, Drive-Thru Closed, each
            // on its own line. All three groups null gives an empty string.
            return string.Join("", HoursDisplays);
        }

    }
}
