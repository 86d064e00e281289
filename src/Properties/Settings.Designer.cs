using System.CodeDom.Compiler;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace GestGare_Cruscotto.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		[ApplicationScopedSetting]
		public string ServerFtp
		{
			get
			{
				return (string)this["ServerFtp"];
			}
		}

		[ApplicationScopedSetting]
		public string ConnessioneMySql
		{
			get
			{
				return (string)this["ConnessioneMySql"];
			}
		}

		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
	}
}
