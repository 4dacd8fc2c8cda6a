using System.Threading;

namespace System.Runtime.CompilerServices
{
    // net48 has no such attribute; the compiler needs only its name
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Program.Tests.Support
{
    // Under Mono xunit runs the tests on pool threads, and the programs' output readers hold pool threads too; Mono adds threads
    // slowly while the programs under test keep the CPUs busy, so a timer or Task.Run could wait past a test's bound.
    static class ThreadPoolSetup
    {
        /// <summary>
        /// Runs once when the module loads, before any test. Up to 64 pool threads then start on
        /// demand instead of being added slowly.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => ThreadPool.SetMinThreads(64, 64);
    }
}
