/*
 * Maps a bank identifier string to a logo image. The constructor indexes embedded resources named
 * SbpLogos.<digits>.png by their digit part. Convert lazily creates and keeps one ImageSource per
 * entry, and unknown identifiers share one generic logo. Non-string values pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xamarin.Forms;


namespace drarotor.pawn.Converters
{
	public class SbpBankLogoConverter : IValueConverter
	{
		public Assembly SourceAssembly { get; set; }

		public SbpBankLogoConverter()
		{
			var resources = (SourceAssembly ?? Assembly.GetExecutingAssembly()).GetManifestResourceNames();
			var re = new Regex(@"^drarotor\.pawn\.Images\.SbpLogos\.(\d+)\.png$", RegexOptions.IgnoreCase);

			_resourcesByBikDict = (from r in resources
								   let match = re.Match(r)
								   where match.Success
								   let bik = match.Groups[1].Value
								   select new { bik, item = new CacheItem(match.Value) })
								   .ToDictionary(i => i.bik, i => i.item, StringComparer.OrdinalIgnoreCase);
		}

		private class CacheItem
		{
			private ImageSource _source;
			public string Resource { get; }

			public CacheItem(string resource, ImageSource source = null)
			{
				Resource = resource;
				_source = source;
			}

			public ImageSource GetSource()
			{
				// Locking each item means concurrent conversions create its source at most once.
				lock (this)
				{
					if (_source == null)
					{
						_source = ImageSource.FromResource(Resource);
					}

					return _source;
				}
			}
		}

		private IDictionary<string, CacheItem> _resourcesByBikDict;
		private ImageSource _genericLogo;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string bik)
			{
				// Keys come from the regex's captured digits and are matched ignoring letter case.
				if (_resourcesByBikDict.TryGetValue(bik, out var item))
				{
					value = item.GetSource();
				}
				else
				{
					// Locks the converter so the fallback logo is created once and then reused for
					// every unknown identifier.
					lock (this)
					{
						if (_genericLogo == null)
							_genericLogo = ImageSource.FromResource($"{nameof(drarotor)}.{nameof(pawn)}.Images.SbpLogos.sbp.png");
						value = _genericLogo;
					}
				}
			}

			return value;
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
