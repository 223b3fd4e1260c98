using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LorlaVel.Tests.Support
{
    /// <summary>
    /// The one settings file that the programs read from the common application data folder.
    /// Tests that write it share one collection, so they never run at the same time.
    /// </summary>
    public static class SettingsFile
    {
        public const string Collection = "Settings file";

        public static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lorlaVel", "Settings", "POSConnectorSettings-V-3.5.1.xml");

        public static void Write(params (string Name, string Value)[] elements)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            new XElement("LorlaVelConfiguration", elements.Select(e => new XElement(e.Name, e.Value))).Save(Path);
        }
    }
}
