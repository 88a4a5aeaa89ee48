// Stand-in for Portable.Licensing, which NuGet does not serve here: only what ADUser calls.
// A licence is XML whose <Signature> element holds a base64 SHA256withECDSA signature of the rest
// of the document (the XML without that element, unformatted, UTF-8), verified with BouncyCastle
// against the public key that the caller passes. No key and no licence come with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Org.BouncyCastle.Security;

namespace Portable.Licensing
{
    public class License
    {
        private readonly XElement xml;

        private License(XElement xml)
        {
            this.xml = xml;
            AdditionalAttributes = new LicenseAttributes(xml.Element("AdditionalAttributes"));
        }

        public LicenseAttributes AdditionalAttributes { get; }

        // Throws on text that is not XML.
        public static License Load(string xmlString)
        {
            return new License(XElement.Parse(xmlString));
        }

        public LicenseValidator Validate()
        {
            return new LicenseValidator(this);
        }

        internal bool VerifySignature(string publicKey)
        {
            XElement signature = xml.Element("Signature");
            if (signature == null) return false;
            XElement signed = new XElement(xml);
            signed.Element("Signature").Remove();
            byte[] data = Encoding.UTF8.GetBytes(signed.ToString(SaveOptions.DisableFormatting));
            try
            {
                var verifier = SignerUtilities.GetSigner("SHA256withECDSA");
                verifier.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey)));
                verifier.BlockUpdate(data, 0, data.Length);
                return verifier.VerifySignature(Convert.FromBase64String(signature.Value));
            }
            catch (FormatException)
            {
                // A signature that is not base64 is a wrong signature.
                return false;
            }
        }
    }

    public class LicenseAttributes
    {
        private readonly XElement attributes;

        internal LicenseAttributes(XElement attributes)
        {
            this.attributes = attributes;
        }

        // <Attribute name="...">value</Attribute>; null when absent.
        public string Get(string name)
        {
            return attributes?.Elements("Attribute").FirstOrDefault(a => (string)a.Attribute("name") == name)?.Value;
        }
    }

    public class LicenseValidator
    {
        private readonly License license;
        private string publicKey;

        internal LicenseValidator(License license)
        {
            this.license = license;
        }

        public LicenseValidator Signature(string publicKey)
        {
            this.publicKey = publicKey;
            return this;
        }

        public IEnumerable<ValidationFailure> AssertValidLicense()
        {
            if (!license.VerifySignature(publicKey))
            {
                yield return new ValidationFailure
                {
                    Message = "The licence signature does not match its content",
                    HowToResolve = "Enter the licence text exactly as it was sent to you, or ask support for a new one"
                };
            }
        }
    }

    public class ValidationFailure
    {
        public string Message { get; set; }
        public string HowToResolve { get; set; }
    }
}
