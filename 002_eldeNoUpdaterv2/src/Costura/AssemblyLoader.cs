/*
 * Loads the MetroFramework assemblies from compressed resources embedded in this executable when
 * the runtime cannot find them on disk. Attach hooks AppDomain.AssemblyResolve, which then calls
 * ResolveAssembly with the requested name. That method first reuses an already loaded match, then
 * maps the lowercase name to a resource, inflates it and loads the bytes. Names that could not be
 * found are remembered in nullCache, so later requests for them return null at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace Costura
{
    static class AssemblyLoader
    {
        /// <summary>
        /// Keys are the full assembly name strings passed to ResolveAssembly; only key presence is
        /// checked, the value is never read.
        /// </summary>
        private static readonly Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a lowercase simple name, prefixed with the culture name for satellite assemblies,
        /// to the manifest resource holding its compressed bytes.
        /// </summary>
        private static readonly Dictionary<string, string> assemblyNames = new Dictionary<string, string>();

        /// <summary>
        /// Same key scheme as assemblyNames but for symbol files; with no entries, every lookup
        /// returns null and the assembly is loaded without symbols.
        /// </summary>
        private static readonly Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        static AssemblyLoader()
        {
            assemblyNames.Add("metroframework", "costura.metroframework.dll.zip");
            assemblyNames.Add("metroframework.fonts", "costura.metroframework.fonts.dll.zip");
        }

        private static string CultureToString(System.Globalization.CultureInfo culture)
        {
            // Gives a null culture the same text as the invariant culture, so the two compare
            // equal.
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }

        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;

            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                // Matches on simple name and culture only, ignoring case and version, so any
                // loaded version satisfies the request.
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) &&
string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        private static void CopyTo(Stream source, Stream destination)
        {
            byte[] buffer = new byte[81920];

            int read;

            // Read may return fewer bytes than asked, so only the bytes actually read are written;
            // a return of 0 marks the end of the stream.
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        private static Stream LoadStream(string fullname)
        {
            var current = Assembly.GetExecutingAssembly();

            // Resources whose name ends in ".zip" hold raw deflate data, not a zip archive; they
            // are inflated into memory, and all other resources are returned as they are.
            if (fullname.EndsWith(".zip"))
            {
                using (var stream = current.GetManifestResourceStream(fullname))
                using (var deflateStream = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(deflateStream, memStream);

                    // Rewinds so the caller reads from the start; the resource and deflate streams
                    // are disposed on return, but memStream passes to the caller, who must dispose
                    // it.
                    memStream.Position = 0;
                    return memStream;
                }
            }

            return current.GetManifestResourceStream(fullname);
        }

        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            // Unmapped names give null, which callers treat as "not embedded".
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        private static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Example: "MetroFramework" with culture "de" gives the key "de.metroframework"; with
            // a neutral culture the key is just "metroframework".
            var requestedName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                requestedName = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, requestedName);
            }

            byte[] assemblyBytes;
            using (var assemblyStream = LoadStream(assemblyNames, requestedName))
            {
                if (assemblyStream == null)
                {
                    return null;
                }

                // The whole inflated assembly is read into a byte array because Assembly.Load is
                // given bytes here.
                assemblyBytes = ReadStream(assemblyStream);
            }

            using (var pdbStream = LoadStream(symbolNames, requestedName))
            {
                if (pdbStream != null)
                {
                    var pdbBytes = ReadStream(pdbStream);
                    return Assembly.Load(assemblyBytes, pdbBytes);
                }

                return Assembly.Load(assemblyBytes);
            }
        }

        public static Assembly ResolveAssembly(string assemblyName)
        {
            // A name that failed before returns null without searching again.
            if (nullCache.ContainsKey(assemblyName))
                return null;

            var actualAssemblyName = new AssemblyName(assemblyName);

            // Reusing the loaded assembly avoids loading a second copy from bytes.
            var existingAssembly = ReadExistingAssembly(actualAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, actualAssemblyName);
            if (assembly == null)
            {
                // Cached before the fallback load, so if that load raises AssemblyResolve again
                // for the same name, the nested call returns null at once instead of recursing.
                nullCache.Add(assemblyName, true);

                // Only names whose flags are exactly Retargetable get a normal load attempt; any
                // other name returns null and the runtime reports the failure.
                if (actualAssemblyName.Flags == AssemblyNameFlags.Retargetable)
                {
                    assembly = Assembly.Load(actualAssemblyName);
                }
            }
            return assembly;
        }

        public static void Attach()
        {
            var currentDomain = AppDomain.CurrentDomain;

            // The handler runs only after the runtime's normal probing fails, so Attach must run
            // before the first type from these assemblies is needed.
            currentDomain.AssemblyResolve += (s, e) => ResolveAssembly(e.Name);
        }
    }
}
