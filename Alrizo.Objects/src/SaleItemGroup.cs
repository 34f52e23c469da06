/*
 * Names a group of sale items under a sale and gives groups value equality by name alone. Equals
 * and GetHashCode both read only Name. Two groups with different ids but the same name therefore
 * compare equal and hash alike, so sets and dictionary keys treat them as duplicates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleItemGroup:  MetaDataModel<SaleItemGroup>, IEquatable<SaleItemGroup>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Items")]
        [Description("The items in the group")]
        public List<SaleItem> Items { get; set; }

        [JsonProperty]
        [DisplayName("Name")]
        [Description("The name of the group")]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        public SaleItemGroup() : this(new List<SaleItem>(),"","","")
        {
        }

        /// <summary>
        /// The argument order differs from the protected constructor, which takes name before id.
        /// </summary>
        public SaleItemGroup(string id, string saleId, string name) : this(new List<SaleItem>(), name, id, saleId)
        {
        }

        protected SaleItemGroup(List<SaleItem> items, string name, string id, string saleId) : base(id)
        {
            Items = items;
            Name = name;
            SaleId = saleId;
        }

        public void AddItem(SaleItem item)
        {
            Items.Add(item);
        }

        public bool Equals(SaleItemGroup other)
        {
            return other != null && Name.Equals(other.Name);
        }

        public override bool Equals(Object obj)
        {
            // The as cast yields null for any other type, so such objects compare unequal through
            // the typed overload.
            return obj != null && Equals(obj as SaleItemGroup);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
