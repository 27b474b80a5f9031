/*
 * A map that opens centered on a fixed position with a ten-mile radius, and converts its Pins into
 * CustomPin wrappers with generated string ids.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace drarotor.pawn
{
    public class ZMap : Map
    {
        /// <summary>
        /// The Position arguments are latitude and then longitude, in degrees.
        /// </summary>
        public ZMap() :
            base(MapSpan.FromCenterAndRadius(
                new Position(59.94, 30.31), Distance.FromMiles(10.0)))
        { }

        public List<CustomPin> GetCustomPins()
        {
            // Each call replaces CustomPins with a fresh list, dropping any earlier wrappers; each
            // copied pin gets PinType.SearchResult and an id made of "Xamarin_" plus a counter.
            CustomPins = new List<CustomPin>();
            if (Pins != null)
            {
                int i = 1;
                foreach (var pin in Pins)
                {
                    var cPin = new Pin()
                    {
                        Type = PinType.SearchResult,
                        Position = pin.Position,
                        Label = pin.Label,
                        Address = pin.Address
                    };

                    i++;
                    CustomPins.Add(new CustomPin()
                    {
                        Id = $"Xamarin_{i}",
                        Pin = cPin
                    });
                }
            }
            return CustomPins;
        }
        public List<CustomPin> CustomPins { get; set; }
    }

    /// <summary>
    /// Pairs a Pin with an Id and a Url; GetCustomPins fills in only Pin and Id.
    /// </summary>
    public class CustomPin
    {
        public Pin Pin { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
    }
}
