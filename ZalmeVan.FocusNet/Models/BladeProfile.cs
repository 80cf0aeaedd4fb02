/*
 * Holds one blade profile: its index, the number shown to the user, its fonts and its parsed
 * CrystalConfig. Assigning CrystalConfig also rebuilds Name from that config's "pname" property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ZalmeVan.FocusNet.Models
{
    public class BladeProfile
    {
        string _name;
        CrystalConfig _crystalConfig;
        public int Index { get; set; }
        public int VisibleIndex { get; set; }
        public List<SoundFont> Fonts { get; set; } = new List<SoundFont>();

        public string Name
        {
            get => _name;
            set => _name = value;
        }
        public CrystalConfig CrystalConfig
        {
            get => _crystalConfig;
            set
            {
                _crystalConfig = value;
                // With VisibleIndex 3 and "pname" value "My%20Blade", Name becomes "3-My Blade";
                // with an empty value it becomes "3-Profile 3". Without a "pname" entry, Name is
                // left unchanged. Because VisibleIndex is read here, it must be set before the
                // config.
                var namevalue = value.CfxProperties.Where(m => m.Name == "pname").FirstOrDefault();
                if (namevalue != null)
                {
                    if (namevalue.Value?.Length > 0)
                        Name = string.Format("{0}-{1}", this.VisibleIndex, HttpUtility.UrlDecode(namevalue.Value));
                    else
                        Name = string.Format("{0}-Profile {1}", this.VisibleIndex, this.VisibleIndex);
                }
            }
        }

        public bool Selected { get; set; }
    }
}
