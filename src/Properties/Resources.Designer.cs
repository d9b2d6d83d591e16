namespace CellViewDiff.Properties {
    using System.Drawing;
    using System.Resources;

    internal class Resources {

        private static readonly ResourceManager resourceManager = new ResourceManager("CellViewDiff.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap opacity => (Bitmap)resourceManager.GetObject("opacity");
        internal static Bitmap fit => (Bitmap)resourceManager.GetObject("fit");
        internal static Bitmap application32 => (Bitmap)resourceManager.GetObject("application32");
        internal static string MailAddress => resourceManager.GetString("MailAddress");
        internal static string Homepage => resourceManager.GetString("Homepage");
        /// <summary>{0} ログファイル、{1} OS のバージョン、{2} Excel のバージョン、{3} アドインのバージョン</summary>
        internal static string MailBody => resourceManager.GetString("MailBody");
    }
}
