/*
 * Gives the file name, without its directory, of the assembly that contains the Main form.
 */
using System.IO;
using System.Reflection;

namespace _eldeNo_CustomScenConfigPro
{
    static class Helper
    {
        public static string AssemblyName
        {
            get
            {
                return Path.GetFileName(Assembly.GetAssembly(typeof(Main)).Location);
            }
        }
    }
}
