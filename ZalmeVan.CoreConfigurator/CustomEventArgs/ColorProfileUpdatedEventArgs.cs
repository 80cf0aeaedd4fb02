/*
 * Event data that hands one ColorProfile on to an event's handlers.
 */
using System;
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.CoreConfigurator.CustomEventArgs
{
    public class ColorProfileUpdatedEventArgs : EventArgs
    {
        public ColorProfile ColorProfile { get; set; }
    }
}
