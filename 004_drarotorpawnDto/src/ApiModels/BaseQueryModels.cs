/*
 * Defines the shared shape of list queries and a read-only JSON converter for DateTime. Every
 * query carries Token, and BaseQueryModel<T> adds paging, a search string and sorting, where T is
 * the sort-key type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels
{
    public class DateTimeJsonConverter : JsonConverter<DateTime>
    { 
        public override void Write(Utf8JsonWriter writer, DateTime date, JsonSerializerOptions options)
        {
            // Serialization is one-way: any attempt to write a DateTime with this converter
            // throws.
            throw new NotSupportedException();
        }

        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Removes every "MSK" substring before parsing, so text that ends in that suffix
            // parses without it. A null string stays null here, and TryParse rejects it.
            if (DateTime.TryParse(reader.GetString()?.Replace("MSK", ""), out var result))
            {
                return result;
            }

            // Null or unparseable input does not throw. It becomes the local current time at the
            // moment of reading.
            return DateTime.Now;
        }
    }

    public class BaseQueryParams
    {
        public string Token { get; set; }
    }
    
    public class BaseQueryModel<T>: BaseQueryParams where T: struct
    {
        public int Page { get; set; }
        public string SearchString { get; set; }
        public SortDirectionType? SortDirection { get; set; }
        public T? SortType { get; set; }
        public int ItemsPerPage { get; set; }

    }
    

}
