/*
 * Flips a severity scale for WPF bindings: a number n becomes 11 − n in both directions, and input
 * that does not parse as an integer yields a fixed 5.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ASCIITranslatorConfigTool.Converters
{
  class InverseSeverityConverter : IValueConverter
  {
    private const int MaxSeverity = 11;

    private int _severity = 5;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (Int32.TryParse(value?.ToString(), out int severity))
      {
        // Subtracting from 11 undoes itself, so 3 displays as 8 and 8 converts back to 3.
        return MaxSeverity - severity;
      }

      return _severity;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (Int32.TryParse(value?.ToString(), out int severity))
      {
        return MaxSeverity - severity;
      }

      return _severity;
    }
  }
}
