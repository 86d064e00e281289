// Stand-in for GestGare (GestGareMain.exe) and Live (LiveGestGare2.exe), other programs that are not rebuilt here.
// Started, it adds its own path to avviati.txt in the current folder, to show that it was started; it has a file version.
using System;
using System.IO;
using System.Reflection;

[assembly: AssemblyFileVersion("2.1.0.0")]

internal static class GestGareMain
{
	private static void Main()
	{
		File.AppendAllText("avviati.txt", Environment.GetCommandLineArgs()[0] + Environment.NewLine);
	}
}
