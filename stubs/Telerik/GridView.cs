// Stand-in for Telerik UI for WPF (not served): RadGridView, a grid of rows built from its declared columns.
// Every cell is a ContentControl whose DataContext is the row's item; RowLoaded is raised for each data row
// once its cells exist, so a handler can colour a cell or put an editor into it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewCellBase : ContentControl
    {
        private static readonly ControlTemplate CellTemplate = CreateTemplate();

        public GridViewCellBase()
        {
            Template = CellTemplate;
            BorderBrush = Brushes.LightGray;
            BorderThickness = new Thickness(0, 0, 1, 1);
            Padding = new Thickness(4, 2, 4, 2);
        }

        private static ControlTemplate CreateTemplate()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            return new ControlTemplate(typeof(GridViewCellBase)) { VisualTree = border };
        }
    }

    /// <summary>
    /// One row: a grid with a cell per column. Columns of the same index share their width across the rows.
    /// </summary>
    public class GridViewRow : Grid
    {
        public List<GridViewCellBase> Cells { get; } = new List<GridViewCellBase>();

        internal void AddCells(IList<GridViewColumn> columns, Func<GridViewColumn, object> content)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                var width = columns[i].Width;
                ColumnDefinitions.Add(new ColumnDefinition { Width = width, SharedSizeGroup = width.IsStar ? null : "Column" + i });
                var cell = new GridViewCellBase { Content = content(columns[i]) };
                SetColumn(cell, i);
                Children.Add(cell);
                Cells.Add(cell);
            }
        }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRow row, object dataElement)
        {
            Row = row;
            DataElement = dataElement;
        }

        public GridViewRow Row { get; }

        public object DataElement { get; }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A column with a header and nothing in its cells until code puts something there.
    /// </summary>
    public class GridViewColumn : DependencyObject
    {
        public object Header { get; set; }

        public GridLength Width { get; set; } = GridLength.Auto;
    }

    /// <summary>
    /// A column whose cells show DataMemberBinding of the row's item, as text or, unless read-only, in a text box.
    /// </summary>
    public class GridViewDataColumn : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }

        public bool IsReadOnly { get; set; }
    }

    public class RadGridView : ItemsControl
    {
        public RadGridView()
        {
            Grid.SetIsSharedSizeScope(this, true);
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var header = new FrameworkElementFactory(typeof(Border), "PART_Header");
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            var scroller = new FrameworkElementFactory(typeof(ScrollViewer));
            scroller.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scroller.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scroller.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            panel.AppendChild(header);
            panel.AppendChild(scroller);
            Template = new ControlTemplate(typeof(RadGridView)) { VisualTree = panel };
        }

        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();

        /// <summary>
        /// Accepted from the XAML; the columns are always the declared ones.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }

        /// <summary>
        /// Accepted from the XAML; there is no group panel.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        public bool IsReadOnly { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var header = new GridViewRow();
            header.AddCells(Columns, column => column.Header);
            header.Cells.ForEach(cell => cell.FontWeight = FontWeights.Bold);
            ((Border)GetTemplateChild("PART_Header")).Child = header;
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is GridViewRow;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var row = (GridViewRow)element;
            row.DataContext = item;
            row.AddCells(Columns, CellContent);
            RowLoaded?.Invoke(this, new RowLoadedEventArgs(row, item));
        }

        private object CellContent(GridViewColumn column)
        {
            if (!(column is GridViewDataColumn dataColumn))
                return null;
            if (IsReadOnly || dataColumn.IsReadOnly)
            {
                var text = new TextBlock();
                text.SetBinding(TextBlock.TextProperty, dataColumn.DataMemberBinding);
                return text;
            }
            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, dataColumn.DataMemberBinding);
            return box;
        }
    }
}
