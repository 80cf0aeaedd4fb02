/*
 * Drives the main window: each navigation command asks Prism's region manager to show a named view
 * in the "BrowseRegion" region, and ConnectedColor gives a color name for the connection
 * indicator. Each command getter builds a new DelegateCommand on every read, and all of them route
 * through Navigate with the view's class name taken by nameof. ConnectedColor reads as "Red" until
 * a non-null value is set.
 */
using ZalmeVan.CoreConfigurator.Views;
using Prism.Commands;
using Prism.Regions;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class ShellViewModel : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        public ShellViewModel( IRegionManager manager) : base(manager)
        {

        }
        private string _connectedColor;
        public string ConnectedColor
        {
            get
            {
                // Null means unset, so both the initial state and setting null back read as "Red".
                if (_connectedColor == null)
                    return "Red";
                return _connectedColor;
            }
            set
            {
                _connectedColor = value;
                // Notifies with the stored value, which the getter may turn into "Red".
                NotifyPropertyChanged("ConnectedColor");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        internal void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The target string is the view class name from nameof, so renaming a view class changes
        /// the name sent to the region manager.
        /// </summary>
        public System.Windows.Input.ICommand NavigateRemoteControlCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(RemoteControlView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateSerialComCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(SerialComLogView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateColorProfilesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(ColorProfilesView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateBladeProfilesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(BladeProfilesView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateSoundFontsCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(SoundFontsView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateAboutCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(AboutView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateQuickImportCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(QuickImportView));
                });
            }
        }
        public System.Windows.Input.ICommand NavigateFontManagerCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Navigate(nameof(FontManagerView));
                });
            }
        }
        /// <summary>
        /// RequestNavigate looks the name up among views registered for navigation and shows it in
        /// "BrowseRegion"; both the region and the registration must exist for anything to appear.
        /// </summary>
        public void Navigate(string view)
        {
            RegionManager.RequestNavigate("BrowseRegion", view);
        }
    }
}
