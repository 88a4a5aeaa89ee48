/*
 * Runs the main window of an audio description clip player. The constructor loads saved settings,
 * lists output devices and shows the licence state, and once the window is first rendered it
 * checks the licence and looks for an update. Choosing a folder fills the clip list. Play, Stop
 * and SetVolume share one static reader and output pair, and Play calls StopClip before it makes a
 * new pair. Edit, Preferences and License apply their dialog's result only when its retVal is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using NAudio.Wave;
using ObvaTro;

namespace ADlive
{
    public partial class MainWindow : MetroWindow
    {
        /////////////
        // GLOBALS //
        /////////////
        public static ADliveSettings settings = new ADliveSettings();
        public static ADUser currentAppMode = new ADUser();
        /// <summary>
        /// A name's position in this list is its WaveOut device number, so IndexOf on the saved
        /// product name gives the DeviceNumber to play on.
        /// </summary>
        public static List<string> availableAudioDevices = new List<string>();
        public static bool changelogAvailable = false;

        // Version number, change log and installer of the newest release
        const string updateUrl = "https://www.vendor.example/product/adlive/";
        const string setupName = "ADliveSetup.exe";

        /// <summary>
        /// Static so that the static SetVolume can reach the clip that is playing; both are null
        /// before the first Play and after StopClip.
        /// </summary>
        static WaveOutEvent waveOut;
        static AudioFileReader reader;
        ObservableCollection<Mp3File> clips = new ObservableCollection<Mp3File>();

        public MainWindow()
        {
            // Created only for its constructor: the object is not kept, and the call comes before
            // every read of a Utils path below.
            new Utils("ADlive");
            Utils.CreateDirectory(Utils.pathAppDataRoaming);
            if (Utils.FileExists(Utils.pathSettings))
            {
                settings = settings.DeserializeObject(File.ReadAllText(Utils.pathSettings));
            }
            // Devices are listed in number order, from 0 to DeviceCount - 1. With two devices
            // named A and B, a saved audioDevice of B maps to number 1.
            for (int i = 0; i < WaveOut.DeviceCount; i++)
            {
                availableAudioDevices.Add(WaveOut.GetCapabilities(i).ProductName);
            }

            InitializeComponent();
            lvClips.ItemsSource = clips;

            currentAppMode.ModeInfo();
            tbLicense.Text = currentAppMode.textLicense;

            // Light mode gives the buttons white text. Every child of wpButtons must be a Button,
            // because the foreach casts each one.
            if (!settings.darkMode)
            {
                SolidColorBrush br = new SolidColorBrush(Colors.White);
                foreach (Button b in wpButtons.Children) b.Foreground = br;
            }
            this.FontSize = settings.FontSize;
        }

        //////////
        // CODE //
        //////////
        private async void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
            if (currentAppMode.modeUser == UserMode.demo)
            {
                AskLicenseForm f = new AskLicenseForm();
                f.ShowDialog(this, "");
                if (f.retVal) Register();
            }

            // Update: the program goes on without a word when the site can't be reached.
            using (WebClient wc = new WebClient())
            {
                try
                {
                    // Text that is not a version makes the Version constructor throw. The catch
                    // turns that into a silent return, just as it does for a failed download.
                    Version newest = new Version((await wc.DownloadStringTaskAsync(updateUrl + "version.txt")).Trim());
                    if (newest <= Assembly.GetExecutingAssembly().GetName().Version) return;
                }
                catch { return; }
                try
                {
                    // If the changelog download fails, the update offer still goes ahead and
                    // changelogAvailable stays false.
                    await wc.DownloadFileTaskAsync(updateUrl + "changelog.rtf", Utils.pathAppDataRoaming + "changelog.rtf");
                    changelogAvailable = true;
                }
                catch { }
            }

            UpdateConfirmationForm u = new UpdateConfirmationForm();
            u.ShowDialog(this);
            if (u.retVal)
            {
                DownloadForm d = new DownloadForm(updateUrl + setupName, Utils.pathTemp, setupName);
                d.ShowDialog(this);
            }
        }

        private void btnFolder_Click(object sender, RoutedEventArgs e)
        {
            string folder = Utils.SelectFolder("");
            if (folder == "") return;

            clips.Clear();
            foreach (string file in Utils.GetFiles(folder, "*.mp3"))
            {
                // id is read before Add, so files are numbered 1, 2, 3 in the order GetFiles
                // returns them.
                clips.Add(new Mp3File { id = clips.Count + 1, name = Path.GetFileNameWithoutExtension(file), path = folder + file });
            }
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Mp3File clip = lvClips.SelectedItem as Mp3File;
            if (clip == null) return;

            StopClip();
            reader = new AudioFileReader(clip.path);
            // Dividing by 100f keeps the fraction: a Volume of 42 gives 0.42, where integer
            // division would give 0 and mute the clip.
            reader.Volume = settings.Volume / 100f;
            // Index -1, for a device not found, is the default device.
            waveOut = new WaveOutEvent { DeviceNumber = availableAudioDevices.IndexOf(settings.audioDevice) };
            waveOut.Init(reader);
            waveOut.Play();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            StopClip();
        }

        private static void StopClip()
        {
            // The output device is disposed before the reader it pulls from. Nulling both makes a
            // second StopClip, or a later SetVolume, do nothing.
            waveOut?.Dispose();
            reader?.Dispose();
            waveOut = null;
            reader = null;
        }

        // Volume from 0 to 100 for the clip that is playing
        public static void SetVolume(int volume)
        {
            if (reader != null) reader.Volume = volume / 100f;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Mp3File clip = lvClips.SelectedItem as Mp3File;
            if (clip == null) return;

            Edit f = new Edit(clip);
            f.ShowDialog(this);
            // Mp3File raises no change notifications, so the list is redrawn to show the edited
            // fields.
            if (f.retVal) lvClips.Items.Refresh();
        }

        private void btnPreferences_Click(object sender, RoutedEventArgs e)
        {
            PrefForm f = new PrefForm(settings);
            f.ShowDialog(this);
            if (f.retVal)
            {
                File.WriteAllText(Utils.pathSettings, settings.SerializeObject());
            }
        }

        private void btnLicense_Click(object sender, RoutedEventArgs e)
        {
            Register();
        }

        private void Register()
        {
            // The form is told whether a full licence is already active.
            RegisterForm f = new RegisterForm(currentAppMode.modeUser == UserMode.full);
            f.ShowDialog(this);
            if (f.retVal)
            {
                MsgForm m = new MsgForm();
                if (currentAppMode.Activate(f.lic))
                    m.ShowDialog(this, "Thank you: your ADlive license was accepted.");
                else
                    m.ShowDialog(this, "This license was not accepted. ADlive remains in demonstration version.");
            }
            // This runs even when the form was cancelled, so the label matches currentAppMode
            // either way.
            tbLicense.Text = currentAppMode.textLicense;
        }
    }
}
