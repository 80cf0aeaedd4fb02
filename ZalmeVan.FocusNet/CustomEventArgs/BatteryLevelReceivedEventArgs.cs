/*
 * Holds a battery voltage reading and turns it into a charge percentage through a stepped table
 * keyed on the voltage rounded to one decimal.
 */
using System;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class BatteryLevelReceivedEventArgs
    {
        private double _voltage;
        public double Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                _voltage = value;
            }
        }
        /// <summary>
        /// Values above 4.2 give 100 and values below 3.2 give 0. Anything in between is rounded to
        /// one decimal and looked up. For example, 3.74 rounds to 3.7 and gives 52, and 4.16 rounds
        /// to 4.2 and gives 100.
        /// </summary>
        public int Percentage()
        {
            if (Voltage > 4.2)
            {
                return 100;
            }
            else if (Voltage < 3.2)
            {
                return 0;
            }
            else
            {
                switch (Math.Round(Voltage, 1))
                {
                    case 4.2:
                        return 100;
                    case 4.1:
                        return 94;
                    case 4.0:
                        return 83;
                    case 3.9:
                        return 73;
                    case 3.8:
                        return 60;
                    case 3.7:
                        return 52;
                    case 3.6:
                        return 38;
                    case 3.5:
                        return 20;
                    case 3.4:
                        return 11;
                    case 3.3:
                        return 1;
                    case 3.2:
                        return 0;
                }
            }
            // Reached when no case matches, such as a NaN voltage, which fails both range tests
            // and rounds to NaN; the result is then 0.
            return 0;
        }
    }
}
