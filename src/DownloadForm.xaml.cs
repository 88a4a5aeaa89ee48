using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Net;
using MahApps.Metro.Controls;

namespace ADlive
{
    /// <summary>
    /// Logique d'interaction pour DownloadForm.xaml
    /// </summary>
    public partial class DownloadForm : MetroWindow
    {
        private string downloadUrl;
        private string filePath;
        private string fileName;
        private bool running;
        private WebClient wc = new WebClient();
        public bool retVal;

        public DownloadForm(string URL, string path, string name)
        {
            InitializeComponent();

            this.downloadUrl = URL;
            this.fileName = name;
            this.filePath = path;

            if (!MainWindow.settings.darkMode)
            {
                System.Windows.Media.SolidColorBrush br = new System.Windows.Media.SolidColorBrush(Colors.White);
                btnCancel.Foreground = br;
            }

            this.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = System.Windows.SizeToContent.Height;
        }

        //////////
        // CODE //
        //////////
        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            this.ShowDialog();
        }

        private void downloadFile()
        {
            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(wc_DownloadFileCompleted);
            wc.Proxy = null;
            wc.DownloadFileAsync(new Uri(downloadUrl), filePath + "/" + fileName);
        }

        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressDownload.Value = e.ProgressPercentage;
        }

        // Called when the download has completed or cancelled    
        private void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // If the user cancelled it, we just close the dialog
            if (e.Cancelled)
            {
                this.Close();
                return;
            }

            // If there was a generic error, we show a message and close the box
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                this.Close();
                return;
            }

            // If everything went well, try to open the saved file
            System.Diagnostics.Process.Start(filePath + "/" + fileName, "");
            retVal = true;
            this.Close();
        }

        //cancel buttoon control
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (running)
                wc.CancelAsync();    // Cancel the asynchronous download if it's being proccessed    
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!running)
            {
                downloadFile();             // Download the file    
                running = true;
            }
        }
    }
}
