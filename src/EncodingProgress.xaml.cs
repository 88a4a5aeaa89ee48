/*
 * Modal progress window for encoding, sized to its content and styled from MainWindow.settings.
 * ShowDialog resets the bar to zero and starts a background task that marshals Close onto the UI
 * thread through the Dispatcher, so the dialog closes once that call runs.
 */
using MahApps.Metro.Controls;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ADlive
{
    public partial class EncodingProgress : MetroWindow
    {

        public EncodingProgress()
        {
            InitializeComponent();

            



            if (!MainWindow.settings.darkMode)
            {
                SolidColorBrush br = new SolidColorBrush(Colors.White);
                btnCancel.Foreground = br;

            }
            this.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = SizeToContent.Height;
        }

        public void ShowDialog(Window owner)
        {
            progressBar.Value = 0;
            Task t = Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            });

            this.Owner = owner;
            this.ShowDialog();

        }

        void ProgressEvent(double percentage)
        {
            // Infinite values are dropped; others reach the bar through its Dispatcher, so this
            // can be called from any thread.
            if (double.IsInfinity(percentage))
            {
                return;
            }
            progressBar.Dispatcher.Invoke(() =>
            {
                progressBar.Value = percentage;
            });
        }


        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
           
        }


    }
}
