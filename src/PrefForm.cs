/*
 * A modal preferences dialog that edits the settings object passed in. It fills its controls from
 * those settings. Save copies the controls back into that object and sets retVal to true. While
 * the dialog is open, moving the volume slider applies the volume at once through
 * MainWindow.SetVolume.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace ADlive
{
    public partial class PrefForm : MahApps.Metro.Controls.MetroWindow
    {

        public bool retVal = false;
        public ADliveSettings settings { get; set; }

        private bool initialized = false;

        /// <summary>
        /// Keeps a reference to s, not a copy, so Save changes the caller's object directly.
        /// </summary>
        public PrefForm(ADliveSettings s)
        {
            InitializeComponent();
            this.settings = s;
            cbAudioDevices.Items.Clear();
            int index = 0;
            for (int i = 0; i < MainWindow.availableAudioDevices.Count; i++)
            {
                // Each device is inserted at the front, so the list ends up reversed and device i
                // sits at position Count-1-i.
                cbAudioDevices.Items.Insert(0, MainWindow.availableAudioDevices[i]);
                if (MainWindow.availableAudioDevices[i] == settings.audioDevice)
                {
                    index = i;
                }
            }
            // Turns the source index into a list position. With 3 devices and a match at i=0, the
            // selection is 3-1-0=2. With no match, index stays 0 and the last item, the first
            // device, is selected.
            if (cbAudioDevices.Items.Count > 0) cbAudioDevices.SelectedIndex = cbAudioDevices.Items.Count - 1 - index;

            // The flag is set before the slider is assigned, so a ValueChanged raised by that
            // assignment applies the stored volume. Any earlier change is ignored.
            initialized = true;
            sliderVolume.Value = settings.Volume;

            tbADIndicator.Text = settings.indicatorAD;
            tbCaptionIndicator.Text = settings.indicatorCC;

            cbAudioDevices.FontSize = MainWindow.settings.FontSize;
            tbADIndicator.FontSize = MainWindow.settings.FontSize;
            tbCaptionIndicator.FontSize = MainWindow.settings.FontSize;

            if (!MainWindow.settings.darkMode)
            {
                SolidColorBrush whiteBrush = new SolidColorBrush();
                whiteBrush.Color = Colors.White;
                btnCancel.Foreground = whiteBrush;
                btnSave.Foreground = whiteBrush;
            }

            this.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = SizeToContent.Height;
        }

        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            this.ShowDialog();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without saving leaves the settings untouched, but a volume changed live
            // through the slider stays applied.
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The cast truncates the slider value, so 42.7 becomes 42.
            settings.Volume = (int)sliderVolume.Value;
            // With no devices listed, SelectedValue is null and the previous device is kept.
            if (cbAudioDevices.SelectedValue != null)
            {
                settings.audioDevice = cbAudioDevices.SelectedValue.ToString();
            }
            settings.indicatorAD = tbADIndicator.Text;
            settings.indicatorCC = tbCaptionIndicator.Text;
            this.retVal = true;
            this.Close();
        }

        private void cbAudioDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (initialized)
            {
                MainWindow.SetVolume((int)sliderVolume.Value);
            }
        }
    }
}
