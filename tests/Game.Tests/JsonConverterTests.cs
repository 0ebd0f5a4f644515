/*
 * Tests the Vector2, Vector3 and Vector4 JSON converters. RoundTrip writes a value through a
 * converter and checks that the first property is "Keys", listing the component names in order. It
 * then reads the JSON back through the same converter and compares the result with the original
 * value.
 */
using System.Linq;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class JsonConverterTests
    {
        // Writes through the converter, checks "Keys" comes first and names the components, reads the value back.
        static void RoundTrip<T>(T value, JsonConverter converter, params string[] keys)
        {
            string json = JsonConvert.SerializeObject(value, converter);

            JObject written = JObject.Parse(json);
            Assert.Equal("Keys", written.Properties().First().Name);
            Assert.Equal(keys, written["Keys"].ToObject<string[]>());
            // The components used (1.5, -2, 0.25, 8) are exact in binary, so the text round trip
            // gives equal floats.
            Assert.Equal(value, JsonConvert.DeserializeObject<T>(json, converter));
        }

        [Fact]
        public void Vector2RoundTrips()
        {
            RoundTrip(new Vector2(1.5f, -2f), new Vector2Converter(), "x", "y");
        }

        [Fact]
        public void Vector3RoundTrips()
        {
            RoundTrip(new Vector3(1.5f, -2f, 0.25f), new Vector3Converter(), "x", "y", "z");
        }

        [Fact]
        public void Vector4RoundTrips()
        {
            RoundTrip(new Vector4(1.5f, -2f, 0.25f, 8f), new Vector4Converter(), "x", "y", "z", "w");
        }
    }
}
