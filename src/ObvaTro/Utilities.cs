/*
 * Gathers static helpers for application paths, error reporting and file-system work. Creating a
 * Utils with a project name fills the shared static path fields and the settings file path built
 * from them. A failing operation passes its exception message to HandleError, which pushes an
 * ErrorInfo onto a static stack and can show a message box; LastError later pops the most recent
 * entry. Most file helpers return false, -1 or ErrorBool.retValError instead of throwing, so
 * callers test the result and then ask LastError for the reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Text;
using System.IO;
using System.Collections;
using System.Windows;
using System.Windows.Forms;

namespace ObvaTro
{
    public class Utils
    {

        /////////////
        // GLOBALS //
        /////////////
        private readonly string currentProjectName;
        /// <summary>
        /// Backed by a ConcurrentStack, so TryTake returns the most recently added error first, and
        /// it can be used from any thread.
        /// </summary>
        static BlockingCollection<ErrorInfo> errorList = new BlockingCollection<ErrorInfo>(new ConcurrentStack<ErrorInfo>());

        public Utils(string projectName)
        {
            // Although this is an instance constructor, it writes the static path fields, so every
            // Utils user sees the paths from the most recent construction. With a blank name the
            // paths stay empty.
            currentProjectName = projectName;
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // For a project named ADlive this is "\ADlive\", so each folder path below ends in
                // a backslash and can have file names appended directly.
                string currentProjectPath = "\\" + projectName + "\\";

                try
                {
                    pathAppDataLocal = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + currentProjectPath;
                    pathAppDataRoaming = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + currentProjectPath;
                    pathProgramData = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + currentProjectPath;
                    pathDocuments = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + currentProjectPath;
                    // Unlike the other paths, this one does not include the project folder.
                    pathTemp = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Temp\\";

                    // With WPF, you should not use System.Windows.Forms.Application.StartupPath, use use this :
                    pathCurrentApp = (Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location)) + "\\";

                    // The settings file sits directly in the project's roaming folder and is named
                    // after the project with an .ini extension.
                    pathSettings = pathAppDataRoaming + projectName + ".ini";
                }
                catch (Exception ex)
                {
                    HandleError(ex.Message);
                }

            }
        }


        /////////////
        // ACCOUNT //
        /////////////
        // Checks if app already started under this session
        public static bool isFirstInstanceForUser()
        {
            //Get only processes that run under current user session
            string myname = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            System.Diagnostics.Process[] myprocess = System.Diagnostics.Process.GetProcesses();
            int currentSessionID = System.Diagnostics.Process.GetCurrentProcess().SessionId;
            // Filtering on SessionId keeps only processes in the current user's session; other
            // users' copies of the app are not counted.
            System.Diagnostics.Process[] usrprocess = myprocess.Where(p => p.SessionId == currentSessionID).ToArray();

            int appinstances = 0;
            foreach (System.Diagnostics.Process k in usrprocess)
            {
                if (k.ProcessName == myname)
                    appinstances++;
            }

            // The count includes this process, so two or more matches mean another copy is already
            // running in this session.
            if (appinstances >= 2)
                return false;
            else
                return true;
        }


        //////////////////////
        // MESSAGES, THREAD //
        //////////////////////
        public static string pathAppDataLocal = "";
        public static string pathAppDataRoaming = "";
        public static string pathProgramData = "";
        public static string pathCurrentApp = "";
        public static string pathDocuments = "";
        public static string pathTemp = "";
        public static string pathSettings = "";

        public static void ShowError(string errorMessage, string windowTitle)
        {
            string wt;
            if (string.IsNullOrWhiteSpace(windowTitle))
                wt = "Error";
            else
                wt = windowTitle;

            System.Windows.MessageBox.Show(errorMessage, wt, MessageBoxButton.OK);
        }

        public static void HandleError(string errorMessage, int errorCode = 0, bool showMessageBox = true)
        {
            // The error is always recorded, even when no message box is shown, so LastError can
            // report it later.
            errorList.Add(new ErrorInfo(errorMessage, errorCode));

            if (showMessageBox)
            {
                // An empty message falls back to showing the numeric code, for example "Error: 0".
                if (errorMessage != "")
                    ShowError(errorMessage, "");
                else
                    ShowError("Error: " + errorCode.ToString(), "");
            }
        }

        private static bool GetError(out ErrorInfo ei)
        {
            // Removes the entry it returns, so each error is reported only once.
            return errorList.TryTake(out ei);
        }

        public static string LastError()
        {
            string errMsg = string.Empty;
            ErrorInfo ei;
            if (GetError(out ei))
            {
                // A blank message is replaced by the error code; an empty stack gives "Unknown
                // error".
                if (string.IsNullOrWhiteSpace(ei.errorMessage))
                    errMsg = ei.errorCode.ToString();
                else
                    errMsg = ei.errorMessage;
            }
            else
            {
                errMsg = "Unknown error";
            }

            return errMsg;
        }

        //////////////////
        // FILE / PATHS //
        //////////////////
        // Delete file
        public static bool DeleteFile(string fullPath)
        {
            string directoryPath = Path.GetDirectoryName(fullPath);

            // Only the containing folder is checked here; File.Delete itself raises no error when
            // the file is absent, so this method returns true in that case too.
            if (Directory.Exists(directoryPath))
            {
                try
                {
                    File.Delete(fullPath);
                    return true;
                }
                catch (Exception ex)
                {
                    HandleError(ex.Message, 0, false);
                }
            }
            return false;
        }

        // Check if directory is empty
        public static ErrorBool IsDirectoryEmpty(string path)
        {
            // This tests the parent of path. If path itself does not exist, the enumeration
            // throws, and the method returns retValError.
            if (Directory.Exists(Path.GetDirectoryName(path)))
            {
                try
                {
                    // The mapping is inverted: any entry means "not empty" and gives retValFalse,
                    // while no entries give retValTrue.
                    return Directory.EnumerateFileSystemEntries(path).Any() ? ErrorBool.retValFalse : ErrorBool.retValTrue;
                }
                catch(Exception ex)
                {
                    HandleError(ex.Message, 0, false);
                }
            }

            return ErrorBool.retValError;
        }

        // Create directory by path
        //https://msdn.microsoft.com/en-us/library/bb762914(v=vs.110).aspx
        public static bool CreateDirectory(string path)
        {
            try
            {
                // Only the part before the last separator is created, so "C:\a\b\" creates C:\a\b,
                // whereas "C:\a\b" creates only C:\a. Paths should end with a backslash.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                return true;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }
            return false;
        }

        // Create directory by date
        public static bool CreateDirectoryDate(string path, ref string newPath)
        {
            string monthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month);
            // This builds path plus year\month name\day\, using the current culture's month name.
            // The trailing backslash makes CreateDirectory create the day folder itself.
            newPath = path + DateTime.Today.Year + "\\" + monthName + "\\" + DateTime.Today.Day + "\\";
            return CreateDirectory(newPath);
        }

        // Get directory size
        // https://stackoverflow.com/questions/11011656/how-do-i-get-the-size-of-a-directory
        public static long GetDirectorySize(string path)
        {
            long size = -1;
            try
            {
                // Sums the sizes of all files in every subfolder; the result stays -1 if the
                // folder cannot be read.
                size = new DirectoryInfo(path).GetFiles("*.*", SearchOption.AllDirectories).Sum(file => file.Length);
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }
            return size;
        }

        // Get amount of free space available on drive
        // https://msdn.microsoft.com/en-us/library/system.io.driveinfo(v=vs.110).aspx
        public static long GetDriveFreeSpace(string driveName)
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady)
                {
                    // The name must match the DriveInfo.Name form, such as "C:\" with its trailing
                    // backslash. Drives that are not ready are skipped, and no match returns -1.
                    if (drive.Name == driveName)
                    {
                        return drive.AvailableFreeSpace;
                    }
                }
            }

            return -1;
        }

        // Create a random file name than directory does not exist
        public static string GetRandomName(string baseDirectory)
        {
            string fileName;
            string fullPath;
            do
            {
                fileName = Path.GetRandomFileName().ToUpperInvariant();
                fullPath = Path.Combine(baseDirectory, fileName);
            } while (Directory.Exists(fullPath));
            return fileName;
        }

        // Select folder with default path
        public static string SelectFolder(string defaultPath)
        {
            string folder = "";
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // An empty default leaves the dialog at its own starting location.
                if (defaultPath != "")
                {
                    dialog.RootFolder = Environment.SpecialFolder.Desktop;
                    dialog.SelectedPath = defaultPath;
                }

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A chosen folder gets a trailing backslash; cancelling or an empty selection
                    // returns "".
                    if (!String.IsNullOrWhiteSpace(dialog.SelectedPath))
                        folder = dialog.SelectedPath + "\\";
                }
            }

            return folder;
        }

        // Move directory content to another location
        //https://stackoverflow.com/questions/11556663/move-folder-and-overwrite-if-exists
        public static bool MoveDirectory(string source, string target)
        {
            try
            {
                // Trailing backslashes and spaces are trimmed so that the source prefix matches
                // the folder names found below and can be swapped for the target prefix.
                var sourcePath = source.TrimEnd('\\', ' ');
                var targetPath = target.TrimEnd('\\', ' ');
                var files = Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories)
                                    .GroupBy(s => Path.GetDirectoryName(s));
                foreach (var folder in files)
                {
                    var targetFolder = folder.Key.Replace(sourcePath, targetPath);
                    Directory.CreateDirectory(targetFolder);
                    foreach (var file in folder)
                    {
                        var targetFile = Path.Combine(targetFolder, Path.GetFileName(file));
                        // File.Move does not overwrite, so an existing target file is deleted
                        // first.
                        if (File.Exists(targetFile)) File.Delete(targetFile);
                        File.Move(file, targetFile);
                    }
                }
                // This second pass recreates folders that held no files, which the file grouping
                // above never reaches.
                foreach (var folder in Directory.EnumerateDirectories(sourcePath, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(folder.Replace(sourcePath, targetPath));
                Directory.Delete(source, true);
            }
            catch (Exception ex)
            {
                // Files moved before the exception stay in the target; the method reports false.
                HandleError(ex.Message, 0, false);
                return false;
            }

            return true;
        }

        // Delete the contents of a directory
        public static bool DeleteDirectory(string path, bool keepRoot)
        {
            try
            {
                // keepRoot empties the folder but leaves it in place; otherwise the folder itself
                // is removed along with its contents.
                if (keepRoot)
                {
                    var directory = new DirectoryInfo(path);
                    foreach (System.IO.FileInfo file in directory.GetFiles()) file.Delete();
                    foreach (System.IO.DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
                }
                else
                {
                    // Delete directory & files
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }
            return false;
        }

        // Copy full directory
        public static bool CopyDirectory(string sourceDirPath, string destDirName, bool isCopySubDirs)
        {
            try
            {
                var directory = new DirectoryInfo(sourceDirPath);

                DirectoryInfo[] subDirectories = directory.GetDirectories();
                if (!directory.Exists)
                    return false;

                // A relative destination is resolved next to the source folder, for example source
                // C:\a\src with "copy" becomes C:\a\copy. Path.Combine keeps an absolute
                // destination unchanged, which is what the recursive calls pass.
                destDirName = Path.Combine(Directory.GetParent(directory.FullName).FullName, destDirName);

                if (!Directory.Exists(destDirName))
                    Directory.CreateDirectory(destDirName);

                var files = directory.GetFiles();
                foreach (var file in files)
                {
                    var tempPath = Path.Combine(destDirName, file.Name);
                    // CopyTo is called without overwrite, so an existing file of the same name is
                    // deleted first.
                    if (File.Exists(tempPath)) File.Delete(tempPath);      // overwrite

                    file.CopyTo(tempPath, false);
                }

                if (isCopySubDirs)
                {
                    foreach (var subdir in subDirectories)
                    {
                        var temppath = Path.Combine(destDirName, subdir.Name);
                        // The first subfolder that fails to copy stops the copy and makes the
                        // whole call return false.
                        if (!CopyDirectory(subdir.FullName, temppath, isCopySubDirs))
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
                return false;
            }

            return true;
        }

        // Get files matching patern and sort it by name or time created
        public static List<string> GetFiles(string path, string searchPattern, SortFilesMethod sortMethod = SortFilesMethod.byName, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            var directoryInfo = new DirectoryInfo(path);
            IEnumerable<string> filesList;

            if (sortMethod == SortFilesMethod.byTime)
            {
                // byTime orders by creation time, newest first. Only file names are returned, and
                // Distinct collapses equal names from different subfolders when AllDirectories is
                // used.
                filesList = (from file in directoryInfo.EnumerateFiles(searchPattern, searchOption)
                             orderby file.CreationTime descending
                             select file.Name).Distinct();
            }
            else
            {
                filesList = (from file in directoryInfo.EnumerateFiles(searchPattern, searchOption)
                             orderby file.Name
                             select file.Name).Distinct();
            }

            return filesList.ToList();
        }

        // Compare 2 directories
        //https://stackoverflow.com/questions/11637048/compare-two-directories-and-display-the-difference-between-them
        public static bool CompareDirectories(string d1, string d2)
        {
            try
            {
                var dir1 = new DirectoryInfo(d1);
                var dir2 = new DirectoryInfo(d2);
                var list1 = dir1.GetFiles("*.*", SearchOption.AllDirectories);
                var list2 = dir2.GetFiles("*.*", SearchOption.AllDirectories);
                var myFileCompare = new FileCompare();

                // Files are compared pairwise in enumeration order by name and length only, so
                // equal lists in a different order, or files with the same size but different
                // content, affect the result accordingly.
                if (list1.SequenceEqual(list2, myFileCompare)) { return true; }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }
            return false;
        }

        // Check if file exists
        public static bool FileExists(string fullPath)
        {
            try
            {
                if (File.Exists(fullPath))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }

            return false;
        }

        public static bool ValidFileName(string fileName)
        {
            try
            {
                // A null or empty name is rejected, as is any name containing a character that is
                // not allowed in file names.
                return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, 0, false);
            }
            return false;

        }

        public static string Base64Encode(string plainText)
        {
            // Text is encoded as UTF-8 before being converted to Base64; Base64Decode reverses
            // these steps.
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static bool IsValidCultureName(string cultureName)
        {
            foreach (System.Globalization.CultureInfo ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures))
            {
                // Only specific cultures are listed, so "fr-FR" matches but a neutral name like
                // "fr" returns false; the comparison is case-sensitive.
                if (ci.Name == cultureName)
                {
                    return true;
                }
            }
            return false;
        }

    }

    /// <summary>
    /// One entry of the error stack: a message and a numeric code, both read-only once built.
    /// </summary>
    public struct ErrorInfo
    {
        public string errorMessage { get; }
        public int errorCode { get; }

        public ErrorInfo(string m = "", int c = 0)
        {
            this.errorMessage = m;
            this.errorCode = c;
        }
    }

    /// <summary>
    /// A three-state result, so that a failure can be told apart from a plain false.
    /// </summary>
    public enum ErrorBool { retValTrue, retValFalse, retValError }

    public enum SortFilesMethod { byName, byTime }

    /// <summary>
    /// Treats two files as equal when their names and lengths match; their contents are not
    /// compared.
    /// </summary>
    internal class FileCompare : IEqualityComparer<FileInfo>
    {
        public FileCompare() { }

        public bool Equals(FileInfo f1, FileInfo f2)
        {
            return (f1.Name == f2.Name &&
                    f1.Length == f2.Length);
        }

        // Return a hash that reflects the comparison criteria. According to the 
        // rules for IEqualityComparer<T>, if Equals is true, then the hash codes must 
        // also be equal. Because equality as defined here is a simple value equality, not 
        // reference identity, it is possible that two or more objects will produce the same 
        // hash code.
        public int GetHashCode(FileInfo fi)
        {
            string s = $"{fi.Name}{fi.Length}";
            return s.GetHashCode();
        }
    }
}
