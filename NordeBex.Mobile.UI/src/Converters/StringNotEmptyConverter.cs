using System;
using System.Globalization;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Converters
{
    /// <summary>
    /// True when the value is a string with at least one character.
    /// </summary>
    public class StringNotEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
