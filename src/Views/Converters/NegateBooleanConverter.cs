/*
 * Inverts a boolean in both binding directions, so ConvertBack undoes Convert.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Feeder.Views.Converters
{
  class NegateBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Non-boolean input, including null, converts to null.
      if (!(value is bool))
      {
        return null;
      }

      return !(bool)value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(value is bool))
      {
        return null;
      }

      return !(bool)value;
    }
  }
}
