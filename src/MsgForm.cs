/*
 * A modal message dialog that shows an optional text and records which button closed it in retVal.
 * Callers set the owner and text through ShowDialog(owner, msg) and read retVal after it returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media;
using System.Diagnostics;


namespace ADlive
{
    public partial class MsgForm : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Stays Cancel unless a Yes, No or Proceed button closes the dialog, so closing the window
        /// any other way reads as Cancel.
        /// </summary>
        public MessageBoxResult retVal = MessageBoxResult.Cancel;
        public MsgForm()
        {
            InitializeComponent();
            // In light mode the OK button's text is forced to white.
            if (!MainWindow.settings.darkMode)
            {
                SolidColorBrush whiteBrush = new SolidColorBrush();
                whiteBrush.Color = Colors.White;
                btnOk.Foreground = whiteBrush;
            }

            this.FontSize = MainWindow.settings.FontSize;
            msg.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = SizeToContent.Height;
        }
        public void ShowDialog(Window owner, string msg)
        {
            // A null, empty or whitespace-only message leaves the text the dialog already has.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                msgText.Text = msg;
            }
            this.Owner = owner;
            this.ShowDialog();
        }

        public void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }


        private void BtYes_Click(object sender, RoutedEventArgs e)
        {
            this.retVal = MessageBoxResult.Yes;
            this.Close();

        }

        private void BtNo_Click(object sender, RoutedEventArgs e)
        {
            this.retVal = MessageBoxResult.No;
            this.Close();

        }

        /// <summary>
        /// Proceed reports the same result as Yes.
        /// </summary>
        private void BtnProceed_Click(object sender, RoutedEventArgs e)
        {
            this.retVal = MessageBoxResult.Yes;
            this.Close();

        }
    }
}
