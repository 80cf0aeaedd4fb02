using Prism.Regions;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// The region on the shell's docking: each pane goes into the pane group its Position names.
    /// </summary>
    public class DockingRegion : IRegion
    {
        private readonly ShellView _shell;

        public DockingRegion(ShellView shell)
        {
            _shell = shell;
        }

        public void Add(object view)
        {
            GroupOf(view).Items.Add(view);
        }

        /// <summary>
        /// Selects the pane, which raises its Activated; a pane that is no longer in its group is put back first.
        /// </summary>
        public void Activate(object view)
        {
            var group = GroupOf(view);
            if (!group.Items.Contains(view))
                group.Items.Add(view);
            ((RadPane)view).IsActive = true;
        }

        private RadPaneGroup GroupOf(object view)
        {
            switch (((IPaneModel)view).Position)
            {
                case DockState.DockedRight:
                    return _shell.rightPaneGroup;
                case DockState.DockedBottom:
                    return _shell.bottomPaneGroup;
                default:
                    return _shell.leftPaneGroup;
            }
        }
    }
}
