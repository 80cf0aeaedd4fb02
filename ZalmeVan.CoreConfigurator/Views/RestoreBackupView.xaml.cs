/*
 * A dialog for restoring color profiles, the main configuration or a font configuration from a
 * backup chosen in the view model. Setting TypeRestore changes the texts, the window size and the
 * font rows to suit the kind of restore, then has the view model load a preview. The Restore
 * button runs the matching restore on the view model and closes with DialogResult true when it
 * succeeds. The view model given to the constructor must stay the DataContext, because every
 * member casts DataContext to that type.
 */
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet.CustomExceptions;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for RestoreBackupView.xaml.
    /// </summary>
    public partial class RestoreBackupView
    {
        private RestoreType _typeRestore;

        /// <summary>
        /// The setter uses named controls and the DataContext, so it only works after the
        /// constructor has run. If it is never set, the field keeps its default of Colors, the
        /// first enum value. Restore then runs the color restore even though the instruction texts
        /// were never set.
        /// </summary>
        public RestoreType TypeRestore
        {
            get => _typeRestore;
            set
            {
                _typeRestore = value;
                // Both font rows are collapsed and the height reset first, so switching from Font
                // to another type hides them again. Only Font reopens them (40 and 22) and grows
                // the window from 210 to 260.
                fontRestore1.Height = new GridLength(0);
                fontRestore2.Height = new GridLength(0);
                Height = 210;
                switch (value)
                {
                    case RestoreType.Colors:
                        txtInstruction.Text = "You are about to restore the entire set of color profiles from a previously made backup. Select a backup file from the list below:";
                        Header = "Restore color profiles from backup";
                        btnRestore.Content = "Restore all color profiles from selected backup";
                        ((RestoreBackupViewModel)DataContext).PreviewType = "Colors";
                        break;
                    case RestoreType.Main:
                        txtInstruction.Text = "You are about to restore the main configuration, including all blade profiles from a previously made backup. Select a backup file from the list below:";
                        Header = "Restore main configuration from backup";
                        btnRestore.Content = "Restore main configuration from selected backup";
                        ((RestoreBackupViewModel)DataContext).PreviewType = "Main";
                        break;
                    case RestoreType.Font:
                        Height = 260;
                        fontRestore1.Height = new GridLength(40);
                        fontRestore2.Height = new GridLength(22);
                        txtInstruction.Text = "You are about to restore a font configuration. Select a backup file from the list below:";
                        Header = "Restore font configuration from backup";
                        btnRestore.Content = "Restore font configuration from selected backup";
                        ((RestoreBackupViewModel)DataContext).PreviewType = "Font";
                        break;
                }
                ((RestoreBackupViewModel)DataContext).LoadPreview();
            }
        }



        public enum RestoreType
        {
            Colors,
            Main,
            Font
        }

        public RestoreBackupView(RestoreBackupViewModel viewModel)
        {
            // DataContext is set before InitializeComponent so the XAML bindings find the view
            // model as soon as they are created.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        private async void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // With no backup selected nothing is restored and the dialog stays open.
            if (((RestoreBackupViewModel)DataContext).SelectedValue != null)
            {
                // A failed connection gets its own message and any other exception a generic one.
                // In both cases DialogResult is not set and the dialog stays open for another
                // attempt.
                try
                {
                    switch (TypeRestore)
                    {
                        case RestoreType.Colors:
                            await ((RestoreBackupViewModel)DataContext).RestoreColorProfiles();
                            break;
                        case RestoreType.Main:
                            await ((RestoreBackupViewModel)DataContext).RestoreMainConfig();
                            break;
                        case RestoreType.Font:
                            await ((RestoreBackupViewModel)DataContext).RestoreFontConfig();
                            break;
                    }
                    DialogResult = true;
                    this.Close();
                }
                catch (ConnectionAttemptFailedError ex)
                {
                    MessageBox.Show("Could not connect to the lightsaber. Did it fell asleep?", "Could not connect!");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not restore. Are the backup files available?","Could not restore!");
                }

            }
            else
            {
                MessageBox.Show("Nothing to restore. Did you read the CFX Data?","Could not restore anything");
            }
            
        }

        
    }
}
