using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
    /// <summary>
    /// Represents a BSON Oid (object id).
    /// </summary>
    public class BsonObjectId
    {
        /// <summary>
        /// Gets or sets the value of the Oid.
        /// </summary>
        /// <value>The value of the Oid.</value>
        public byte[] Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BsonObjectId"/> class.
        /// </summary>
        /// <param name="value">The Oid value.</param>
        public BsonObjectId(byte[] value)
        {
            ValidationUtils.ArgumentNotNull(value, "value");

            // An object id is exactly 12 bytes, and any other length, including empty, throws.
            if (value.Length != 12)
                throw new Exception("An ObjectId must be 12 bytes");

            // The array is kept as given, not copied, so later changes by the caller show through
            // Value.
            Value = value;
        }
    }
}
