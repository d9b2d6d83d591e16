namespace CellViewDiff {
    using System;

    /// <summary>
    /// OS の情報
    /// </summary>
    public static class clsOs {
        public static OperatingSystem GetOsVersion() => Environment.OSVersion;
    }
}
