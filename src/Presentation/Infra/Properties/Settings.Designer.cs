using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Configuration;


namespace Presentation.Infra.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default {
			get {
				return defaultInstance;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("http://www.vendor.example")]
		public string UrlBase {
			get {
				return (string)this["UrlBase"];
			}
			set {
				this["UrlBase"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public System.Drawing.Printing.PrinterSettings PrinterSettings {
			get {
				return (System.Drawing.Printing.PrinterSettings)this["PrinterSettings"];
			}
			set {
				this["PrinterSettings"] = value;
			}
		}
	}
}
