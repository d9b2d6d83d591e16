namespace CellViewDiff.Properties {
    using System.Configuration;

    internal sealed partial class Settings : ApplicationSettingsBase {

        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double MainForm_Opacity {
            get { return ((double)(this["MainForm_Opacity"])); }
            set { this["MainForm_Opacity"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("640, 240")]
        public System.Drawing.Size MainFormSize {
            get { return ((System.Drawing.Size)(this["MainFormSize"])); }
            set { this["MainFormSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float MainForm_ZoomFactor {
            get { return ((float)(this["MainForm_ZoomFactor"])); }
            set { this["MainForm_ZoomFactor"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Enable {
            get { return ((bool)(this["Enable"])); }
            set { this["Enable"] = value; }
        }
    }
}
