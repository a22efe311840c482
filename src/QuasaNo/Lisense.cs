using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace QuasaNo
{
    // The licence the program holds: a key that the seller signed for one machine id.
    public class Lisense
    {
        // The public half of the seller's signing key; only the seller holds the private half that makes keys.
        private const string SellerKey = "<RSAKeyValue><Modulus>taYzsb8dUp4KyMZZ2NhRW20CEx7D4N7zieQLr5KcLYMHMOmu/crSH5PEpkARivy28jM9zryZCn8jOXJ7HG+4zo2Of8RVuqvZHUV/p9HOmP8k7Dpr2LEnHtKxPChAyCPxFUSseVRyVpuUOOL9okv+IT/6K/H6YwDjuLjXzGHqAa6PCf1JhBNJw4rBvA/M9e9otwiMNgSFAKk5wVxJuvRdJgGmQ1kgZ1k2pRKvV+owZf1CrFTZn1azXhXn/CdZEl5PsAh1FBL6Ab+6Eivc9Yx4/yplAfAMU367sKqtn5fAHaDtAwW6JSdTB/0VnuGbDoZXs1AYnFjVPH9IDKReJXq0AQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public string MachineId { get; set; }

        public string Key { get; set; }

        public static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuasaNo", "license.xml"); }
        }

        public static string GetMachineId()
        {
            string id = "";
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
                {
                    foreach (ManagementBaseObject processor in searcher.Get())
                    {
                        id += processor["ProcessorId"];
                    }
                }
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrEmpty(id))
            {
                id = Environment.MachineName;
            }
            using (SHA256 sha = SHA256.Create())
            {
                string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(id)), 0, 8).Replace("-", "");
                return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
            }
        }

        public bool Fits(string machineId)
        {
            if (MachineId != machineId || string.IsNullOrEmpty(Key))
            {
                return false;
            }
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(SellerKey);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(machineId), CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(Key.Trim()));
                }
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static Lisense Load()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            XElement root = XDocument.Load(FilePath).Root;
            return new Lisense { MachineId = (string)root.Element("MachineId"), Key = (string)root.Element("Key") };
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(new XElement("License", new XElement("MachineId", MachineId), new XElement("Key", Key))).Save(FilePath);
        }
    }
}
