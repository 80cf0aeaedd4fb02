/*
 * Shows the app's fixed-text message boxes about connecting to the CFX, importing its SD card
 * data, the SD card ID, backups, configuration files and sign-in. Each call blocks until the user
 * closes the box. Methods that ask something hand the pressed button, or a bool for the reconnect
 * question, back to the caller, which does the actual work. Methods that only inform return
 * nothing.
 */
using System.Windows;

namespace ZalmeVan.CoreConfigurator.Services
{
    /// <summary>
    /// The app's questions and notices. A question answers with OK to go on and Cancel to stop.
    /// </summary>
    public static class MessageBoxService
    {
        /// <summary>
        /// Uses Yes and No buttons rather than OK and Cancel, and returns true only for Yes, so the
        /// caller reconnects only then.
        /// </summary>
        public static bool ReconnectSerialAfterDriveRemoved()
        {
            return MessageBox.Show("The SD card drive of your CFX has been removed. Connect to the CFX again?", "Drive removed", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Returns OK or Cancel; closing an OK/Cancel box with its close button or Esc also gives
        /// Cancel, so the caller treats that as stopping.
        /// </summary>
        public static MessageBoxResult CouldNotConnectToLightSaber()
        {
            return MessageBox.Show("Could not connect to your CFX. Check the USB cable and press OK to try again.", "Could not connect", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The board is not switched to a drive here; the caller does that only after OK.
        /// </summary>
        public static MessageBoxResult MassStorageImportStart()
        {
            return MessageBox.Show("The CFX will now show its SD card as a drive and its data will be read. Press OK to start.", "Import data", MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }

        public static void MassStorageImportCompleted()
        {
            MessageBox.Show("The data of your CFX has been read.", "Import completed", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The activity text follows "while: " directly; a null activity shows as nothing, because
        /// string concatenation treats null as empty.
        /// </summary>
        public static void ReadSaberFailed(string currentImportActivity)
        {
            MessageBox.Show("Reading the data of your CFX failed while: " + currentImportActivity, "Import failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// OK means the caller should reset the ID on the SD card; this method changes nothing
        /// itself.
        /// </summary>
        public static MessageBoxResult SaberIdDidNotMatch()
        {
            return MessageBox.Show("The ID on the SD card does not match this CFX. Press OK to reset the ID on the SD card.", "ID does not match", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shown after that reset; the text tells the user to import again, and nothing is re-read
        /// here.
        /// </summary>
        public static void ZalmeVanIDUpdated()
        {
            MessageBox.Show("The ID on the SD card has been reset. Please import the data again.", "ID updated", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Only asks; the caller deletes the backups after OK.
        /// </summary>
        public static MessageBoxResult ConfirmDeleteAllBackups()
        {
            return MessageBox.Show("Delete all backups of this CFX?", "Delete all backups", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Only asks; the caller checks and updates the configuration files after OK.
        /// </summary>
        public static MessageBoxResult CheckAllConfigsDiag()
        {
            return MessageBox.Show("All configuration files on the SD card will be checked and missing settings added. Press OK to start.", "Update configuration files", MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }

        public static void OnlySaveOnlineWhenLoggedIn()
        {
            MessageBox.Show("Please sign in to save configurations online.", "Not signed in", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void RestoreCompleted()
        {
            MessageBox.Show("The backup has been restored.", "Restore completed", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void RestoreFailed()
        {
            MessageBox.Show("Restoring the backup failed.", "Restore failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void NotConnected()
        {
            MessageBox.Show("Please connect to your CFX first.", "Not connected", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Only a notice: nothing here resets the CFX, so the user must press the button.
        /// </summary>
        public static void PleaseReset()
        {
            MessageBox.Show("Please reset your CFX by pressing the aux button (secondary button).", "Reset your CFX", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
