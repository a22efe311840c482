using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace QuasaNo.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	internal sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)System.Configuration.SettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.defaultInstance;
			}
		}

		[System.Configuration.ApplicationScopedSetting]
		[System.Configuration.DefaultSettingValue("https://outlook.office365.com/EWS/Exchange.asmx")]
		public string ExchangeUrl
		{
			get
			{
				return (string)this["ExchangeUrl"];
			}
		}
	}
}
