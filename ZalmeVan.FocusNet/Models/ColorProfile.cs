/*
 * Holds one color profile: nine RGB colors and two string settings, which RawConfig writes out as
 * "key=value" lines. Most setters raise PropertyChanged so that bound views refresh. Color, Index,
 * VisibleIndex, Selected and Fonts raise nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalmeVan.FocusNet.Models
{
    public class ColorProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// _Name is a public auto-property that backs Name, so writing it directly skips the
        /// PropertyChanged notification.
        /// </summary>
        public string _Name { get; set; }
        public string Name { get => _Name; set { _Name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); } }
        public int Index { get; set; }
        public int VisibleIndex { get; set; }
        public bool Selected { get; set; }

        RgbColor color;
        /// <summary>
        /// Of all the color setters, only Color raises no PropertyChanged event.
        /// </summary>
        public RgbColor Color { get => color; set => color = value; }

        RgbColor fColor;

        public event PropertyChangedEventHandler PropertyChanged;

        public RgbColor FColor { get => fColor; set { fColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FColor))); } }

        RgbColor bColor;
        public RgbColor BColor { get => bColor; set { bColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BColor))); } }

        RgbColor lColor;
        public RgbColor LColor { get => lColor; set { lColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LColor))); } }

        RgbColor xColor;
        public RgbColor XColor { get => xColor; set { xColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(XColor))); } }

        RgbColor eColor;
        public RgbColor EColor { get => eColor; set { eColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EColor))); } }

        RgbColor kColor;
        public RgbColor KColor { get => kColor; set { kColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(KColor))); } }

        RgbColor tColor;
        public RgbColor TColor { get => tColor; set { tColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TColor))); } }

        RgbColor dColor;
        public RgbColor DColor { get => dColor; set { dColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DColor))); } }

        string mColor;
        public string MColor { get => mColor; set { mColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MColor))); } }

        string tridentm;
        public string Tridentm { get => tridentm; set { tridentm = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Tridentm))); } }


        /// <summary>
        /// Builds the color config as a raw string
        /// </summary>
        public string RawConfig()
        {
            // Each color is written as "name=R,G,B,0" and ends with CRLF, so Color (255,0,0) gives
            // "color=255,0,0,0\r\n". MColor and Tridentm are written as they are.
            try
            {
                return $"color={Color.R},{Color.G},{Color.B},0\r\nfcolor={FColor.R},{FColor.G},{FColor.B},0\r\nbcolor={BColor.R},{BColor.G},{BColor.B},0\r\nlcolor={LColor.R},{LColor.G},{LColor.B},0\r\nxcolor={XColor.R},{XColor.G},{XColor.B},0\r\necolor={EColor.R},{EColor.G},{EColor.B},0\r\nkcolor={KColor.R},{KColor.G},{KColor.B},0\r\ntcolor={TColor.R},{TColor.G},{TColor.B},0\r\ndcolor={DColor.R},{DColor.G},{DColor.B},0\r\nmcolor={MColor}\r\ntridentm={Tridentm}\r\n";
            }
            catch (Exception)
            {

            }
            // This shorter form is used when building the full string throws. It leaves out
            // ecolor, kcolor, tcolor and dcolor, but it still reads the first five colors, so an
            // exception from those escapes the method.
            return $"color={Color.R},{Color.G},{Color.B},0\r\nfcolor={FColor.R},{FColor.G},{FColor.B},0\r\nbcolor={BColor.R},{BColor.G},{BColor.B},0\r\nlcolor={LColor.R},{LColor.G},{LColor.B},0\r\nxcolor={XColor.R},{XColor.G},{XColor.B},0\r\nmcolor={MColor}\r\ntridentm={Tridentm}\r\n";
        }
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<SoundFont> Fonts { get; set; } = new List<SoundFont>();
    }
}
