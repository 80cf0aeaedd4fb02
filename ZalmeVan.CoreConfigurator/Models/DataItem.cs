using System.Collections.Generic;

namespace ZalmeVan.CoreConfigurator.Models
{
    /// <summary>
    /// An item of the settings tree, kept in one flat list: ParentId names the Id of its parent,
    /// and an empty ParentId marks a top-level category.
    /// </summary>
    public class DataItem
    {
        private List<DataItem> _owner;

        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Text { get; set; }

        public void SetOwnerCollection(List<DataItem> owner)
        {
            _owner = owner;
        }
    }
}
