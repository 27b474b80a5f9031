/*
 * Turns a promo item into percentage text. A positive ProfitPercent wins. Otherwise the spec
 * profit items give one value or a max-to-min range, and with neither the text is empty. Other
 * values pass through.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Dto.ApiModels.Promos;
using Drarotor.Pawn.Common;

namespace drarotor.pawn.Converters
{
	class SpecProfitConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is PersonalPromoDtoItem item)
			{
				return FormatProfits(item.ProfitPercent, item.SpecProfitItems);
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private static string FormatProfits(decimal profit, System.Collections.Generic.IList<SpecProfitItem> specProfitItems)
		{
			string result;

			if (profit > 0)
			{
				result = FormatProfit(profit) + " %";
			}
			else if (specProfitItems != null && specProfitItems.Count > 0)
			{
				if (specProfitItems.Count == 1)
				{
					// Recursing with a null list means a zero or negative single value ends as an
					// empty string.
					return FormatProfits(specProfitItems[0].SpecProfitPercent, null);
				}
				else
				{
					var min = specProfitItems.Min(i => i.SpecProfitPercent);
					var max = specProfitItems.Max(i => i.SpecProfitPercent);

					// A range is shown only when the values differ and the minimum is nonzero. For
					// example, 5 and 12 give "12 - 5 %", while 0 and 12 give "12 %".
					if (min == max || min == 0)
					{
						return FormatProfits(max, null);
					}
					else
					{
						result = FormatProfit(max) + " - " + FormatProfit(min) + " %";
					}
				}
			}
			else
			{
				result = "";
			}

			return result;
		}

		private static string FormatProfit(decimal profit) => profit.ToString(FormatUtils.FormatInfo);
	}
}
