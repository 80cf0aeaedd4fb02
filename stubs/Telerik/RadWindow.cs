// Stand-in for Telerik UI for WPF (not served): RadWindow, a WPF Window that the views use as the main
// window and as dialogs that are kept and shown again.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class WindowClosedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Closing any window but the main one hides it instead, raises Closed, and lets the same instance be shown
    /// again; it then raises Loaded again, as a newly opened window does. Hiding also ends a ShowDialog.
    /// </summary>
    public class RadWindow : Window
    {
        private bool _hidden;

        public RadWindow()
        {
            DarkLook.Apply(this);
            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible && _hidden)
                {
                    _hidden = false;
                    RaiseEvent(new RoutedEventArgs(LoadedEvent, this));
                }
            };
        }

        public new event EventHandler<WindowClosedEventArgs> Closed;

        /// <summary>
        /// Shown as the window title.
        /// </summary>
        public object Header
        {
            get => Title;
            set => Title = value?.ToString();
        }

        /// <summary>
        /// An Image (its Source becomes the window icon) or an ImageSource.
        /// </summary>
        public new object Icon
        {
            get => base.Icon;
            set => base.Icon = value is Image image ? image.Source : (ImageSource)value;
        }

        /// <summary>
        /// Any element; the window that holds it becomes the owner.
        /// </summary>
        public new ContentControl Owner
        {
            get => base.Owner;
            set => base.Owner = value as Window ?? GetWindow(value);
        }

        /// <summary>
        /// Kept for the caller to read; setting it does not close the window (Close does).
        /// </summary>
        public new bool? DialogResult { get; set; }

        public static void Alert(object content)
        {
            MessageBox.Show(content?.ToString());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel || this == Application.Current?.MainWindow || !IsVisible)
                return;
            e.Cancel = true;
            // A window cannot be hidden while it is closing, so it is hidden right after.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Hide();
                _hidden = true;
                Closed?.Invoke(this, new WindowClosedEventArgs());
            }));
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Closed?.Invoke(this, new WindowClosedEventArgs());
        }
    }
}
