/*
 * Event payload carrying a whole list of received SoundFont objects.
 */
using System.Collections.Generic;
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class FontsReceivedEventArgs
    {
        public List<SoundFont> Data { get; set; }
    }
}
