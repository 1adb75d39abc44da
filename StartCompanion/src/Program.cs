/*
 * Launcher for a Windows CE device that allows one running copy, finds the storage card folder
 * from the registry, checks that the card is writable, reads a product key from a file on the card
 * and passes it to the main application it starts. On the first run, detected by a missing marker
 * file in \Windows, it also sets the user default locale, writes install and license values under
 * HKLM, installs a language cab through wceload, writes the marker and copies a DLL into \Windows.
 * Each failed check shows a message in the language of the language constant and ends Main before
 * anything is launched.
 */
using System.Text;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;                     // für Thread
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using LanguageLib;
using Microsoft.Win32;


namespace StartCompanion
{
	class Program
	{		
		/// <summary>
		/// Win32 error codes that CreateMutex leaves as the last error when the named mutex already
		/// exists or cannot be opened; either one is treated as another instance running.
		/// </summary>
		private static int ERROR_ALREADY_EXISTS = 183;
		private static int ERROR_ACCESS_DENIED = 5;
		
		private const uint WM_WININICHANGE = 0x001A;
		
        private static IntPtr HWND_BROADCAST = (IntPtr)0xFFFF;
        private static IntPtr INI_INTL = (IntPtr)1;

		/// <summary>
		/// Chooses the message texts, the cab installed on the first run and the second argument
		/// passed to the main application; only "de" selects German.
		/// </summary>
		private const string language = "de";
		private const string version = "ver. 1.2.0";
		private const string softwareversion = "2.4";
		
		#region pinvoke
		/// <summary>
		/// All imports target coredll.dll, the Windows CE system library; SetLastError lets
		/// Marshal.GetLastWin32Error read their error code.
		/// </summary>
		[DllImport("coredll.dll", SetLastError = true)]
		static extern IntPtr CreateMutex(IntPtr lpMutexAttributes,Boolean bInitialOwner,string lpName);
		
		[DllImport("coredll.dll", SetLastError = true)]
		static extern int RegisterWindowMessage(string lpString);

		[DllImport("coredll.dll", SetLastError = true)]
		static extern Boolean SetUserDefaultLCID(UInt32 langid);
		
