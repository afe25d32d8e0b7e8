namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// net48 lacks this attribute; the C# compiler only needs it declared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace _eldeNo___Updater_v2
{
    static class DRATAZOModuleInitializer
    {
        /// <summary>
        /// Runs when Updater.exe is loaded, before Main is compiled, so that MetroFramework is read
        /// from the embedded resources when the updater stands alone in the modules folder.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void attachAssemblyLoader()
        {
            Costura.AssemblyLoader.Attach();
        }
    }
}
