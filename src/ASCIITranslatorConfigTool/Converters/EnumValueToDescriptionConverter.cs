/*
 * Turns an enum value into display text from its description, and returns null for null or
 * non-enum input. When the description is missing, ReturnKeyIfMissingValue chooses between the
 * enum's resource-manager key and null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Dranetia.Phoenix.Common.Extensions;

namespace ASCIITranslatorConfigTool.Converters
{
  public class EnumValueToDescriptionConverter : IValueConverter
  {
    /// <summary>
    /// Defaults to false, so a missing description yields null unless this is set.
    /// </summary>
    public bool ReturnKeyIfMissingValue { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo cultureInfo)
    {
      if (value == null)
      {
        return null;
      }
      if (!(value is Enum))
      {
        return null;
      }

      Enum localValue = (Enum)value;
      string description = localValue.GetDescription();

      // A non-null description always wins, and the flag is read only when the description is
      // null.
      return description ?? (ReturnKeyIfMissingValue ? localValue.GetResourceManagerKey() : null);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo cultureInfo)
    {
      throw new NotImplementedException();
    }
  }
}
