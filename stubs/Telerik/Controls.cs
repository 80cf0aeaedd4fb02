// Stand-in for Telerik UI for WPF (not served): the plain controls the views use, each the WPF control it
// acts as, and the XAML namespace that maps the views' "telerik:" prefix onto them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class RadProgressBar : ProgressBar
    {
    }

    /// <summary>
    /// A toggle button that shows CheckedContent while checked and UncheckedContent otherwise.
    /// </summary>
    public class RadToggleSwitchButton : ToggleButton
    {
        private object _checkedContent;
        private object _uncheckedContent;

        public object CheckedContent
        {
            get => _checkedContent;
            set { _checkedContent = value; ShowState(); }
        }

        public object UncheckedContent
        {
            get => _uncheckedContent;
            set { _uncheckedContent = value; ShowState(); }
        }

        private void ShowState() => Content = IsChecked == true ? _checkedContent : _uncheckedContent;

        protected override void OnChecked(RoutedEventArgs e)
        {
            ShowState();
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            ShowState();
            base.OnUnchecked(e);
        }
    }

    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    public class RadMenu : Menu
    {
    }

    /// <summary>
    /// A menu item whose Click handlers take RadRoutedEventArgs.
    /// </summary>
    public class RadMenuItem : MenuItem
    {
        public new event RadRoutedEventHandler Click;

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new RadRoutedEventArgs(ClickEvent, this));
        }
    }

    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent id, IList removedItems, IList addedItems) : base(id, removedItems, addedItems)
        {
        }
    }

    public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

    /// <summary>
    /// A tab control whose SelectionChanged is raised for its own tabs only, not for the lists inside them.
    /// </summary>
    public class RadTabControl : TabControl
    {
        public RadTabControl()
        {
            DarkLook.Apply(this);
        }

        public new event RadSelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, new RadSelectionChangedEventArgs(e.RoutedEvent, e.RemovedItems, e.AddedItems));
        }
    }

    public class RadTabItem : TabItem
    {
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            DarkLook.ApplyToContent(newContent);
        }
    }

    public class RadListBoxItem : ListBoxItem
    {
    }

    /// <summary>
    /// A list box that lets SelectedItems be changed from code (it selects in Extended mode unless the XAML
    /// says otherwise), scrolls a new selection into view when IsScrollIntoViewEnabled is set, and lets the
    /// user drag an item to another place in the list when CanUserReorderItems is set.
    /// </summary>
    public class RadListBox : ListBox
    {
        private object _pressedItem;

        public RadListBox()
        {
            DarkLook.Apply(this);
            SelectionMode = SelectionMode.Extended;
        }

        public bool IsScrollIntoViewEnabled { get; set; }

        public bool CanUserReorderItems { get; set; }

        public bool CanReorderItems { get; set; }

        /// <summary>
        /// Accepted from the XAML; here no other list takes dropped items.
        /// </summary>
        public bool CanDragObjectsOutOfContainer { get; set; }

        protected override DependencyObject GetContainerForItemOverride() => new RadListBoxItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadListBoxItem;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (IsScrollIntoViewEnabled && SelectedItem != null)
                ScrollIntoView(SelectedItem);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var container = ContainerFromElement((DependencyObject)e.OriginalSource);
            _pressedItem = container == null ? null : ItemContainerGenerator.ItemFromContainer(container);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!CanUserReorderItems || _pressedItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            AllowDrop = true;
            System.Windows.DragDrop.DoDragDrop(this, _pressedItem, DragDropEffects.Move);
            _pressedItem = null;
        }

        /// <summary>
        /// The dragged item takes the place of the item it is dropped on, or goes last when dropped below the items.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (_pressedItem == null)
                return;
            IList list = ItemsSource as IList ?? Items;
            var target = ContainerFromElement((DependencyObject)e.OriginalSource);
            int index = target == null ? list.Count - 1 : ItemContainerGenerator.IndexFromContainer(target);
            var item = _pressedItem;
            list.Remove(item);
            list.Insert(index, item);
            SelectedItem = item;
        }
    }

    /// <summary>
    /// One entry of the flat tree; it has no child items, so there is nothing to expand.
    /// </summary>
    public class RadTreeViewItem : ListBoxItem
    {
        public void ExpandAll()
        {
        }
    }

    public class RadTreeViewItemPreparedEventArgs : EventArgs
    {
        public RadTreeViewItemPreparedEventArgs(RadTreeViewItem preparedItem)
        {
            PreparedItem = preparedItem;
        }

        public RadTreeViewItem PreparedItem { get; }
    }

    /// <summary>
    /// The tree is shown as a flat list (the views give it no hierarchy); ItemPrepared is raised as each
    /// item's container is made ready.
    /// </summary>
    public class RadTreeView : ListBox
    {
        public RadTreeView()
        {
            DarkLook.Apply(this);
            SelectionMode = SelectionMode.Extended;
        }

        public event EventHandler<RadTreeViewItemPreparedEventArgs> ItemPrepared;

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ItemPrepared?.Invoke(this, new RadTreeViewItemPreparedEventArgs((RadTreeViewItem)element));
        }
    }

    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
