/*
 * Shows a licence prompt that makes the user wait out a five-second countdown before Continue can
 * be used, unless they choose Register. A DispatcherTimer started in the constructor ticks once a
 * second, lowering counter and relabelling the Continue button. The Closing handler refuses to
 * close the window while counter is still positive. Register sets counter to zero, sets retVal to
 * true and closes, and the caller reads retVal after ShowDialog returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using System.ComponentModel;
using System.Windows.Navigation;
using System.Diagnostics;

namespace ADlive
{
    /// <summary>
    /// Logique d'interaction pour LicenseQuestion.xaml
    /// </summary>
    public partial class AskLicenseForm : MetroWindow
    {
        /////////////
        // GLOBALS //
        /////////////
        public bool retVal;
        System.Windows.Threading.DispatcherTimer timerEstimated = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Seconds left before the window may close; both Timer_Tick and MetroWindow_Closing read
        /// it.
        /// </summary>
        int counter = 5;

        /////////////
        // METHODS //
        /////////////
        public AskLicenseForm()
        {
            InitializeComponent();

            if (!MainWindow.settings.darkMode)
            { 
                System.Windows.Media.SolidColorBrush br = new System.Windows.Media.SolidColorBrush(Colors.White);
                btnContinue.Foreground = br;
                btnRegister.Foreground = br;
            }
            this.FontSize = MainWindow.settings.FontSize;
            msg.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = System.Windows.SizeToContent.Height;

            timerEstimated.Interval = TimeSpan.FromMilliseconds(1000);
            timerEstimated.Tick += new EventHandler(Timer_Tick);
            timerEstimated.Start();
        }

        public void Timer_Tick(object sender, EventArgs e)
        {
            // Starting from 5, the label reads "Continue - 4", then 3, 2 and 1; on the fifth tick
            // counter reaches 0, the plain label is restored and the button is enabled.
            counter -= 1;
            if (counter <= 0)
            {
                btnContinue.Content = "Continue";
                btnContinue.IsEnabled = true;
            }
            else
                btnContinue.Content = "Continue - " + counter.ToString(); 
        }

        public void ShowDialog(Window owner, string msg)
        {
            this.Owner = owner;
            this.ShowDialog();
        }

        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            // Setting the count to zero lets MetroWindow_Closing accept the Close call below.
            counter = 0; // to end timer
            retVal = true;
            this.Close();
        }

        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            // While the countdown runs, every attempt to close the window is cancelled, including
            // the title-bar button.
            if (counter > 0)
                e.Cancel = true;            
         }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        private void Email_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
