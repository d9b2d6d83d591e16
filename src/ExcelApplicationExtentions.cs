/*
 * Parses Excel's version string, such as "16.0", into a System.Version with major 16 and minor 0.
 */
namespace CellViewDiff.ExcelApplicationExtentions {
    using System;
    using Excel = Microsoft.Office.Interop.Excel;

    public static class ApplicationExtentions {
        /// <summary>
        /// Excel のバージョン
        /// </summary>
        public static Version GetVersion(this Excel.Application excel) => new Version(excel.Version);
    }
}
