/*
 * Holds the general settings, and each setter keeps its value within a range. Many integer
 * settings are forced rather than rejected: the Validate helpers turn an out-of-range value into
 * 0, so Vol = 150 stores 0. The other ranged settings, including Sleep, Deep and Plilh, throw
 * instead, so a caller filling several properties stops at the first bad one. Version, Strippower
 * and the two timing strings are stored without checks, and Soundbank can only be set inside the
 * assembly.
 */
using System;
using System.Linq.Expressions;
using System.Numerics;
using System.Security.Principal;
using System.Xml.Schema;

namespace ZalmeVan.FocusNet.Models
{
    public class General
    {
        string _version;
        string _soundbank;
        int _debug;
        int _logport;
        int _volume;
        int _menuVolume;
        int _menugest;
        int _beepVolume;
        int _muteb;
        int _muteoff;
        BigInteger _sleep;
        BigInteger _deep;
        int _qkignite;
        int _orient;
        int _valsnd;
        int _switch;
        int _offp;
        int _offd;
        int _onp;
        int _ond;
        int _swing_flow;
        int _clash_flow;
        int _spin_flow;
        int _smooth_flow;
        int _lockup;
        int _loop;
        int _shuffle;
        string _plilh;
        int _omnisabers;
        int _bladepower;
        int _ledstrip;
        int _auxstrip;
        int _tridentstrip;
        int _accentstrip;
        int _dragstrip;
        string _strippower;
        string _ls1_timings;
        string _ls2_timings;

        public string Version { get => _version; set => _version = value; }
        public string Soundbank { get => _soundbank; internal set => _soundbank = value; }

        /// <summary>
        /// Only 0 or 1 is kept; for example, 2 stores 0.
        /// </summary>
        public int Debug
        {
            get => _debug;
            set
            {
                value = ValidateBooleanIntValue(value);
                _debug = value;
            }
        }

        /// <summary>
        /// Accepts 0 to 4; for example, 5 stores 0.
        /// </summary>
        public int LogPort
        {
            get => _logport;
            set
            {
                value = ValidateFourValue(value);
                _logport = value;
            }
        }

        /// <summary>
        /// Accepts 0 to 100. An out-of-range value such as -1 stores 0 instead of failing.
        /// </summary>
        public int Vol
        {
            get => _volume;
            set
            {
                value = ValidatePercentageValue(value);
                _volume = value;
            }
        }

        public int Menuvol
        {
            get => _menuVolume;
            set
            {
                value = ValidatePercentageValue(value);
                _menuVolume = value;
            }
        }

        public int Menugest
        {
            get => _menugest;
            set
            {
                value = ValidateBooleanIntValue(value);
                _menugest = value;
            }
        }

        /// <summary>
        /// Same 0–100 rule as Vol.
        /// </summary>
        public int Beep
        {
            get => _beepVolume;
            set
            {
                value = ValidatePercentageValue(value);
                _beepVolume = value;
            }
        }

        /// <summary>
        /// Accepts 0 to 3; any other value stores 0.
        /// </summary>
        public int Muteb
        {
            get => _muteb;
            set
            {
                value = ValidateThreeValue(value);
                _muteb = value;
            }
        }

        public int Muteoff
        {
            get => _muteoff;
            set
            {
                value = ValidateBooleanIntValue(value);
                _muteoff = value;
            }
        }

        /// <summary>
        /// BigInteger lets the whole ulong range, 0 to 18446744073709551615, be held. A value
        /// outside that range throws ArgumentOutOfRangeException.
        /// </summary>
        public BigInteger Sleep
        {
            get => _sleep;
            set
            {
                if (value < 0 || value > ulong.MaxValue) throw new ArgumentOutOfRangeException($"{nameof(value)} must be between 0 and {ulong.MaxValue}.");
                _sleep = value;
            }
        }

        /// <summary>
        /// Uses the same range check as Sleep.
        /// </summary>
        public BigInteger Deep
        {
            get => _deep;
            set
            {
                if (value < 0 || value > ulong.MaxValue) throw new ArgumentOutOfRangeException($"{nameof(value)} must be between 0 and {ulong.MaxValue}.");
                _deep = value;
            }
        }

        public int Qkignite
        {
            get => _qkignite;
            set
            {
                value = ValidateBooleanIntValue(value);
                _qkignite = value;
            }
        }

        /// <summary>
        /// Unlike the Validate helpers, an out-of-range value here throws instead of being stored
        /// as 0.
        /// </summary>
        public int Orient
        {
            get => _orient;
            set
            {
                if (value < 0 || value > 3) throw new ArgumentOutOfRangeException("value must be between 0 and 3.");
                _orient = value;
            }
        }

        public int Valsnd
        {
            get => _valsnd;
            set
            {
                value = ValidateBooleanIntValue(value);
                _valsnd = value;
            }
        }

        /// <summary>
        /// Accepts 0 to 3; any other value stores 0.
        /// </summary>
        public int Switch
        {
            get => _switch;
            set
            {
                value = ValidateThreeValue(value);
                _switch = value;
            }
        }

        public int Offp
        {
            get => _offp;
            set
            {
                value = ValidateBooleanIntValue(value);
                _offp = value;
            }
        }

        public int Offd
        {
            get => _offd;
            set
            {
                // Accepts 0 to 10000; any other value throws.
                if (value < 0 || value > 10000) throw new ArgumentOutOfRangeException("value must be between 0 and 10000.");
                _offd = value;
            }
        }

        public int Onp
        {
            get => _onp;
            set
            {
                value = ValidateBooleanIntValue(value);
                _onp = value;
            }
        }

