/*
 * Maps a card payment-system name to an embedded card image. The brand text is trimmed and
 * upper-cased, looked up in a name-to-file table, and the file name is appended to the Cards
 * resource prefix. The table is static, so it is built on the first lookup and then shared by
 * every converter instance. Non-string values pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    /// <summary>
    /// Конвертер который возвращает изображение карты по ее платежной системе
    /// </summary>
    public class ImagePathConverter : IValueConverter
    {
        private static Dictionary<string, string> _cardImages;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string brand)
            {
                var image = GetImage(brand);
                return ImageSource.FromResource($"drarotor.pawn.Images.Cards.{image}");
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

#pragma warning disable CS8602 // Dereference of a possibly null reference.
        string GetImage(string brand)
        {
            // Normalising first lets " visa " and "Visa" both match the VISA key.
            brand = brand?.Trim()?.ToUpper();
            // The first GetImage call on any instance fills the shared table.
            if (_cardImages == null)
            {
                InitCardImages();
            }

            // Null, empty and unknown brands all fall through to the generic card image.
            if (!string.IsNullOrEmpty(brand))
            {
                if (_cardImages.ContainsKey(brand))
                {
                    return _cardImages[brand];
                }
            }
            
            //Не нашли подходящую карту по переданному значению - отображаем, что это кредитка
            return "custom_card.png";    
        }
#pragma warning restore CS8602 // Dereference of a possibly null reference.

        void InitCardImages()
        {
            _cardImages = new Dictionary<string, string>()
            {
                {"MAESTRO","maestro_card.png"  },
                {"CHINA UNION PAY","unionpay_card.png"  },
                {"MASTERCARD","mastercard_card.png"  },
                {"DISCOVER","discover_card.png"  },
                {"NSPK MIR","mir_card.png"  },
                {"VISA","visa_card.png"  }
            };
        }

    }
}
