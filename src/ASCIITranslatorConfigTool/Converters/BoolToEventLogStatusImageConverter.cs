/*
 * Maps a boolean binding value to one of two application image resources: the enabled image for
 * true, the disabled image for false or null. Both images are looked up by resource key on first
 * use and cached in private fields through GetImage, so later conversions reuse them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ASCIITranslatorConfigTool.Converters
{
  internal class BoolToEventLogStatusImageConverter : IValueConverter
  {
    private ImageSource _eventLogEnable;
    private ImageSource _eventLogDisable;

    /// <summary>
    /// Passing the backing field by ref lets GetImage fill the cache on the first read; while it
    /// stays null, each read tries the lookup again.
    /// </summary>
    public ImageSource EventLogEnable => GetImage(ref _eventLogEnable, "CheckCircle12x12StatusAImage");
    public ImageSource EventLogDisable => GetImage(ref _eventLogDisable, "Denied12x12AlertAImage");

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ImageSource returnImage;

      // A null binding value shows the same image as false.
      if (value == null)
      {
        returnImage = EventLogDisable;
      }
      else
      {
        returnImage = (bool)value ? EventLogEnable : EventLogDisable;
      }

      return returnImage;
    }

    private ImageSource GetImage(ref ImageSource imageSource, string resourceKey)
    {
      // The lookup is skipped when the image is already cached or no application exists. A
      // resource that is not an ImageSource becomes null through the as-cast and is looked up
      // again next time.
      if ((imageSource == null) && (Application.Current != null))
      {
        imageSource = Application.Current.FindResource(resourceKey) as ImageSource;
      }

      return (imageSource);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
