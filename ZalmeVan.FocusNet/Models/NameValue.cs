/*
 * A name/value pair with descriptive text. FriendlyName, Category and SubCategory have internal
 * setters, so only code in the same assembly can set them.
 */
namespace ZalmeVan.FocusNet.Models
{
    public class NameValue
    {
        /// <summary>
        /// example: pname
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// example: Profile 1
        /// </summary>
        public string Value { get; set; }
        public string Description { get; set; }
        public string FriendlyName { get; internal set; }
        public string Category { get; internal set; }
        public string SubCategory { get; internal set; }
    }
}
