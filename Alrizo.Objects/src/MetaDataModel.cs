using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Extension of Datamodel that allows for user defined data fields.
    /// </summary>
    /// <typeparam name="T">Metadata Model.</typeparam>
    public class MetaDataModel<T> : DataModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetaDataModel{T}" /> class.
        /// </summary>
        public MetaDataModel() : this("")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaDataModel{T}"/> class.
        /// </summary>
        /// <param name="id">Id of the MetaDataModel.</param>
        protected MetaDataModel(string id) : base(id)
        {
            // The list is created once here and the setter is private. Callers always get a
            // non-null list, and change it only through the methods below or the list itself.
            Metadata = new List<Metadata<T>>();
        }

        /// <summary>
        /// Gets or sets the Metadata.
        /// </summary>
        /// <value>The meta for user defined data.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Metadata")]
        [System.ComponentModel.Description(@"The meta for user defined data")]
        public List<Metadata<T>> Metadata { get; private set; }

        /// <summary>
        /// Adds the meta to the object.
        /// </summary>
        /// <param name="id">Id of the user metadata.</param>
        /// <param name="name">Name of the user metadata field.</param>
        /// <param name="type">Type of the user metadata.</param>
        /// <param name="value">Value of the user metadata.</param>
        public void AddMeta(string id, string name, MetadataType type, string value)
        {
            // Whether an entry already exists is decided by Metadata<T>'s own equality, since
            // IndexOf calls Equals on each entry.
            var meta = new Metadata<T>(id, name, type, value);

            var index = Metadata.IndexOf(meta);

            if (index < 0)
            {
                Metadata.Add(meta);
            }
            else
            {
                // When a match is found, the existing entry keeps its own id and name. Only type
                // and value are overwritten, and the id passed in is discarded.
                Metadata[index].Type = type;
                Metadata[index].Value = value;
            }
        }

        /// <summary>
        /// Clears all the user metadata information from the object.
        /// </summary>
        public void ClearMeta()
        {
            Metadata.Clear();
        }

        /// <summary>
        /// Gets the meta for a given field.
        /// </summary>
        /// <param name="name">Name of the user metadata field.</param>
        /// <returns>Metadata object containing id, name, type and value.</returns>
        public Metadata<T> GetMeta(string name)
        {
            // The probe is built from the name alone, so the lookup matches whatever Metadata<T>'s
            // equality compares. If nothing matches, null is returned rather than an exception
            // thrown.
            var index = Metadata.IndexOf(new Metadata<T>(name));

            if (index < 0)
            {
                return null;
            }

            return Metadata[index];
        }

        /// <summary>
        /// Removes the Meta from the list of user fields.
        /// </summary>
        /// <param name="name">Name of the user metadata field.</param>
        /// <returns>Whether or not the field was in the list of user metadata fields.</returns>
        public bool RemoveMeta(string name)
        {
            var index = Metadata.IndexOf(new Metadata<T>(name));

            if (index < 0)
            {
                return false;
            }

            // Only the first matching entry is removed. Because AddMeta updates in place instead
            // of adding a duplicate, there is normally at most one match.
            Metadata.RemoveAt(index);

            return true;
        }
    }
}
