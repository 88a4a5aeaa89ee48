/*
 * Modal dialog asking whether to download an update, optionally showing a changelog. changelog.rtf
 * from the roaming app-data folder is loaded into the rich text box only when it exists and
 * MainWindow.changelogAvailable is set; the caller reads retVal after ShowDialog, and it is true
 * only if Download was pressed.
 */
using MahApps.Metro.Controls;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ADlive
{
    public partial class UpdateConfirmationForm : MetroWindow
    {
        public bool retVal = false;
        public UpdateConfirmationForm()
        {
            InitializeComponent();

            string changeLog = ObvaTro.Utils.pathAppDataRoaming + "changelog.rtf";
            bool changelogLoaded = false;
            if (File.Exists(changeLog) && MainWindow.changelogAvailable)
            {
                // Any load error is swallowed and leaves changelogLoaded false, so the box is not
                // made visible.
                try
                {
                    TextRange trng = new TextRange(rtbChangeLog.Document.ContentStart,
                                  rtbChangeLog.Document.ContentEnd);
                    using (FileStream fs = new FileStream(changeLog, FileMode.OpenOrCreate))
                    {
                        trng.Load(fs, DataFormats.Rtf);
                        changelogLoaded = true;
                    }
                }
                catch { 
                }

            }

            if (changelogLoaded)
            {
                rtbChangeLog.Visibility = Visibility.Visible;
            }

            // In light mode both buttons get white text.
            if (!MainWindow.settings.darkMode)
            {
                btnCancel.Foreground = new SolidColorBrush(Colors.White);
                btnDownload.Foreground = new SolidColorBrush(Colors.White);
            }
            this.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = SizeToContent.Height;

        }
        /// <summary>
        /// Sets the owner, then blocks in the parameterless Window.ShowDialog until the window
        /// closes.
        /// </summary>
        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            this.ShowDialog();
        }




        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            retVal = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