        public int Ond
        {
            get => _ond;
            set
            {
                // Same 0–10000 range as Offd; any other value throws.
                if (value < 0 || value > 10000) throw new ArgumentOutOfRangeException("value must be between 0 and 10000.");
                _ond = value;
            }
        }

        public int Swing_flow
        {
            get => _swing_flow;
            set
            {
                // Each of the four flow settings accepts 0 to 1000 and throws otherwise.
                if (value < 0 || value > 1000) throw new ArgumentOutOfRangeException("value must be between 0 and 1000.");
                _swing_flow = value;
            }
        }

        public int Clash_flow
        {
            get => _clash_flow;
            set
            {
                if (value < 0 || value > 1000) throw new ArgumentOutOfRangeException("value must be between 0 and 1000.");
                _clash_flow = value;
            }
        }

        public int Spin_flow
        {
            get => _spin_flow;
            set
            {
                if (value < 0 || value > 1000) throw new ArgumentOutOfRangeException("value must be between 0 and 1000.");
                _spin_flow = value;
            }
        }

        public int Smooth_flow
        {
            get => _smooth_flow;
            set
            {
                if (value < 0 || value > 1000) throw new ArgumentOutOfRangeException("value must be between 0 and 1000.");
                _smooth_flow = value;
            }
        }

        public int Lockup
        {
            get => _lockup;
            set
            {
                // Accepts 0 to 2000; any other value throws.
                if (value < 0 || value > 2000) throw new ArgumentOutOfRangeException("value must be between 0 and 2000.");
                _lockup = value;
            }
        }

        public int Loop
        {
            get => _loop;
            set
            {
                value = ValidateBooleanIntValue(value);
                _loop = value;
            }
        }

        public int Shuffle
        {
            get => _shuffle;
            set
            {
                // Accepts 0 to 2; for example, 3 stores 0.
                value = ValidateTwoValue(value);
                _shuffle = value;
            }
        }

        /// <summary>
        /// Requires exactly two integers separated by one space. "10 20" is accepted. "10,20" fails
        /// the space check, and "10  20" splits into three parts, so both throw ArgumentException.
        /// </summary>
        public string Plilh
        {
            get => _plilh;
            set
            {
                var invalid = false;
                if (!value.Contains(" "))
                    invalid = true;
                else if (value.Split(' ').Length != 2)
                    invalid = true;
                else
                {
                    int x;
                    // Both parts must parse as int; x only signals success and is then discarded.
                    if (!int.TryParse(value.Split(' ')[0], out x) || !int.TryParse(value.Split(' ')[1], out x))
                        invalid = true;
                }

                if (invalid)
                    throw new ArgumentException("Value must consist of 2 integer values separated by a komma");

                _plilh = value;
            }
        }
        public int Omnisabers
        {
            get => _omnisabers;
            set
            {
                value = ValidateBooleanIntValue(value);
                _omnisabers = value;
            }
        }

        public int Bladepower
        {
            get => _bladepower;
            set
            {
                // Same 0–100 rule as Vol.
                value = ValidatePercentageValue(value);
                _bladepower = value;
            }
        }

        public int Ledstrip
        {
            get => _ledstrip;
            set
            {
                // Ledstrip, Auxstrip and Dragstrip accept 0 to 180 and throw otherwise.
                if (value < 0 || value > 180) throw new ArgumentOutOfRangeException("value must be between 0 and 180.");
                _ledstrip = value;
            }
        }

        public int Auxstrip
        {
            get => _auxstrip;
            set
            {
                if (value < 0 || value > 180) throw new ArgumentOutOfRangeException("value must be between 0 and 180.");
                _auxstrip = value;
            }
        }

        public int Tridentstrip
        {
            get => _tridentstrip;
            set
            {
                // One of only two signed ranges here, -180 to 180; Accentstrip's is -25 to 25.
                if (value < -180 || value > 180) throw new ArgumentOutOfRangeException("value must be between -180 and 180.");
                _tridentstrip = value;
            }
        }

        public int Accentstrip
        {
            get => _accentstrip;
            set
            {
                if (value < -25 || value > 25) throw new ArgumentOutOfRangeException("value must be between -25 and 25.");
                _accentstrip = value;
            }
        }

        public int Dragstrip
        {
            get => _dragstrip;
            set
            {
                if (value < 0 || value > 180) throw new ArgumentOutOfRangeException("value must be between 0 and 180.");
                _dragstrip = value;
            }
        }

        public string Strippower
        {
            get => _strippower;
            set
            {
                // Stored without any check, as are both timing strings.
                _strippower = value;
            }
        }

        public string Ls1_timings
        {
            get => _ls1_timings;
            set
            {
                _ls1_timings = value;
            }
        }

        public string Ls2_timings
        {
            get => _ls2_timings;
            set
            {
                _ls2_timings = value;
            }
        }

        private static int ValidateTwoValue(int value)
        {
            // An out-of-range value becomes 0 rather than being clamped, so 3 gives 0, not 2.
            if (value < 0 || value > 2)
                return 0;
            return value;
        }
        private static int ValidateThreeValue(int value)
        {
            if (value < 0 || value > 3)
                return 0;
            return value;
        }
        private static int ValidateFourValue(int value)
        {
            if (value < 0 || value > 4)
                return 0;
            return value;
        }
        private static int ValidateBooleanIntValue(int value)
        {
            // Any value other than 0 or 1 becomes 0.
            if (value < 0 || value > 1)
            {
                return 0;
            }
            return value;
        }

        private static int ValidatePercentageValue(int value)
        {
            // For example, 101 gives 0, not 100.
            if (value < 0 || value > 100)
            {
                return 0;
            }
            return value;
        }
    }
}
