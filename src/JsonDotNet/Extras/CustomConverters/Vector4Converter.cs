/*
 * Writes a Vector4 as a JSON object whose first property, "Keys", lists which of its w, x, y and z
 * members are present. Reading is left to the serializer's default handling.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class Vector4Converter : JsonConverter
    {
        public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
        {
            // Unlike the Vector2 and Vector3 converters, this uses the default serializer with no
            // explicit loop-handling setting.
            var token = JToken.FromObject( value );
            if( token.Type != JTokenType.Object )
                token.WriteTo( writer );
            else
            {
                var jsonObject = (JObject)token;

                // The filter lists w first, but the array follows the object's own member order,
                // not the order of the filter.
                var propNames = jsonObject.Properties().Where( p => p.Name == "w" || p.Name == "x" || p.Name == "y" || p.Name == "z" ).Select( p => p.Name ).ToList();
                jsonObject.AddFirst( new JProperty( "Keys", new JArray( propNames ) ) );

                jsonObject.WriteTo( writer );
            }
        }

        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
        {
            throw new NotImplementedException( "Unnecessary because CanRead is false. The type will skip the converter." );
        }

        /// <summary>
        /// Because CanRead is false, ReadJson is never reached.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override bool CanConvert( Type objectType )
        {
            return objectType == typeof( Vector4 );
        }
    }
}
