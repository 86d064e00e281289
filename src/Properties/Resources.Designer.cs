using System.CodeDom.Compiler;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;

namespace GestGare_Cruscotto.Properties
{
	[CompilerGenerated]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		internal static Bitmap LogoGestGare
		{
			get
			{
				return (Bitmap)Resources.resourceMan.GetObject("LogoGestGare");
			}
		}

		private static ResourceManager resourceMan = new ResourceManager("GestGare_Cruscotto.Properties.Resources", typeof(Resources).Assembly);
	}
}
