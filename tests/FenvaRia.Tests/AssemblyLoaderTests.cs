using System;
using Costura;
using FenvaRia;
using Xunit;

namespace FenvaRia.Tests
{
    public class AssemblyLoaderTests
    {
        [Fact]
        public void ResolveHandsBackLoadedAssembliesAndCachesMisses()
        {
            // Matched on name alone, whatever the version asked for.
            var loaded = typeof(PluginManager).Assembly;
            Assert.Same(loaded, AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("FenvaRia, Version=9.9.9.9")));

            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("NotEmbedded, Version=1.0.0.0")));

            // A retargetable miss falls back to the runtime loader, which fails here; asked again,
            // the cache answers null without loading.
            const string retargetable = "NotEmbeddedEither, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null, Retargetable=Yes";
            Assert.ThrowsAny<Exception>(() => AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs(retargetable)));
            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs(retargetable)));
        }
    }
}