		[DllImport("coredll.dll", SetLastError = true)]
		static extern Boolean PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
		#endregion
	
		
		static void Main(string[] args)
		{	
			//Es wird überprüft, ob eine andere Scout PND Companion Instanz bereits läuft.
			uint ARE_YOU_ME_MESSAGE = (uint)RegisterWindowMessage("UWM_ARE_YOU_ME-{StartCompanion-ElneRel-69GO-G9F8-8267GE35AN0I}");
			CreateMutex(IntPtr.Zero,false, "LtWtDlg-{StartCompanion-ElneRel-69GO-G9F8-8267GE35AN0I}");
			// Must be read directly after CreateMutex, before another call can overwrite the last
			// error.
			int err = Marshal.GetLastWin32Error();
				
			//Bei einer bereits laufenden Instanz wird der laufenden Instanz signalisiert, daß sie sich in den Vordergrund bringen soll.
			if (err == ERROR_ALREADY_EXISTS || err == ERROR_ACCESS_DENIED )
			{
				// Sent to every top-level window so the running instance can react to the
				// registered message; this process then exits without doing anything else.
				PostMessage(HWND_BROADCAST, ARE_YOU_ME_MESSAGE, IntPtr.Zero, IntPtr.Zero);
				return;
			}
			
			
			Cursor.Current = Cursors.WaitCursor;
		
		    //Den Ordner der Speicherkarte ermitteln
			string storageCardFolder = "Storage Card";
			// CreateSubKey opens the key or creates it if it is absent, so a missing profile still
			// yields a key here.
			RegistryKey key1 = Registry.LocalMachine.CreateSubKey("System").CreateSubKey("StorageManager").CreateSubKey("Profiles").CreateSubKey("SDMemory");
			if (key1 != null)
			{
				object ob = key1.GetValue("Folder");
				try
				{
					// A missing Folder value gives null, so ToString throws and the catch keeps
					// the default; a value of "SD Card" would make later paths start with \SD
					// Card\.
					storageCardFolder = ob.ToString();
				}
				catch (Exception)
				{
					storageCardFolder = "Storage Card";
				}
			}
			
			
			//Beim ersten Programmstart wird das Landes-Encoding umgestellt, so daß dieses für alle Programme, die diese Standardeinstellungen verwenden wirksam ist. 
		    if (!File.Exists("\\Windows\\ScoutPNDRegistered"))
			{
		    	try
				{
		    		// Runs before the product key check, so the locale changes on the first run
		    		// even if the launch later aborts; the broadcast tells other windows that the
		    		// international settings changed.
		    		if (SetUserDefaultLCID(1031))
		    		{
		    			PostMessage(HWND_BROADCAST, WM_WININICHANGE, IntPtr.Zero, INI_INTL);
		    		}
				}
				catch 
				{
				}
			}
			
			//Ueberprüft die Umgebung
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// Fallback for when the assembly location has no directory part; the write test then
			// targets the storage card root.
			if (directoryName == null)
			{
				directoryName = "\\" + storageCardFolder;
			}
			
		    string tmpFileName = directoryName + Path.DirectorySeparatorChar + "writeTest.txt";
		    StreamWriter stream;
			
		    // Creating the StreamWriter creates the file, so a read-only card throws here and ends
		    // in the catch; on success the test file is removed.
		    try {
		    	// Check if old file exitst and delete
				if (File.Exists(tmpFileName)) {
					File.Delete(tmpFileName);
				}
				// write file and close
				stream = new StreamWriter(tmpFileName);
				stream.NewLine = "writeTest";
				stream.Close();
				// check if file was building sucessfully and delete if
				if (File.Exists(tmpFileName)) {
					File.Delete(tmpFileName);
				}
		    }
		    catch
		    {
		    	Cursor.Current = Cursors.Default;
		    	if (language.Equals("de"))
		    	{
					MessageBox.Show("Ihre Speicherkarte ist schreibgeschützt. Für einen einwandfreien Betrieb wird der Schreib- sowie Lesezugriff auf die Speicherkarte benötigt. Bitte deaktivieren Sie den Schreibschutz der Speicherkarte und starten Sie das Programm erneut.");
		    	}
		    	else
		    	{
		    		MessageBox.Show("Your storage card is readonly. Please made your storage card writeable and start the program again.");
		    	}
		    	return;
		    }
		    
		    
		    //Den Freischaltcode aus der Datei lesen
		    string productkey = null;
		    try
		    {
		    	// The argument is the data folder on the card; with the default folder name it
		    	// starts with \Storage Card\.
		    	productkey = PelviNex.RegistryWorker.ReadHiddenKeyFromBinaryFileAsString(@"\" + storageCardFolder + @"\ScoutPND\CompanionData\"); 	    	
		    }
		    catch (Exception ex)
		    {
		    	Cursor.Current = Cursors.Default;
		    	if (language.Equals("de"))
		    	{
		    		MessageBox.Show("Der Produktschlüssel konnte nicht gefunden werden: " + ex.Message);	
		    	}
		    	else
		    	{
		    		MessageBox.Show("The product key could not be found: " + ex.Message);	
		    	}
		    	return;
		    }
		    
		    
		    // A null result without an exception aborts the same way as a failed read.
		    if(productkey==null)
		    {
		    	Cursor.Current = Cursors.Default;
		    	if (language.Equals("de"))
		    	{
		    		MessageBox.Show("Der Produktschlüssel konnte nicht gefunden werden.");	
		    	}
		    	else
		    	{
		    		MessageBox.Show("The product key could not be found.");	
		    	}
		    	return;
		    }
		    
		    
		    
		    //Beim ersten Programmstart der Anwendung werden Registry-Einträge geschrieben
		    if(!File.Exists("\\Windows\\ScoutPNDRegistered"))
		    {	
		    	// The marker is only written near the end of this block, so a run that stops
		    	// before then repeats these steps on the next start.
		    	key1 = Registry.LocalMachine.CreateSubKey("Software")
					.CreateSubKey("ElneRel")
						.CreateSubKey("GeckoCE");
					
				if(key1 != null)
				{
					key1.SetValue("installDir", @"\"+ storageCardFolder + @"\ScoutPND\GeckoCE");
				    
				    key1.SetValue("softwareversion", softwareversion);
				}
					
			   	// The product key itself becomes the subkey name, so each distinct key gets its
			   	// own entry.
			   	key1 = Registry.LocalMachine.CreateSubKey("Software")
					.CreateSubKey("ElneRel")
						.CreateSubKey("GeckoCE")
							.CreateSubKey("InstalledProducts")
								.CreateSubKey(productkey);
				
			   	if (key1 != null)
			   	{
			   		key1.SetValue("datadir", @"\"+ storageCardFolder + @"\ScoutPND\CompanionData");
			   		
			   		// The stored customer key is derived from the product key through the license
			   		// object, not taken as read.
			   		PelviNex.CompanionLicense license = PelviNex.CompanionLicense.DecryptCompanionLicense(productkey);
			   		PelviNex.CompanionLicense companionactivation = license.CreateValidCustomerKey(1);
			   		key1.SetValue("customerkey", companionactivation.ToString());
			   	}
			   	
			   	
			   	//Das System-Cab zur Landesanpassung installieren
				Process myProcess = new Process();
				if(language.Equals("de"))
				{
					myProcess.StartInfo = new ProcessStartInfo(@"\Windows\wceload.exe", @" /noaskdest /noui /delete 0 ""\" + storageCardFolder + @"\ScoutPND\Cabs\System_SR_DE.CAB""");
					myProcess.Start();
				}
				else
				{
					myProcess.StartInfo = new ProcessStartInfo(@"\Windows\wceload.exe", @" /noaskdest /noui /delete 0 ""\" + storageCardFolder + @"\ScoutPND\Cabs\System_SR_ENU.CAB""");
					myProcess.Start();
				}
				// Waits for the cab install to finish, so the marker is written and the main
				// application starts only afterwards.
				myProcess.WaitForExit();
		    	
				try
				{
					// Only the existence of this file matters to the checks above; a failure here
					// is reported but does not stop the launch.
					StreamWriter streamWriter = System.IO.File.CreateText(@"\Windows\ScoutPNDRegistered");
					streamWriter.NewLine = version;
					if (streamWriter != null)
					{
						streamWriter.Close();
					}
				}
				catch (Exception ex)
				{
					if (language.Equals("de"))
					{
						MessageBox.Show("Die Datei \"\\Windows\\ScoutPNDRegistered\" konnte nicht geschrieben werden. Der folgende Fehler trat auf: " + ex.Message);
					}
					else
					{
						MessageBox.Show("Could not wrtie \"\\Windows\\ScoutPNDRegistered\". Following error occours: " + ex.Message);
					}
				}
				
				try
			    {
					// RAPI.dll in das Windows-Verzeichnis kopieren
				    File.Copy(@"\"+ storageCardFolder + @"\ScoutPND\GeckoCE\MM2GRapi.dll", @"\Windows\MM2GRapi.dll", true);
			    }
				catch (Exception)
				{
				}			   
		    }
		    	
		    //Die Hauptanwendung mit Produktschlüssel und Sprache starten
	    	Process p = new Process();
			// The executable path is wrapped in quotes because the card folder name may contain
			// spaces; the product key and language are passed as two quoted arguments.
			ProcessStartInfo psi = new ProcessStartInfo("\"\\"+ storageCardFolder + @"\ScoutPND\GeckoCE\GeckoCE.exe""", "\"" + productkey + "\" \""+ language +"\"");
			p.StartInfo = psi;
			
			
			// Reset before starting the child; the launcher does not wait for it, and Main returns
			// right after Start.
			Cursor.Current = Cursors.Default;
			
			// Start the main application
			p.Start();
			
		
		}		
	}
}
