/*
 * Resolves assembly load requests for the current AppDomain from resources embedded in the
 * executing assembly. Attach subscribes ResolveAssembly to AssemblyResolve once, and every failed
 * load in the domain then reaches ResolveAssembly. That handler skips names already known to fail
 * and returns a matching assembly that is already loaded. Otherwise it maps the requested name
 * through the assemblyNames table to a resource, inflates that resource with LoadStream, and loads
 * it with Assembly.Load, adding symbols when symbolNames has an entry. The static constructor
 * fills both tables before any member runs, and nullCache, guarded by nullCacheLock, is the only
 * state that changes between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Lock object taken for every read and write of nullCache, because resolution requests may
        /// arrive on several threads.
        /// </summary>
        static object nullCacheLock;
        /// <summary>
        /// Full display names that could not be resolved from resources. Only the keys are read, so
        /// a hit makes ResolveAssembly return null at once.
        /// </summary>
        static Dictionary<string, bool> nullCache;
        /// <summary>
        /// Maps a lower-case simple name, optionally prefixed by a culture name and a dot, to the
        /// name of a compressed embedded resource holding the assembly image.
        /// </summary>
        static Dictionary<string, string> assemblyNames;
        /// <summary>
        /// Uses the same keys as assemblyNames, mapped to compressed debug symbols. Names absent
        /// here, such as fastenshtein or xceed.wpf.toolkit, are loaded without symbols.
        /// </summary>
        static Dictionary<string, string> symbolNames;
        /// <summary>
        /// Holds 0 until Attach first runs, then 1. It is read and set only through
        /// Interlocked.Exchange.
        /// </summary>
        static int isAttached;

        /// <summary>
        /// Runs before the first use of any member, so both tables and the cache exist before
        /// ResolveAssembly can be called.
        /// </summary>
        static AssemblyLoader()
        {
            nullCacheLock = new object();
            nullCache = new Dictionary<string, bool>();

#region Assembly names

            // Keys must match the lower-case key built in ReadFromEmbeddedResources exactly,
            // because the dictionary uses the default case-sensitive comparer.
            assemblyNames = new Dictionary<string, string>
            {
                {"bhecommunicationinterfaces", "costura.bhecommunicationinterfaces.dll.compressed"},
                {"bheplugininterfaces", "costura.bheplugininterfaces.dll.compressed"},
                {"commondevicemodules", "costura.commondevicemodules.dll.compressed"},
                {"commonhelpers", "costura.commonhelpers.dll.compressed"},
                {"costura", "costura.costura.dll.compressed"},
                {"device_amplifiers", "costura.device_amplifiers.dll.compressed"},
                {"device_brdf38", "costura.device_brdf38.dll.compressed"},
                {"device_brmf38", "costura.device_brmf38.dll.compressed"},
                {"device_brmf47", "costura.device_brmf47.dll.compressed"},
                {"device_brmf55", "costura.device_brmf55.dll.compressed"},
                {"device_brnl13", "costura.device_brnl13.dll.compressed"},
                {"device_brnl38", "costura.device_brnl38.dll.compressed"},
                {"device_brpl25", "costura.device_brpl25.dll.compressed"},
                {"device_brpl38", "costura.device_brpl38.dll.compressed"},
                {"device_brsc10", "costura.device_brsc10.dll.compressed"},
                {"device_brsd10", "costura.device_brsd10.dll.compressed"},
                {"device_brtf22", "costura.device_brtf22.dll.compressed"},
                {"device_brtl32", "costura.device_brtl32.dll.compressed"},
                {"device_brtl33p", "costura.device_brtl33p.dll.compressed"},
                {"device_brtl38", "costura.device_brtl38.dll.compressed"},
                {"device_brtl44", "costura.device_brtl44.dll.compressed"},
                {"device_brtm19v1", "costura.device_brtm19v1.dll.compressed"},
                {"device_brtm19v2", "costura.device_brtm19v2.dll.compressed"},
                {"device_brtm21", "costura.device_brtm21.dll.compressed"},
                {"device_brtm24", "costura.device_brtm24.dll.compressed"},
                {"device_brtm27", "costura.device_brtm27.dll.compressed"},
                {"device_brtm39", "costura.device_brtm39.dll.compressed"},
                {"device_brts28", "costura.device_brts28.dll.compressed"},
                {"device_brts31", "costura.device_brts31.dll.compressed"},
                {"device_brvf12", "costura.device_brvf12.dll.compressed"},
                {"device_ddas", "costura.device_ddas.dll.compressed"},
                {"device_kfm", "costura.device_kfm.dll.compressed"},
                {"device_optical_slave", "costura.device_optical_slave.dll.compressed"},
                {"fastenshtein", "costura.fastenshtein.dll.compressed"},
                {"fontawesome.wpf", "costura.fontawesome.wpf.dll.compressed"},
                {"newtonsoft.json", "costura.newtonsoft.json.dll.compressed"},
                {"rf_switch", "costura.rf_switch.dll.compressed"},
                {"sharpsnmplib", "costura.sharpsnmplib.dll.compressed"},
                {"smalluclibrary", "costura.smalluclibrary.dll.compressed"},
                {"snmpsharpnet", "costura.snmpsharpnet.dll.compressed"},
                {"system.valuetuple", "costura.system.valuetuple.dll.compressed"},
                {"windowuclibrary", "costura.windowuclibrary.dll.compressed"},
                {"xceed.words.net", "costura.xceed.words.net.dll.compressed"},
                {"xceed.wpf.toolkit", "costura.xceed.wpf.toolkit.dll.compressed"},
            };

#endregion

#region Symbol names

            symbolNames = new Dictionary<string, string>
            {
                {"bhecommunicationinterfaces", "costura.bhecommunicationinterfaces.pdb.compressed"},
                {"bheplugininterfaces", "costura.bheplugininterfaces.pdb.compressed"},
                {"commondevicemodules", "costura.commondevicemodules.pdb.compressed"},
                {"commonhelpers", "costura.commonhelpers.pdb.compressed"},
                {"device_amplifiers", "costura.device_amplifiers.pdb.compressed"},
                {"device_brdf38", "costura.device_brdf38.pdb.compressed"},
                {"device_brmf38", "costura.device_brmf38.pdb.compressed"},
                {"device_brmf47", "costura.device_brmf47.pdb.compressed"},
                {"device_brmf55", "costura.device_brmf55.pdb.compressed"},
                {"device_brnl13", "costura.device_brnl13.pdb.compressed"},
                {"device_brnl38", "costura.device_brnl38.pdb.compressed"},
                {"device_brpl25", "costura.device_brpl25.pdb.compressed"},
                {"device_brpl38", "costura.device_brpl38.pdb.compressed"},
                {"device_brsc10", "costura.device_brsc10.pdb.compressed"},
                {"device_brsd10", "costura.device_brsd10.pdb.compressed"},
                {"device_brtf22", "costura.device_brtf22.pdb.compressed"},
                {"device_brtl32", "costura.device_brtl32.pdb.compressed"},
                {"device_brtl33p", "costura.device_brtl33p.pdb.compressed"},
                {"device_brtl38", "costura.device_brtl38.pdb.compressed"},
                {"device_brtl44", "costura.device_brtl44.pdb.compressed"},
                {"device_brtm19v1", "costura.device_brtm19v1.pdb.compressed"},
                {"device_brtm19v2", "costura.device_brtm19v2.pdb.compressed"},
                {"device_brtm21", "costura.device_brtm21.pdb.compressed"},
                {"device_brtm24", "costura.device_brtm24.pdb.compressed"},
                {"device_brtm27", "costura.device_brtm27.pdb.compressed"},
                {"device_brtm39", "costura.device_brtm39.pdb.compressed"},
                {"device_brts28", "costura.device_brts28.pdb.compressed"},
                {"device_brts31", "costura.device_brts31.pdb.compressed"},
                {"device_brvf12", "costura.device_brvf12.pdb.compressed"},
                {"device_ddas", "costura.device_ddas.pdb.compressed"},
                {"device_kfm", "costura.device_kfm.pdb.compressed"},
                {"device_optical_slave", "costura.device_optical_slave.pdb.compressed"},
                {"newtonsoft.json", "costura.newtonsoft.json.pdb.compressed"},
                {"rf_switch", "costura.rf_switch.pdb.compressed"},
                {"sharpsnmplib", "costura.sharpsnmplib.pdb.compressed"},
                {"smalluclibrary", "costura.smalluclibrary.pdb.compressed"},
                {"windowuclibrary", "costura.windowuclibrary.pdb.compressed"},
            };

#endregion

        }

        /// <summary>
        /// Returns an empty string for a null culture, so that a null culture and the invariant
        /// culture, whose Name is empty, compare equal in ReadExistingAssembly.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Scans the assemblies already loaded in the current AppDomain and returns the first whose
        /// simple name and culture match, ignoring case. Version and public key token are not
        /// compared, so any loaded version satisfies the request. Returns null when nothing
        /// matches.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (string.Equals(assemblyName.Name, name.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies in 81920-byte chunks until Read returns 0, which marks the end of the source.
        /// </summary>
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Returns the named manifest resource of the executing assembly. Names ending in
        /// .compressed are inflated with DeflateStream into a MemoryStream; any other name is
        /// returned as the raw resource stream.
        /// </summary>
        static Stream LoadStream(string fullName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();

            if (fullName.EndsWith(".compressed"))
            {
                using (var compressedStream = executingAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    // The MemoryStream is outside the using blocks, so it stays open after the
                    // resource and deflate streams close. The caller owns and disposes it.
                    var memoryStream = new MemoryStream();
                    CopyTo(deflateStream, memoryStream);
                    // Rewinds to the start so that ReadStream, which reads from the current
                    // position, gets the whole image rather than zero bytes.
                    memoryStream.Position = 0;
                    return memoryStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Looks up the resource name for a key and loads it. Returns null when the key is absent,
        /// which callers treat as "not embedded".
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }
            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream passed in must support Length.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Builds the lookup key from the requested name, loads the assembly image, then loads
        /// symbols with it when an entry exists.
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            // For CommonHelpers with a neutral culture, the culture name is empty and the key is
            // commonhelpers, giving costura.commonhelpers.dll.compressed. With culture de-DE the
            // key becomes de-DE.commonhelpers, which has no entry, so null is returned.
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = requestedAssemblyName.CultureInfo.Name + "." + assemblyName;
            }

            byte[] assemblyData;
            using (var assemblyStream = LoadStream(assemblyNames, assemblyName))
            {
                // There is no embedded image, so null goes back to ResolveAssembly, which records
                // the name in nullCache.
                if (assemblyStream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(assemblyStream);
            }
            // Symbols are optional. When found, image and symbols are loaded together; otherwise
            // the image is loaded alone.
            using (var symbolsStream = LoadStream(symbolNames, assemblyName))
            {
                if (symbolsStream != null)
                {
                    var symbolsData = ReadStream(symbolsStream);
                    return Assembly.Load(assemblyData, symbolsData);
                }
            }
            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// Handler for AppDomain.AssemblyResolve. Returning null tells the runtime the assembly was
        /// not found here.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // Names already known to fail return null without repeating the domain scan and the
            // resource lookups.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            // e.Name is a full display name, which AssemblyName parses into simple name, culture,
            // version and flags.
            var requestedAssemblyName = new AssemblyName(e.Name);

            // An assembly already in the domain is returned first, so an embedded assembly is not
            // loaded a second time.
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);

            if (assembly == null)
            {
                // Caches the miss under the full display name, so a later request that differs
                // only in version is tried again.
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }

                // For retargetable references this falls back to a normal Assembly.Load by name.
                // It happens only on the first miss, because later requests for the same name stop
                // at the cache check.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }
        /// <summary>
        /// Attachs the assembly loading event / Costura.
        /// </summary>
        public static void Attach()
        {
            // Interlocked.Exchange sets the flag and returns its previous value, so only the first
            // caller sees 0 and subscribes. Later or concurrent calls return without adding a
            // second handler.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
