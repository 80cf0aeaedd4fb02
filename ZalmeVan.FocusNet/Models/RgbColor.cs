/*
 * Holds a four-channel colour (R, G, B and W) as ints and exposes it as a System.Drawing.Color and
 * as a hex string for data binding. Each channel setter raises PropertyChanged for itself and for
 * HtmlColor, so a bound view refreshes the hex text whenever any channel changes. The W channel is
 * used as the alpha byte of the Color.
 */
using System;
using System.ComponentModel;

namespace ZalmeVan.FocusNet.Models
{
    /// <summary>
    /// Channels are kept on the 0..1023 LED scale; RealColor and HtmlColor scale them to 0..255
    /// when read, and setting RealColor scales its 0..255 channels back up.
    /// </summary>
    public class RgbColor : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _R;
        private int _G;
        private int _B;
        private int _W;

        public string RawConfig { get; set; }

        public int R
        {
            get { return _R; }
            // No range check is done here. A value such as 1100 is stored as given, and RealColor
            // then falls back to transparent black.
            set
            {
                _R = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(R)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HtmlColor)));
            }
        }
        public int G
        {
            get { return _G; }
            set
            {
                _G = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(G)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HtmlColor)));
            }
        }
        public int B
        {
            get { return _B; }
            set
            {
                _B = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(B)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HtmlColor)));
            }
        }
        public int W
        {
            get { return _W; }
            set
            {
                _W = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(W)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HtmlColor)));
            }
        }

        public string HtmlColor
        {
            get
            {
                // The Name of an unnamed Color is its ARGB value in hex without leading zeros.
                // With W=0 and only B=1023 it is "ff", which the loop pads to "0000ff". When W is
                // nonzero, the alpha digits come first and the string runs past six digits.
                var colorValue = RealColor.Name;
                while (colorValue.Length < 6)
                {
                    colorValue = "0" + colorValue;
                }
                return "#" + colorValue;
            }
        }

        public System.Drawing.Color RealColor
        {
            get
            {
                try
                {
                    // FromArgb takes alpha first, so W goes there. Any channel that scales past
                    // 255, for example 1100 giving 274, makes it throw, and the catch returns
                    // transparent black.
                    return System.Drawing.Color.FromArgb(
                    ConvertToRgbScale(W),
                    ConvertToRgbScale(R),
                    ConvertToRgbScale(G),
                    ConvertToRgbScale(B)
                    );
                }
                catch (Exception)
                {
                    return System.Drawing.Color.FromArgb(0,0,0,0);
                }
               
            }
            // Each channel assignment raises two PropertyChanged events, so one RealColor set
            // raises eight. For example, 128 becomes round(513.5) = 514, which reads back as 128.
            set
            {
                R = ConvertToCFXScale(value.R);
                G = ConvertToCFXScale(value.G);
                B = ConvertToCFXScale(value.B);
                W = ConvertToCFXScale(value.A);
            }
        }

        public static int ConvertToRgbScale(int ledScale)
        {
            // Math.Round uses midpoint-to-even here, so results exactly halfway go to the even
            // integer.
            return (int)Math.Round(((double)ledScale / 1023) * 255, 0);
        }

        public static int ConvertToPercFromCFXScale(int ledScale)
        {
            // Example: 512 / 1023 * 100 = 50.05, which rounds to 50.
            return (int)Math.Round(((double)ledScale / 1023) * 100, 0);
        }

        public static int ConvertToCFXScale(int rgbScale)
        {
            return (int)Math.Round(((double)rgbScale / 255) * 1023, 0);
        }

        /// <summary>
        /// The int comes back boxed as object, so callers must cast it. For example, 50% gives
        /// 511.5, which rounds to even as 512.
        /// </summary>
        public static object ConvertToCFXScaleFromPerc(int perc)
        {
            return (int)Math.Round(((double)perc / 100) * 1023, 0);
        }
    }
}
