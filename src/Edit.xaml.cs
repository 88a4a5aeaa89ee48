/*
 * Dialog for editing one clip's name, description, estimated time and id, with the audio file's
 * length shown alongside. The caller passes an Mp3File, calls ShowDialog with an owner and then
 * checks retVal, which is true only after Save; Save writes straight into the passed object.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;
using System.Windows.Media;
using NAudio.Wave;
using NAudio;

namespace ADlive
{
    public partial class Edit : MetroWindow
    {

        public bool retVal = false;
        public Mp3File currentMp3File { get; set; }
        public Edit(Mp3File clip)
        {
            InitializeComponent();
            currentMp3File = clip;
            DataContext = this;
            // The reader is opened only to read the total length, shown e.g. as 00:03:25.500, and
            // is disposed at once.
            using (AudioFileReader reader = new AudioFileReader(clip.path))
            {
                tbDuration.Text = reader.TotalTime.ToString(@"hh\:mm\:ss\.fff");
            }
            tbDesc.FontSize = MainWindow.settings.FontSize;
            tbDuration.FontSize = MainWindow.settings.FontSize;
            tbID.FontSize = MainWindow.settings.FontSize;
            tbEST.FontSize = MainWindow.settings.FontSize;
            tbName.FontSize = MainWindow.settings.FontSize;
            // In light mode the button text is set to white.
            if (!MainWindow.settings.darkMode)
            {
                SolidColorBrush br = new SolidColorBrush(Colors.White);
                btnCancel.Foreground = br;
                btnSave.Foreground = br;

            }
            
            this.FontSize = MainWindow.settings.FontSize;
            this.SizeToContent = SizeToContent.Height;
        }
        /// <summary>
        /// Sets the owner and puts focus on the description before blocking in the parameterless
        /// Window.ShowDialog until the window closes.
        /// </summary>
        public void ShowDialog(Window owner)
        {
            this.Owner = owner;
            tbDesc.Focus();
            this.ShowDialog();
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            TimeSpan rTime;
            // An unparseable time leaves the window open, the clip unchanged and retVal false.
            if (!TimeSpan.TryParse(tbEST.Text, out rTime)) return;
            currentMp3File.name = tbName.Text;
            currentMp3File.description = tbDesc.Text;
            currentMp3File.estimated = rTime;
            try
            {
                // An id that does not parse as an integer keeps the previous id, while name,
                // description and time are still saved.
                currentMp3File.id = Int32.Parse(tbID.Text);
            }
            catch { }
            retVal = true;
            this.Close();
        }
    }
}
