/*
 * Lets the user enter a licence key or, when the app is already licensed, revoke the licence. The
 * constructor switches the layout on the registered flag: unlicensed shows the key box and Save,
 * while licensed hides them and turns the purchase button into a revoke button. Save decodes the
 * entered Base64 text into lic and sets retVal, which the caller reads after ShowDialog returns.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace ADlive
{
    /// <summary>
    /// Logique d'interaction pour Register.xaml
    /// </summary>
    public partial class RegisterForm : MetroWindow
    {
        // results
        public bool retVal;
        private bool isRegistered;

        // parameters
        public string lic { get; set; }

        public RegisterForm(bool registered)
        {
            InitializeComponent();
            // Binding to the window itself lets its markup reach properties such as lic.
            this.DataContext = this;

            // Kept so that btnPurchase_Click can choose between revoking and buying.
            isRegistered = registered;
            if (isRegistered)
            {
                btnSave.Visibility = Visibility.Collapsed;
                btnPurchase.Content = "Revoke license";
                gridLicText.Visibility = Visibility.Collapsed;
                gridLicensed.Visibility = Visibility.Visible ;
                this.Title = "ADlive - licensed";
            }

            tbLicense.FontSize = MainWindow.settings.FontSize;
            if (!MainWindow.settings.darkMode)
            {
                System.Windows.Media.SolidColorBrush br = new System.Windows.Media.SolidColorBrush(Colors.White);
                btnCancel.Foreground = br;
                btnSave.Foreground = br;
                btnPurchase.Foreground = br;
            }
            this.FontSize = MainWindow.settings.FontSize;
            msg.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = System.Windows.SizeToContent.Height;

           }

        //////////
        // CODE //
        //////////
        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            // Focus is set before the modal loop starts, so typing goes straight into the key box.
            tbLicense.Focus();
            this.ShowDialog();
        }

        // cancel buttoon control
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        { 
            this.Close();
        }

         // save button control
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The key is entered in Base64; the decoded text is what the caller receives in lic.
            this.lic = ObvaTro.Utils.Base64Decode(tbLicense.Text);

            retVal = true;
            this.Close();
        }

        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            if (isRegistered)
            {
                MsgForm f = new MsgForm();
                f.btnProceed.Visibility = Visibility.Visible;
                f.btnOk.Content = "Cancel";

                f.ShowDialog(this, "You are about to revoke your license of ADlive from this computer. The application wlll remain available in demonstration version. Are you sure to proceed?");
                // Deactivation runs only on an explicit Yes from the confirmation dialog; any
                // other answer just closes this window.
                if (f.retVal == MessageBoxResult.Yes)
                {
                    MsgForm f2 = new MsgForm();

                    string msg = "You successfully revoked your ADlive license from this computer.";
                    f2.ShowDialog(this, msg);

                    // desactivate whatever it is, we want to revoke license
                    MainWindow.currentAppMode.Deactivate();
                }

                this.Close();
            }
            else
            {
                // When unlicensed, this opens the purchase page through the shell's default
                // handler and leaves this window open.
                Process.Start(new ProcessStartInfo("https://www.vendor.example/product/adlive-lifetime-single-user-license/") { UseShellExecute = true, Verb = "open" });
            }
        }

        private void Email_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
