/*
 * Exercises the Utils file, folder, error and string helpers on a temporary folder tree and on
 * sample strings.
 */
using System.IO;
using ObvaTro;
using Xunit;

namespace ADlive.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void FileAndFolderHelpersWorkOnATree()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            string source = Path.Combine(root, "source") + Path.DirectorySeparatorChar;
            Assert.True(Utils.CreateDirectory(source + "sub" + Path.DirectorySeparatorChar));
            // IsDirectoryEmpty has three results. source holds sub, so it gives retValFalse; sub
            // is empty, so retValTrue; a missing path gives retValError.
            Assert.Equal(ErrorBool.retValFalse, Utils.IsDirectoryEmpty(source));
            Assert.Equal(ErrorBool.retValTrue, Utils.IsDirectoryEmpty(source + "sub"));
            Assert.Equal(ErrorBool.retValError, Utils.IsDirectoryEmpty(Path.Combine(root, "none", "none")));

            File.WriteAllText(source + "b.mp3", "12345");
            File.WriteAllText(source + "a.mp3", "1");
            File.WriteAllText(source + "c.txt", "1");
            File.WriteAllText(source + "sub" + Path.DirectorySeparatorChar + "d.mp3", "1234");
            Assert.True(Utils.FileExists(source + "a.mp3"));
            // Only file names from the top folder come back, in name order. c.txt fails the
            // pattern, and d.mp3 in sub is not included.
            Assert.Equal(new[] { "a.mp3", "b.mp3" }, Utils.GetFiles(source, "*.mp3"));
            // 11 is 5 + 1 + 1 + 4 bytes. That counts c.txt and the file in sub, so the size covers
            // every file below source.
            Assert.Equal(11, Utils.GetDirectorySize(source));

            string copy = Path.Combine(root, "copy");
            Assert.True(Utils.CopyDirectory(source, copy, true));
            Assert.True(Utils.CompareDirectories(source, copy));
            File.WriteAllText(copy + Path.DirectorySeparatorChar + "a.mp3", "changed");
            Assert.False(Utils.CompareDirectories(source, copy));
            string blocked = Path.Combine(root, "blocked");
            Directory.CreateDirectory(blocked);
            // A file named sub stands where the copied subfolder must go, so CopyDirectory returns
            // false.
            File.WriteAllText(Path.Combine(blocked, "sub"), "a file where the sub folder goes");
            Assert.False(Utils.CopyDirectory(source, blocked, true));

            string moved = Path.Combine(root, "moved");
            Assert.True(Utils.MoveDirectory(Path.Combine(root, "source"), moved));
            Assert.False(Directory.Exists(source));
            Assert.True(Utils.FileExists(Path.Combine(moved, "sub", "d.mp3")));

            Assert.True(Utils.DeleteFile(Path.Combine(moved, "a.mp3")));
            Assert.False(Utils.FileExists(Path.Combine(moved, "a.mp3")));
            // With true the folder is emptied but kept, as the next assert shows; with false,
            // below, root itself is removed.
            Assert.True(Utils.DeleteDirectory(moved, true));
            Assert.Equal(ErrorBool.retValTrue, Utils.IsDirectoryEmpty(moved));
            Assert.True(Utils.DeleteDirectory(root, false));
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void LastErrorGivesTheNewestErrorFirstThenUnknown()
        {
            // Drains errors left by earlier tests, so the queue holds only the two added here.
            while (Utils.LastError() != "Unknown error") { }

            Utils.HandleError("disk full", 0, false);
            // An empty message falls back to the code, so this error reads back as "5".
            Utils.HandleError("", 5, false);

            // Errors come back newest first, then "Unknown error" once none are left.
            Assert.Equal("5", Utils.LastError());
            Assert.Equal("disk full", Utils.LastError());
            Assert.Equal("Unknown error", Utils.LastError());
        }

        [Fact]
        public void StringHelpers()
        {
            Assert.Equal("héllo wörld", Utils.Base64Decode(Utils.Base64Encode("héllo wörld")));
            Assert.True(Utils.ValidFileName("clip 01.mp3"));
            Assert.False(Utils.ValidFileName("clip/01.mp3"));
            Assert.False(Utils.ValidFileName(""));
            Assert.True(Utils.IsValidCultureName("fr-FR"));
            Assert.False(Utils.IsValidCultureName("xx-nowhere"));
        }
    }
}
