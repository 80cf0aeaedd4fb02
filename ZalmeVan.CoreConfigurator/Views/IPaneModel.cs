using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// A pane of the shell; Position names the pane group it opens in.
    /// </summary>
    public interface IPaneModel
    {
        DockState Position { get; }
    }
}
