/*
 * Holds one sound font entry: its indexes, name, selection flag, source CrystalConfig and blade
 * and colour profiles. Setting CrystalConfig also copies its start_blade and start_color
 * properties into StartBlade and StartColor. Only BladeProfile and ColorProfile raise
 * PropertyChanged; the other properties change without notification.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ZalmeVan.FocusNet.Models
{
    public class SoundFont : INotifyPropertyChanged
    {
        private CrystalConfig _crystalConfig;
        private BladeProfile _bladeProfile;
        private ColorProfile _colorProfile;

        public int Index { get; set; }
        public int VisibleIndex { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
        public CrystalConfig CrystalConfig
        {
            get
            {
                return _crystalConfig;
            }
            set
            {
                _crystalConfig = value;
                // The value and its CfxProperties must be non-null, because SetStartBladeAndColor
                // reads them directly.
                SetStartBladeAndColor(value);
            }
        }

        private void SetStartBladeAndColor(CrystalConfig value)
        {
            // If several properties share the name, only the first is used.
            var startBlade = value.CfxProperties.Where(m => m.Name == "start_blade").FirstOrDefault();
            // A missing property or a null value leaves StartBlade as it was, which is 0 on a new
            // object.
            if (startBlade != null && startBlade.Value != null)
            {
                try
                {
                    // A non-numeric value such as "abc" makes int.Parse throw, and StartBlade is
                    // set to -1 instead.
                    StartBlade = int.Parse(startBlade.Value);
                } catch (Exception)
                {
                    StartBlade = -1;
                }
            }
            var startColor = value.CfxProperties.Where(m => m.Name == "start_color").FirstOrDefault();
            if (startColor != null && startColor.Value != null)
            {
                try
                {
                    StartColor = int.Parse(startColor.Value);
                } catch (Exception)
                {
                    StartColor = -1;
                }
            }
        }

        /// <summary>
        /// -1 here means the config had the property but its value was not an integer.
        /// </summary>
        public int StartBlade { get; set; }
        public int StartColor { get; set; }
        public int PrefsBlade { get; set; }
        public int PrefsColor { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public BladeProfile BladeProfile
        {
            get { return _bladeProfile; }
            set { _bladeProfile = value; PropChange(nameof(BladeProfile)); ; }
        }
        public ColorProfile ColorProfile
        {
            get { return _colorProfile; }
            set { _colorProfile = value; PropChange(nameof(ColorProfile)); ; }
        }

        /// <summary>
        /// Public, so outside code can raise a change notification for any property name.
        /// </summary>
        public void PropChange(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

    }
}
