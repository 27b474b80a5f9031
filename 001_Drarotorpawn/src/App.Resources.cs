/*
 * Builds the app-wide resource dictionary in code: named colors plus styles for pages, text,
 * frames, input fields, buttons and a few other controls. The colors are stored under string keys,
 * while most styles are added without a key, so the resource dictionary files them by target type
 * or by style class. The Span styles that have string keys are looked up by that key instead.
 * Every style goes through CreateStyle, often via CreateTextStyle or CreateTextButtonStyle, and
 * CreateCommonStates adds Normal/Focused/Disabled visuals as one more setter. The font family
 * strings are the aliases declared by the ExportFont attributes.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Views;

[assembly: ExportFont("Montserrat-Light.ttf", Alias = "Montserrat-Light")]
[assembly: ExportFont("Montserrat-Medium.ttf", Alias = "Montserrat-Medium")]
[assembly: ExportFont("Montserrat-Regular.ttf", Alias = "Montserrat-Regular")]
[assembly: ExportFont("Montserrat-SemiBold.ttf", Alias = "Montserrat-SemiBold")]
[assembly: ExportFont("Goori.ttf", Alias = "Goori")]
[assembly: ExportFont("coinicons.ttf", Alias = "coinicons")]
[assembly: ExportFont("Glyphter.ttf", Alias = "Glyphter")]
namespace drarotor.pawn
{
    /// <summary>
    /// Главный класс приложения
    /// </summary>
    public partial class App : Application, IDisposable
    {
        #region Ресурсы

        #region InitializeComponent()
        /// <summary>
        /// Заполнение ресурсов приложения: цвета и стили
        /// </summary>
        private void InitializeComponent()
        {
            Resources.Add("_mainBackground", Color.FromHex("#FAFAFA"));
            Resources.Add("_mainColor", Color.FromHex("#B31515"));
            Resources.Add("_activeColor", Color.FromHex("#E21A1A"));
            Resources.Add("_textColor", Color.FromHex("#605251"));
            Resources.Add("_separateColor", Color.FromHex("#F2EDE1"));
            Resources.Add("_separateDarkColor", Color.FromHex("#9A9392"));
            Resources.Add("_errorBackgroundColor", Color.FromHex("#FCE6E6"));
            Resources.Add("_textdesc", Color.FromHex("#CCCCCC"));
            Resources.Add("_tabseparateColor", Color.FromHex("#E0E0E0"));
            Resources.Add("_controlTextColor", Color.FromHex("#888888"));

            // Страницы
            Resources.Add(CreateStyle(typeof(ContentPage), null,
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#FAFAFA"))));

            // Текст
            Resources.Add(CreateTextStyle(typeof(Label), null, "#605251", "Montserrat-Regular", 14d));
            Resources.Add(CreateTextStyle(typeof(Label), "data", "#9A9392", "Montserrat-Regular", 14d));
            Resources.Add(CreateTextStyle(typeof(Label), "dataMedium", "#9A9392", "Montserrat-Medium", 14d));
            Resources.Add(CreateTextStyle(typeof(Span), null, "#9A9392", "Montserrat-Regular", 14d));
            Resources.Add("LabelType", CreateTextStyle(typeof(Span), null, "#605251", "Montserrat-Regular", 14d));
            Resources.Add(CreateTextStyle(typeof(Label), "h3light", "#605251", "Montserrat-Regular", 20d));
            Resources.Add("h3light", CreateTextStyle(typeof(Span), null, "#605251", "Montserrat-Regular", 20d));
            Resources.Add(CreateTextStyle(typeof(Label), "h3", "#605251", "Montserrat-Medium", 20d));
            Resources.Add("h3", CreateTextStyle(typeof(Span), null, "#605251", "Montserrat-Medium", 20d));
            Resources.Add(CreateTextStyle(typeof(Label), "h2", "#786d6c", "Montserrat-Medium", 16d));
            Resources.Add("h2", CreateTextStyle(typeof(Span), null, "#786d6c", "Montserrat-Medium", 16d));
            Resources.Add("h3Cent", CreateTextStyle(typeof(Span), null, "#605251", "Montserrat-Medium", 14d));
            Resources.Add("h2Cent", CreateTextStyle(typeof(Span), null, "#786d6c", "Montserrat-Medium", 10d));
            Resources.Add(CreateTextStyle(typeof(Label), "Control", "#A39898", "Montserrat-Regular", 14d));
            Resources.Add("Control", CreateTextStyle(typeof(Span), null, "#A39898", "Montserrat-Regular", 14d));

            var controlHeader = CreateTextStyle(typeof(Label), "ControlHeader", "#FFFFFF", "Montserrat-Regular", 12d);
            controlHeader.Setters.Add(Set(VisualElement.OpacityProperty, 0.7));
            Resources.Add(controlHeader);

            Resources.Add(CreateTextStyle(typeof(Label), "Header", "#FFFFFF", "Montserrat-Medium", 20d));
            Resources.Add("Header", CreateTextStyle(typeof(Span), null, "#FFFFFF", "Montserrat-Medium", 20d));
            Resources.Add("RedBold", CreateStyle(typeof(Span), null,
                Set(Span.TextColorProperty, Color.Red),
                Set(Span.FontFamilyProperty, "Montserrat-Medium"),
                Set(Span.FontAttributesProperty, FontAttributes.Bold),
                Set(Span.FontSizeProperty, 16d)));
            Resources.Add("HeaderSum", CreateTextStyle(typeof(Span), null, "#FFFFFF", "Montserrat-Medium", 24d));
            Resources.Add("HeaderInfo", CreateTextStyle(typeof(Span), null, "#FFFFFF", "Montserrat-Medium", 14d));
            Resources.Add("HeaderSumCent", CreateTextStyle(typeof(Span), null, "#FFFFFF", "Montserrat-Medium", 18d));

            // Рамки и разделители
            Resources.Add(CreateStyle(typeof(Frame), null,
                Set(Layout.PaddingProperty, new Thickness(0d)),
                Set(View.MarginProperty, new Thickness(0d)),
                Set(Frame.CornerRadiusProperty, 0f),
                Set(Frame.HasShadowProperty, false),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent)));
            Resources.Add(CreateStyle(typeof(BoxView), "Separate",
                Set(VisualElement.HeightRequestProperty, 1d),
                Set(View.MarginProperty, new Thickness(16d, 0d, 16d, 0d)),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#F2EDE1"))));
            Resources.Add(CreateTextStyle(typeof(Label), "Button", "#191C1D", "Montserrat-Regular", 16d));

            // Поля ввода
            Resources.Add(CreateStyle(typeof(ZEntry), null,
                Set(Entry.FontFamilyProperty, "Montserrat-Regular"),
                Set(Entry.FontSizeProperty, 16d),
                Set(Entry.TextColorProperty, Color.FromHex("#605251")),
                Set(Entry.PlaceholderColorProperty, Color.FromHex("#A39898")),
                Set(ZEntry.CornerRadiusProperty, 4d),
                Set(ZEntry.BorderWidthProperty, 3d),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#ffffff")),
                Set(ZEntry.PaddingProperty, new Thickness(15d, 12d, 15d, 12d)),
                CreateCommonStates(
                    new[] { Set(ZEntry.BorderColorProperty, Color.FromHex("#F2EDE1")) },
                    new[] { Set(ZEntry.BorderColorProperty, Color.FromHex("#E21A1A")) },
                    new[]
                    {
                        Set(ZEntry.BorderColorProperty, Color.FromHex("#F2EDE1")),
                        Set(Entry.TextColorProperty, Color.FromHex("#A39898"))
                    })));
            Resources.Add(CreateStyle(typeof(ZEditor), null,
                Set(Editor.FontFamilyProperty, "Montserrat-Regular"),
                Set(Editor.FontSizeProperty, 16d),
                Set(Editor.TextColorProperty, Color.FromHex("#605251")),
                Set(Editor.PlaceholderColorProperty, Color.FromHex("#A39898")),
                Set(ZEditor.CornerRadiusProperty, 4d),
                Set(ZEditor.BorderWidthProperty, 3d),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#ffffff")),
                Set(ZEditor.PaddingProperty, new Thickness(15d, 12d, 15d, 12d)),
                CreateCommonStates(
                    new[] { Set(ZEditor.BorderColorProperty, Color.FromHex("#F2EDE1")) },
                    new[] { Set(ZEditor.BorderColorProperty, Color.FromHex("#E21A1A")) },
                    new[]
                    {
                        Set(ZEditor.BorderColorProperty, Color.FromHex("#F2EDE1")),
                        Set(Editor.TextColorProperty, Color.FromHex("#A39898"))
                    })));

            // Кнопки
            var clickControl = CreateStyle(typeof(ZClickControl), null,
                Set(Frame.CornerRadiusProperty, 0f),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent),
                Set(Layout.PaddingProperty, new Thickness(0d)),
                Set(View.MarginProperty, new Thickness(0d)),
                Set(Frame.HasShadowProperty, false));
            clickControl.ApplyToDerivedTypes = true;
            Resources.Add(clickControl);
            Resources.Add(CreateStyle(typeof(ZClickControl), "Button",
                Set(Frame.CornerRadiusProperty, 4f),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#EBE9E4")),
                Set(Layout.PaddingProperty, new Thickness(10d))));
            Resources.Add(CreateStyle(typeof(ZClickControl), "ActiveButton",
                Set(Frame.CornerRadiusProperty, 4f),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex("#E21A1A")),
                Set(Layout.PaddingProperty, new Thickness(10d))));
            Resources.Add(CreateTextButtonStyle("Button", "#EBE9E4", "#191C1D"));
            Resources.Add(CreateTextButtonStyle("ActiveButton", "#E21A1A", "#FFFFFF"));

            // Прочее
            Resources.Add(CreateStyle(typeof(DatePicker), null,
                Set(DatePicker.FontFamilyProperty, "Montserrat-Light")));
            Resources.Add(CreateTextStyle(typeof(Label), "Icons", "#605251", "Glyphter", 32d));
            Resources.Add("icons", CreateTextStyle(typeof(Span), null, "#605251", "Glyphter", 32d));
            Resources.Add(CreateStyle(typeof(Label), "Description",
                Set(Label.TextColorProperty, Color.FromHex("#bbbbbb")),
                Set(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label))),
                Set(Label.FontAttributesProperty, FontAttributes.Italic)));
            Resources.Add(CreateStyle(typeof(Label), "Label",
                Set(Label.FontAttributesProperty, FontAttributes.Bold)));
            Resources.Add(CreateStyle(typeof(Label), "ControlCaption",
                Set(Label.TextColorProperty, Color.FromHex("#FFD1C9"))));
            Resources.Add(CreateStyle(typeof(ActivityIndicator), null,
                Set(ActivityIndicator.ColorProperty, Color.FromHex("#FF2802"))));
        }
        #endregion

        #region Set()
        /// <summary>
        /// Создание сеттера стиля
        /// </summary>
        private static Setter Set(BindableProperty property, object value)
        {
            // Every style property in this class is packed into a Setter here, including the
            // visual-state group list built by CreateCommonStates.
            return new Setter { Property = property, Value = value };
        }
        #endregion

        #region CreateStyle()
        /// <summary>
        /// Создание стиля с заданным классом и сеттерами
        /// </summary>
        private static Style CreateStyle(Type targetType, string styleClass, params Setter[] setters)
        {
            // A null Class means that when the style is added without a key, it applies to every
            // instance of targetType; a non-null Class limits it to elements that carry that
            // StyleClass.
            var style = new Style(targetType) { Class = styleClass };
            foreach (var setter in setters)
                style.Setters.Add(setter);
            return style;
        }
        #endregion

        #region CreateTextStyle()
        /// <summary>
        /// Создание стиля текста (Label или Span): цвет, шрифт и размер
        /// </summary>
        private static Style CreateTextStyle(Type targetType, string styleClass, string color, string fontFamily, double fontSize)
        {
            // Span and Label declare separate bindable properties, so a Label setter cannot style
            // a Span. For example, (typeof(Span), "#605251", "Montserrat-Medium", 20d) yields
            // Span.TextColorProperty, Span.FontFamilyProperty and Span.FontSizeProperty. Any type
            // other than Span gets the Label properties.
            bool isSpan = targetType == typeof(Span);
            return CreateStyle(targetType, styleClass,
                Set(isSpan ? Span.TextColorProperty : Label.TextColorProperty, Color.FromHex(color)),
                Set(isSpan ? Span.FontFamilyProperty : Label.FontFamilyProperty, fontFamily),
                Set(isSpan ? Span.FontSizeProperty : Label.FontSizeProperty, fontSize));
        }
        #endregion

        #region CreateTextButtonStyle()
        /// <summary>
        /// Создание стиля текстовой кнопки
        /// </summary>
        private static Style CreateTextButtonStyle(string styleClass, string background, string textColor)
        {
            // All text buttons share a 4f corner radius, 12 padding and Montserrat-Medium at 16.
            // For example, "Button" yields a #EBE9E4 background with #191C1D text. Disabled
            // switches to #EBE9E4 with #A39898 text for every class.
            return CreateStyle(typeof(ZTextButtonControl), styleClass,
                Set(Frame.CornerRadiusProperty, 4f),
                Set(VisualElement.BackgroundColorProperty, Color.FromHex(background)),
                Set(Layout.PaddingProperty, new Thickness(12d)),
                Set(ZTextButtonControl.TextColorProperty, Color.FromHex(textColor)),
                Set(ZTextButtonControl.FontFamilyProperty, "Montserrat-Medium"),
                Set(ZTextButtonControl.FontSizeProperty, 16d),
                CreateCommonStates(
                    new Setter[0],
                    new Setter[0],
                    new[]
                    {
                        Set(VisualElement.BackgroundColorProperty, Color.FromHex("#EBE9E4")),
                        Set(ZTextButtonControl.TextColorProperty, Color.FromHex("#A39898"))
                    }));
        }
        #endregion

        #region CreateCommonStates()
        /// <summary>
        /// Создание группы визуальных состояний Normal / Focused / Disabled
        /// </summary>
        private static Setter CreateCommonStates(Setter[] normal, Setter[] focused, Setter[] disabled)
        {
            // VisualStateManager switches between these states by name, so "CommonStates",
            // "Normal", "Focused" and "Disabled" must be spelled exactly.
            var group = new VisualStateGroup { Name = "CommonStates" };
            group.States.Add(CreateState("Normal", normal));
            group.States.Add(CreateState("Focused", focused));
            group.States.Add(CreateState("Disabled", disabled));

            var groups = new VisualStateGroupList();
            groups.Add(group);
            return Set(VisualStateManager.VisualStateGroupsProperty, groups);
        }
        #endregion

        #region CreateState()
        /// <summary>
        /// Создание визуального состояния
        /// </summary>
        private static VisualState CreateState(string name, Setter[] setters)
        {
            var state = new VisualState { Name = name };
            // An empty setter array, as passed for the text buttons' Normal and Focused states,
            // makes that state keep the base style values.
            foreach (var setter in setters)
                state.Setters.Add(setter);
            return state;
        }
        #endregion

        #endregion

    }
}
