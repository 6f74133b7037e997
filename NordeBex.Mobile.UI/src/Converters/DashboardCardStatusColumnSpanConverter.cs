using System;
using System.Globalization;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Converters
{
    /// <summary>
    /// The bill part of a dashboard card spans one column while the outage status is shown beside
    /// it, and both columns when the status is hidden.
    /// </summary>
    public class DashboardCardStatusColumnSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1 : 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
