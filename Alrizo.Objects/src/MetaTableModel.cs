namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// A base model with metadata for objects of type T.
    /// </summary>
    public class MetaTableModel<T> : MetaDataModel<T>
    {
        /// <summary>
        /// The constructor is protected, so this type only serves as a base class, and it passes
        /// the id straight through.
        /// </summary>
        protected MetaTableModel(string id) : base(id)
        {
        }
    }
}
