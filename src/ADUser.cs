/*
 * Decides between demo and full mode from a signed license kept in the file "lic" under
 * Utils.pathAppDataRoaming. ModeInfo checks that file through FullVersion, Activate validates new
 * license text and stores it, and Deactivate deletes it; each of them sets modeUser. textLicense
 * holds failure messages, an error message, or the accepted license text for display.
 */
using ObvaTro;
using Portable.Licensing;
using System;
using System.IO;
using System.Linq;


namespace ADlive
{
    public enum UserMode { demo, full }

    public class ADUser
    {

        public UserMode modeUser = UserMode.demo;
        /// <summary>
        /// Signatures are checked against this key in both FullVersion and Activate.
        /// </summary>
        const string publicKey = "MIIBKjCB4wYHKoZIzj0CATCB1wIBATAsBgcqhkjOPQEBAiEA/////wAAAAEAAAAAAAAAAAAAAAD///////////////8wWwQg/////wAAAAEAAAAAAAAAAAAAAAD///////////////wEIFrGNdiqOpPns+u9VXaYhrxlHQawzFOw9jvOPD4n0mBLAxUAxJ02CIbnBJNqZnjhE50mt4GffpAEIQNrF9Hy4SxCR/i85uVjpEDydwN9gS3rM6D0oTlF2JjClgIhAP////8AAAAA//////////+85vqtpxeehPO5ysL8YyVRAgEBA0IABPwhfEFzN9MoWuhsLS/8ON/YI2lg48wWxEXUzvQao/2Zi952DvCVrEDD8Jy/cI9zoUsd4JeNRzdJFZGe6pB543o=";

        public string textLicense = "License: demo version";
        public ADUser()
        {

        }

        public void ModeInfo()
        {
            // Once full, this method does not read the file again; on an existing instance only
            // Deactivate returns to demo.
            if (modeUser == UserMode.full) return;



            try
            {

                if (FullVersion())
                {
                    modeUser = UserMode.full;
                    return;
                }

            }
            catch (Exception)
            {
                // An exception escaping FullVersion forces demo and replaces the displayed text
                // with Error.
                modeUser = UserMode.demo;
                textLicense = "Error";
                return;
            }
            modeUser = UserMode.demo;
            return;
        }

        bool FullVersion()
        {
            if (Utils.FileExists(Utils.pathAppDataRoaming + "lic"))
            {
                try
                {
                    string licenseStr = File.ReadAllText(Utils.pathAppDataRoaming + "lic");
                    License license = Portable.Licensing.License.Load(licenseStr);


                    var failures = license.Validate().Signature(publicKey).AssertValidLicense().ToList();
                    if (failures.Count > 0)
                    {

                        // Messages are appended, so they follow whatever textLicense already holds
                        // instead of replacing it.
                        foreach (var failure in failures)
                        {
                            textLicense +=  failure.Message + " > " + failure.HowToResolve + Environment.NewLine;
                        }
                        return false;
                    }

                    try
                    {
                        // A missing or "0" Expiration means no end date; a date that fails to
                        // parse is caught by the empty catch below and the license is still
                        // accepted.
                        string dateExp = license.AdditionalAttributes.Get("Expiration");
                        if (dateExp != null && dateExp != "0")
                        {
                            // "5.03.2030" parses to midnight of 5 March 2030, so with <= the
                            // license is rejected from the start of that day.
                            DateTime ff = DateTime.ParseExact(dateExp, "d.MM.yyyy", null);
                            if (ff <= DateTime.Now)
                            {
                                return false;
                            }
                        }
                    }
                    catch
                    {
                    }


                    // On success the displayed text becomes the raw license.
                    textLicense = licenseStr;
                    return true;
                }
                catch (Exception ex)
                {
                    textLicense = ex.Message;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same signature and validity checks as FullVersion but without the expiration
        /// check; only a license with no failures is written to the lic file and sets full mode,
        /// and any exception returns false.
        /// </summary>
        public bool Activate(string license)
        {
            try
            {
                var failures = Portable.Licensing.License.Load(license).Validate().Signature(publicKey).AssertValidLicense().ToList();
                string log = Environment.NewLine;
                foreach (var failure in failures)
                {
                    log += failure.Message + " > " + failure.HowToResolve + Environment.NewLine;
                }
                if (failures.Count > 0)
                {
                    return false;
                }


                File.WriteAllText(Utils.pathAppDataRoaming + "lic", license);
                modeUser = UserMode.full;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Deactivate()
        {
            if (Utils.FileExists(Utils.pathAppDataRoaming + "lic"))
            {
                Utils.DeleteFile(Utils.pathAppDataRoaming + "lic");
            }
            modeUser = UserMode.demo;
        }
    }
}
