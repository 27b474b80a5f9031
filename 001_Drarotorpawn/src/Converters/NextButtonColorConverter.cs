/*
 * Three converters map a bool selection flag to a colour; each ConvertBack ignores its input and
 * returns the unselected colour.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn
{
  public class NextButtonColorConverter : IValueConverter
  {
    /// <summary>
    /// The value must be a bool. True gives RGB 255,0,0 and false gives RGB 136,136,136.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (bool)value ? Color.FromRgb(255, 0, 0) : Color.FromRgb(136, 136, 136);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Color.FromRgb(136, 136, 136);
  }

  public class SelectedItemBackgroundColorConverter : IValueConverter
  {
    /// <summary>
    /// True gives RGB 254,230,230 and false gives white.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (bool)value ? Color.FromRgb(254, 230, 230) : Color.White;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Color.White;
  }

  public class SelectedItemBorderColorConverter : IValueConverter
  {
    /// <summary>
    /// True gives RGB 255,0,0 and false gives RGB 242,237,225.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (bool)value ? Color.FromRgb(255, 0, 0) : Color.FromRgb(242, 237, 225);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Color.FromRgb(242, 237, 225);
  }
}
