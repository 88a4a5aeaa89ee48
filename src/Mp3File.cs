using System;

namespace ADlive
{
    /// <summary>
    /// One audio description clip of the open folder; Edit changes all but the path.
    /// </summary>
    public class Mp3File
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public TimeSpan estimated { get; set; }
        public string path { get; set; }
    }
}
