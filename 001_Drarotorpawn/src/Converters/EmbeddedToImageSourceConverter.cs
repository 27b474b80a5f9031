/*
 * Turns an image name into an ImageSource loaded from this assembly's embedded resources, with the
 * binding parameter as the resource folder; any other input passes through unchanged.
 */
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace drarotor.pawn
{
	public class EmbeddedToImageSourceConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string text = value as string;
        
      if (text != null)
      {
        string folder = parameter as string;

        if (folder != null)
        {
          try
          {
            // The resource id is the folder, a dot, then the name, so folder Images and name
            // logo.png give Images.logo.png.
            return ImageSource.FromResource(folder + "." + text, typeof(EmbeddedToImageSourceConverter).GetTypeInfo().Assembly);
          }
          catch (Exception) { } // return as text if failed
      
          return value;
        }
      }
      
      return value;
    }

    /// <summary>
    /// Passes the value back unchanged.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }
  }
}
