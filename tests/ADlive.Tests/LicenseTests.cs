/*
 * Checks that ADUser treats a licence whose signature fails to verify as no licence, whether the
 * licence is passed to Activate or read from the stored file. Each test gets its own random temp
 * folder as Utils.pathAppDataRoaming, where the stored licence is the file named lic, and Dispose
 * deletes that folder.
 */
using System;
using System.IO;
using ADlive;
using ObvaTro;
using Xunit;

// Utils keeps its paths and error queue in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADlive.Tests
{
    public class LicenseTests : IDisposable
    {
        // Well-formed, but its signature (r = 1, s = 1) belongs to no licence.
        const string forgedLicense = "<License><Id>1</Id><AdditionalAttributes><Attribute name=\"Expiration\">0</Attribute></AdditionalAttributes><Signature>MAYCAQECAQE=</Signature></License>";

        readonly string lic;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty folder.
        /// </summary>
        public LicenseTests()
        {
            Utils.pathAppDataRoaming = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Utils.CreateDirectory(Utils.pathAppDataRoaming);
            lic = Utils.pathAppDataRoaming + "lic";
        }

        public void Dispose()
        {
            Utils.DeleteDirectory(Utils.pathAppDataRoaming, false);
        }

        [Fact]
        public void ActivateRefusesLicenseWhoseSignatureDoesNotVerify()
        {
            ADUser user = new ADUser();

            Assert.False(user.Activate(forgedLicense));
            Assert.False(File.Exists(lic));
            Assert.Equal(UserMode.demo, user.modeUser);
        }

        [Fact]
        public void TamperedStoredLicenseStaysDemoWithFailureAfterLabel()
        {
            File.WriteAllText(lic, forgedLicense);
            ADUser user = new ADUser();

            user.ModeInfo();

            Assert.Equal(UserMode.demo, user.modeUser);
            Assert.StartsWith("License: demo version", user.textLicense);
            Assert.Contains(" > ", user.textLicense);
        }

        [Fact]
        public void StoredLicenseThatIsNotXmlShowsTheExceptionMessage()
        {
            File.WriteAllText(lic, "not a licence");
            ADUser user = new ADUser();

            user.ModeInfo();

            // Calling Load on the same text gives the expected message, so the assert holds
            // whatever wording the XML parser uses.
            Exception ex = Record.Exception(() => Portable.Licensing.License.Load("not a licence"));
            Assert.Equal(ex.Message, user.textLicense);
            Assert.Equal(UserMode.demo, user.modeUser);
        }

        [Fact]
        public void DeactivateRemovesStoredLicense()
        {
            File.WriteAllText(lic, forgedLicense);
            // Starting in full mode shows that Deactivate both resets the mode and deletes the
            // file.
            ADUser user = new ADUser { modeUser = UserMode.full };

            user.Deactivate();

            Assert.False(File.Exists(lic));
            Assert.Equal(UserMode.demo, user.modeUser);
        }
    }
}
