namespace ADlive
{
    /// <summary>
    /// Saved as XML at Utils.pathSettings by SerialXML; every window takes its font size and mode
    /// from here.
    /// </summary>
    public class ADliveSettings
    {
        public bool darkMode { get; set; } = false;
        public double FontSize { get; set; } = 14;
        // Product name of the output device; empty or unknown plays on the default device.
        public string audioDevice { get; set; } = "";
        // 0 to 100
        public int Volume { get; set; } = 100;
        public string indicatorAD { get; set; } = "AD";
        public string indicatorCC { get; set; } = "CC";
    }
}
