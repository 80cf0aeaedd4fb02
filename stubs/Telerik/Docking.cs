// Stand-in for Telerik UI for WPF (not served): the docking types. RadDocking lays out its split containers
// by InitialPosition; each holds a RadPaneGroup (a tab control) whose tabs are the panes.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows.Controls.Docking
{
    public enum DockState
    {
        DockedLeft,
        DockedRight,
        DockedBottom
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A pane is a tab of its pane group. One pane of the program is active at a time: a pane becomes active
    /// when it is selected, when its tab or content is clicked, or when IsActive is set; it then raises
    /// Activated, and the pane that was active before raises Deactivated.
    /// </summary>
    public class RadPane : TabItem
    {
        private static RadPane _activePane;

        public event EventHandler Activated;

        public event EventHandler Deactivated;

        public bool IsActive
        {
            get => _activePane == this;
            set
            {
                if (value)
                    IsSelected = true;
                if (value == IsActive)
                    return;
                var previous = _activePane;
                _activePane = value ? this : null;
                if (value)
                    previous?.Deactivated?.Invoke(previous, EventArgs.Empty);
                (value ? Activated : Deactivated)?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            IsActive = true;
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            IsActive = false;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            IsActive = true;
        }

        /// <summary>
        /// The group shows the content outside the tab, so clicks in it are caught on the content itself.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            DarkLook.ApplyToContent(newContent);
            if (newContent is UIElement content)
                content.PreviewMouseDown += (sender, e) => IsActive = true;
        }
    }

    public class RadDocumentPane : RadPane
    {
    }

    /// <summary>
    /// The tabs of one docking place; hidden while it holds no pane.
    /// </summary>
    public class RadPaneGroup : TabControl
    {
        public RadPaneGroup()
        {
            DarkLook.Apply(this);
            Visibility = Visibility.Collapsed;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            Visibility = HasItems ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Holds a pane group and gives it the container's whole size.
    /// </summary>
    public class RadSplitContainer : ItemsControl
    {
        public RadSplitContainer()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)));
        }

        public DockState InitialPosition { get; set; }
    }

    /// <summary>
    /// Docks each split container to the side its InitialPosition names; the centre stays empty.
    /// </summary>
    public class RadDocking : ItemsControl
    {
        public RadDocking()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.SetValue(DockPanel.LastChildFillProperty, false);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (item is RadSplitContainer container)
            {
                DockPanel.SetDock(container, container.InitialPosition switch
                {
                    DockState.DockedLeft => Dock.Left,
                    DockState.DockedRight => Dock.Right,
                    _ => Dock.Bottom
                });
            }
        }
    }
}
