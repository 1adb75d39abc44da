using System;
using System.Windows.Forms;
using PelviNex;

namespace PelviNexExample
{
	/// <summary>
	/// Asks for a licence key with EnterLicenseKey, prints what it returns, and stores a returned
	/// key with RegistryWorker.
	/// </summary>
	class Program
	{
		[STAThread]
		static void Main()
		{
			EnterLicenseKey dialog = new EnterLicenseKey();
			DialogResult result = dialog.ShowDialog();
			Console.WriteLine("DialogResult: {0}, Key: {1}", result, dialog.Key == null ? "none" : dialog.Key);

			if (dialog.Key != null)
			{
				RegistryWorker.LicenseKeyLocation = @"Software\ElneRel\Example";
				RegistryWorker.LicenseKeyValueName = "LicenseKeys";
				RegistryWorker.WriteLicenseKeyToRegistry(dialog.Key);
				Console.WriteLine(@"Stored under HKLM\{0}, value {1}", RegistryWorker.LicenseKeyLocation, RegistryWorker.LicenseKeyValueName);
			}
		}
	}
}
