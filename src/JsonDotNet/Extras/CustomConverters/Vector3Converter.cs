/*
 * Writes a Vector3 as a JSON object headed by a "Keys" array that lists its x, y and z members.
 * Any other members the serializer produced are kept after it. Reading falls back to the default
 * handling.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class Vector3Converter : JsonConverter
    {
        public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
        {
            // The new converter-free serializer stops this converter from recursing and ignores
            // reference loops.
            var token = JToken.FromObject( value, new JsonSerializer { ReferenceLoopHandling = ReferenceLoopHandling.Ignore } );
            if( token.Type != JTokenType.Object )
                token.WriteTo( writer );
            else
            {
                var jsonObject = (JObject)token;

                // Only x, y and z are listed, in the order they appear in the object. For example,
                // (1,2,3) produces ["x","y","z"].
                var propNames = jsonObject.Properties().Where( p => p.Name == "x" || p.Name == "y" || p.Name == "z" ).Select( p => p.Name ).ToList();
                jsonObject.AddFirst( new JProperty( "Keys", new JArray( propNames ) ) );

                jsonObject.WriteTo( writer );
            }
        }

        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
        {
            throw new NotImplementedException( "Unnecessary because CanRead is false. The type will skip the converter." );
        }

        /// <summary>
        /// ReadJson is never invoked because CanRead returns false.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override bool CanConvert( Type objectType )
        {
            return objectType == typeof( Vector3 );
        }
    }
}
