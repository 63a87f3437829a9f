using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Feeder.Views.Converters
{
    /// <summary>
    /// Converts object values to Visiblity (True-Visible, False-Collapsed).
    /// If a parameter is given, it will make the view Hidden.
    /// </summary>
    public class ExistenceToVisiblityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter's value is ignored; any non-null parameter switches a missing value to
            // Hidden, which keeps its layout space.
            if (value == null && parameter == null) return Visibility.Collapsed;
            if (value == null && parameter != null) return Visibility.Hidden;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }

        #endregion
    }
}
