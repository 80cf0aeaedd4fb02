/*
 * Carries no state of its own; its constructor only passes the region manager to ViewModelBase.
 */
using ZalmeVan.FocusNet.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using RJCP.IO.Ports;
using System.Windows;
using System.Windows.Threading;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class SerialComLogViewModel : ViewModelBase
    {        
        public SerialComLogViewModel(IRegionManager manager) : base(manager)
        {
          
        }
    }
}
