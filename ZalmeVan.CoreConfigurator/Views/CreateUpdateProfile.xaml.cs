/*
 * A dialog that collects a visible name. Save closes it with DialogResult true and Cancel with
 * false. The caller reads VisibleName after the dialog closes.
 */
using System.Windows;

namespace ZalmeVan.CoreConfigurator.Views

{
    /// <summary>
    /// Interaction logic for CreateUpdateProfile.xaml
    /// </summary>
    public partial class CreateUpdateProfile
    {
        /// <summary>
        /// Reads the text box on each access, so the caller gets whatever was typed at the moment
        /// it asks.
        /// </summary>
        public string VisibleName => txtVisibleName.Text;

        public CreateUpdateProfile()
        {
            this.InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
