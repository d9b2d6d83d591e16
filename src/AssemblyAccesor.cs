/*
 * Reads the add-in assembly's version from its assembly name.
 */
namespace CellViewDiff {
    using System;

    /// <summary>
    /// アドインのアセンブリの情報
    /// </summary>
    public static class AssemblyAccesor {
        public static Version Version => typeof(AssemblyAccesor).Assembly.GetName().Version;
    }
}
