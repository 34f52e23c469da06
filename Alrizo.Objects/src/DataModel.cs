using System;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Base class for all the Data Model objects.
    /// </summary>
    public class DataModel : JsonObject
    {
        /// <summary>
        /// Holds the Id or object.
        /// </summary>
        protected string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataModel"/> class.
        /// </summary>
        /// <param name="id">Unique object identifier.</param>
        protected DataModel(string id)
        {
            // The id may be blank here. The Id getter fills it in on first read, so constructors
            // chained with "" still give every object an identifier.
            this.id = id;
        }

        /// <summary>
        /// Gets a unique identifier for the object.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"ID")]
        [System.ComponentModel.Description(@"A unique identifier for the object")]
        public virtual string Id
        {
            get
            {
                // Null, empty and whitespace-only ids all count as unset. The first read of Id
                // stores a new random Guid, so Id never returns blank and later reads return the
                // same value.
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = Guid.NewGuid().ToString();
                }

                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Calculate an MD5 hash.
        /// </summary>
        /// <typeparam name="T">Class to base the CalculateMD5 hash on.</typeparam>
        /// <param name="input">Input to calculate the MD5 from.</param>
        /// <returns>The generated GUID from the input using the type and input values to get an MD5 hash.</returns>
        protected static Guid CalculateMD5Hash<T>(string input)
        {
            // A null input makes GetBytes throw before any hashing starts.
            byte[] inputBytes = Encoding.UTF8.GetBytes(input);
            // Only the namespace of T goes into the hash. Any two types in the same namespace give
            // the same Guid for the same input.
            byte[] hash = Encoding.UTF8.GetBytes(typeof(T).Namespace);
            byte[] hashBytes;

            using (var md5 = MD5.Create())
            {
                // The namespace bytes are fed first and the input last. Swapping the order changes
                // every Guid produced.
                md5.TransformBlock(hash, 0, hash.Length, null, 0);
                md5.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
                hashBytes = md5.Hash;
            }

            // MD5 yields 16 bytes, which is exactly the length the Guid constructor needs. The
            // same namespace and input always give the same Guid.
            return new Guid(hashBytes);
        }
    }
}
