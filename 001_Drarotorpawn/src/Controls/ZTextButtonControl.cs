/*
 * A tappable control whose content is one horizontally centred Label, with its text and font
 * settings exposed as bindable properties. Each property's change callback casts the bindable back
 * to this control and copies the new value onto the label, so the label shows whatever was last
 * set or bound. The constructor builds the label before any property can change, because every
 * callback writes to it. FormattedText skips the bindable system and reads and writes the label
 * directly.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
  public class ZTextButtonControl : ZClickControl
  {
    /// <summary>
    /// OneWay mode pushes changes from a bound source into the control. The callback mirrors them
    /// onto the label, while the getter below still reads the stored property value.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create("Text",
      typeof(string),
      typeof(ZTextButtonControl),
      null,
      BindingMode.OneWay,
			propertyChanged: _changeText);

		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", 
      typeof(Color), 
      typeof(ZTextButtonControl), 
      null, 
      BindingMode.OneWay, 
      propertyChanged: _changeTextColor);

    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily",
      typeof(string),
      typeof(ZTextButtonControl),
      null,
      BindingMode.OneWay,
			propertyChanged: _changeFontFamily);

    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize",
      typeof(double),
      typeof(ZTextButtonControl),
      null,
      BindingMode.OneWay,
			propertyChanged: _changeFontSize);

    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create("FontAttributes",
      typeof(FontAttributes),
      typeof(ZTextButtonControl),
      null,
      BindingMode.OneWay,
			propertyChanged: _changeFontAttributes);

		/// <summary>
		/// The label is owned by this control and set as its Content, and it is the only place
		/// where the styling properties take visible effect.
		/// </summary>
		Label _label;

    static void _changeTextColor(BindableObject bindable, object oldValue, object newValue)
		{
			// The as-cast and null check make the callback do nothing if it is ever raised for
			// another kind of bindable.
			var control = bindable as ZTextButtonControl;
			if (control != null)
			{
				control._label.TextColor = (Color)newValue;
			}
		}

		static void _changeText(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as ZTextButtonControl;
			if (control != null)
			{
				control._label.Text = (string)newValue;
			}
		}

    static void _changeFontFamily(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as ZTextButtonControl;
			if (control != null)
			{
				control._label.FontFamily = (string)newValue;
			}
		}
    
    static void _changeFontSize(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as ZTextButtonControl;
			if (control != null)
			{
				control._label.FontSize = (double)newValue;
			}
		}

    static void _changeFontAttributes(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as ZTextButtonControl;
			if (control != null)
			{
				control._label.FontAttributes = (FontAttributes)newValue;
			}
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

    public string FontFamily
    {
      get { return (string)GetValue(FontFamilyProperty); }
      set { SetValue(FontFamilyProperty, value); }
    }

    public double FontSize
    {
      get { return (double)GetValue(FontSizeProperty); }
      set { SetValue(FontSizeProperty, value); }
    }

    public FontAttributes FontAttributes
    {
      get { return (FontAttributes)GetValue(FontAttributesProperty); }
      set { SetValue(FontAttributesProperty, value); }
    }

    public ZTextButtonControl()
		{
			_label = new Label();
			_label.HorizontalOptions = LayoutOptions.Center;
			Content = _label;
		}

    /// <summary>
    /// This property has no bindable property behind it, so it cannot be data-bound and is kept
    /// apart from the stored Text value; it is simply the label's own value.
    /// </summary>
    public FormattedString FormattedText
    {
      get
      {
        return _label.FormattedText;
      }
      set
      {
        _label.FormattedText = value;
      }
    }
	}
}
