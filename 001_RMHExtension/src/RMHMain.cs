/*
 * Sets Windows Forms rendering defaults, then hooks assembly resolution so any request for
 * Newtonsoft.Json is answered with the copy this program references.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using RMHExtension.GiftCard;

namespace RMHExtension
{
    static class RMHMain
    {
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                SetupResolver();
            }
            catch(Exception)
            {
            }
        }

        private static void SetupResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
        }

        private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Matches by name prefix only, so a request for any Newtonsoft.Json version gets this
            // loaded one; null leaves the runtime's usual failure.
            if (args.Name.StartsWith("Newtonsoft.Json"))
            {
                return typeof(JsonSerializer).Assembly;
            }
            return null;
        }
    }
}
