/*
 * Reads and writes TimeSpan as a JSON string in the invariant "c" format, so 1 day 2 hours 3
 * minutes is written as "1.02:03:00". Reading expects that same format.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Drarotor.Pawn.Common
{
	public class JsonTimeSpanConverter : JsonConverter<TimeSpan>
	{
		public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			return TimeSpan.ParseExact(reader.GetString(), "c", CultureInfo.InvariantCulture);
		}

		public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
		{
			writer.WriteStringValue(value.ToString("c", CultureInfo.InvariantCulture));
		}
	}
}
