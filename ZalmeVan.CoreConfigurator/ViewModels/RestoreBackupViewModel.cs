/*
 * Lists backup folders saved for the current device under the roaming application-data folder,
 * previews one file from the selected backup, and starts restores through FocusApi. When the API
 * raises SaberDataRead, restore points are reloaded newest first, the font list is refilled, and
 * the font index follows the app's selected font. Selecting the newest restore point sets
 * SelectedValue, whose setter calls LoadPreview, so the preview follows every change of backup or
 * font. PreviewType decides whether colors.txt, config.txt or a font's font_config.txt is shown.
 * Each restore resets imported data, awaits the API with the selected folder name and reports the
 * result in a message box.
 */
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using Prism.Regions;
using ZalmeVan.CoreConfigurator.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using ZalmeVan.CoreConfigurator.Services;
using System.Collections.Generic;
using System.IO;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class RestoreBackupViewModel : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Source of the SaberDataRead event and target of all restore calls.
        /// </summary>
        private FocusApi _CFX;

        public ObservableCollection<RestorePoint> RestorePoints { get; set; }
        public ObservableCollection<SoundFont> Fonts { get; set; }
        /// <summary>
        /// Only "Colors", "Main" and "Font" produce a preview; any other value yields the no-backup
        /// text.
        /// </summary>
        public string PreviewType { get; set; }
        private string _selectedValue;
        public string SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                // The field is stored before LoadPreview runs because LoadPreview reads
                // SelectedValue.
                _selectedValue = value;
                LoadPreview();
                NotifyPropertyChanged("SelectedValue");
            }
        }
        private int _selectedFontIndex;
        public int SelectedFontIndex
        {
            get
            {
                return _selectedFontIndex;
            }
            set
            {
                // Stored first because LoadPreview indexes App.SoundFonts with this value.
                _selectedFontIndex = value;
                LoadPreview();
                NotifyPropertyChanged("SelectedFontIndex");
            }
        }
        /// <summary>
        /// Visible when the preview found text, Collapsed when the placeholder is shown.
        /// </summary>
        private Visibility _backupFound;
        public Visibility BackupFound
        {
            get
            {
                return _backupFound;
            }
            set
            {
                _backupFound = value;
                NotifyPropertyChanged("BackupFound");
            }
        }

        public RestoreBackupViewModel( IRegionManager manager, FocusApi CFX) : base(manager)
        {
            _CFX = CFX;
            _CFX.SaberDataRead += SaberDataRead;
            App.SoundFontChanged += SoundFontChanged;
            // Auto-properties start null, so both collections are created here before the handler
            // is attached.
            if (RestorePoints == null)
                RestorePoints = new ObservableCollection<RestorePoint>();
            if (Fonts == null)
                Fonts = new ObservableCollection<SoundFont>();

            RestorePoints.CollectionChanged += this.CollectionChanged;
        }
        public void LoadPreview()
        {
            // While App.AppIsImporting is true nothing is read, and Preview and BackupFound keep
            // their old values.
            if (!App.AppIsImporting)
            {
                // Backups live under ApplicationData\ZalmeVan.net\backups\<CfxId>\<folder name>.
                string baseFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "ZalmeVan.net");
                if (SelectedValue != null)
                {
                    string txt = "";

                    if (baseFolder != null && App.CfxId != null && SelectedValue != null)
                    {
                        // Any exception, such as a missing colors.txt or a SelectedFontIndex
                        // outside App.SoundFonts, is swallowed and leaves txt empty.
                        try
                        {
                            string folder = Path.Combine(baseFolder, "backups", App.CfxId, SelectedValue);
                            if (PreviewType == "Colors")
                            {
                                bool exists = File.Exists(Path.Combine(folder, "colors.txt"));
                                // colors.txt is read without an existence check; a missing file
                                // throws and lands in the catch below.
                                txt = File.ReadAllText(Path.Combine(folder, "colors.txt"));
                            }
                            else if (PreviewType == "Main")
                            {
                                if (File.Exists(Path.Combine(folder, "config.txt")))
                                    txt = File.ReadAllText(Path.Combine(folder, "config.txt"));
                            }
                            else if (PreviewType == "Font")
                            {
                                // Font backups sit one level deeper, in a subfolder named after
                                // the font chosen by SelectedFontIndex.
                                if (File.Exists(Path.Combine(folder, App.SoundFonts[SelectedFontIndex].Name, "font_config.txt")))
                                    txt = File.ReadAllText(Path.Combine(folder, App.SoundFonts[SelectedFontIndex].Name, "font_config.txt"));
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // An empty file and a missing file look the same here: both show the
                    // placeholder and collapse BackupFound.
                    if (txt.Length == 0)
                    {
                        txt = "====No backup found===";
                        BackupFound = Visibility.Collapsed;
                    }
                    else
                    {
                        BackupFound = Visibility.Visible;
                    }

                    // Set last, after BackupFound, so both reflect the same read.
                    Preview = txt;
                }
            }
        }

        private string _preview;
        public string Preview
        {
            get
            {
                return _preview;
            }
            set
            {
                _preview = value;
                NotifyPropertyChanged("Preview");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        internal void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void SoundFontChanged(object sender, EventArgs e)
        {
            // Copying the app's font index runs the setter, which reloads the font preview.
            SelectedFontIndex = App.SelectedSoundFont.Index;
        }
        /// <summary>
        /// Always returns "OK"; success or failure is reported only by the message box chosen from
        /// the API status.
        /// </summary>
        internal async System.Threading.Tasks.Task<string> RestoreColorProfiles()
        {
            App.ResetImportedData();
            var status = await _CFX.RestoreColorProfiles(_selectedValue);
            if (status == FocusApi.ReadSaberStatus.Ok)
            {
                MessageBoxService.RestoreCompleted();
            }
            else
            {
                MessageBoxService.RestoreFailed();
            }

            return "OK";
        }
        internal async System.Threading.Tasks.Task<string> RestoreMainConfig()
        {
            App.ResetImportedData();
            var status = await _CFX.RestoreMainConfig(_selectedValue);
            if (status == FocusApi.ReadSaberStatus.Ok)
            {
                MessageBoxService.RestoreCompleted();
            }
            else
            {
                MessageBoxService.RestoreFailed();
            }
            return "OK";
        }
        /// <summary>
        /// The font name comes from App.SoundFonts at the current index, read before
        /// ResetImportedData runs; an index outside that list throws.
        /// </summary>
        internal async System.Threading.Tasks.Task<string> RestoreFontConfig()
        {
            var fontName = App.SoundFonts[_selectedFontIndex].Name;
            App.ResetImportedData();
            var status = await _CFX.RestoreFontConfig(_selectedValue, fontName);
            if (status == FocusApi.ReadSaberStatus.Ok)
            {
                MessageBoxService.RestoreCompleted();
            }
            else
            {
                MessageBoxService.RestoreFailed();
            }
            return "OK";
        }

        private void SaberDataRead(object sender, EventArgs e)
        {
            // Reloading the restore points selects the newest one, which loads its preview.
            GetRestorePoints(_CFX.CfxId);
            Fonts.Clear();
            // Fonts are listed by Index so list positions line up with SelectedFontIndex values.
            Fonts.AddRange(App.SoundFonts.OrderBy(m => m.Index).ToList());
            if (App.SelectedSoundFont != null)
                SelectedFontIndex = App.SelectedSoundFont.Index;
        }
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// The path is built from App.CfxId; without it the list is just cleared.
        /// </summary>
        internal void GetRestorePoints(string cfxId)
        {
            // Cleared first so repeated reads do not duplicate entries.
            RestorePoints.Clear();
            if (App.CfxId != null)
            {
                string baseFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "ZalmeVan.net");
                string folder = System.IO.Path.Combine(baseFolder, "backups", App.CfxId);
                if (Directory.Exists(folder))
                {
                    DirectoryInfo info = new DirectoryInfo(folder);
                    var dirs = info.GetDirectories();
                    // Folders are ordered by last write time, newest first; a name that is not a
                    // 14-digit yyyyMMddHHmmss stamp makes ParseExact throw, and that folder is
                    // skipped.
                    dirs.ToList().OrderByDescending(m => m.LastWriteTime).ToList().ForEach(m =>
                    {
                        try
                        {
                            RestorePoints.Add(new RestorePoint()
                            {
                                FolderName = m.Name,
                                Created = DateTime.ParseExact(m.Name, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture)
                            });
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    );
                    // The newest listed restore point is selected. Assigning SelectedValue also loads
                    // its preview.
                    if (RestorePoints.Count > 0)
                    {
                        SelectedValue = RestorePoints.First().FolderName;
                    }
                }
            }
        }
        /// <summary>
        /// FolderName is the value used as SelectedValue and passed to the restore calls; Created
        /// is parsed from that name.
        /// </summary>
        public class RestorePoint
        {
            public string FolderName { get; set; }
            public DateTime Created { get; set; }
        }
    }
}
