using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.IO;
using PelviNex.Languages;

namespace PelviNex
{
    /// <summary>
    /// The registry methods work under HKEY_LOCAL_MACHINE only. The license location and value name
    /// are static and shared across the whole process.
    /// </summary>
    public class RegistryWorker
    {

        /// <summary>
        /// When true, WriteLicenseKeyToRegistry removes MM2Go3BetatestKey from the key list before
        /// saving.
        /// </summary>
        public static bool Betatest = false;

        public static string MM2Go3BetatestKey = "89FD-2902-BB03-7961-B6A8-85B5";
        public static string MM2GODemokey = "AAAA-AAAA-AAAA-AAAA-AAAA-AAAA";

        public static string LicenseKeyLocation
        {
            get
            {
                return licenseKeyLocation;
            }
            set
            {
                licenseKeyLocation = value;
            }
        }

        public static string LicenseKeyValueName
        {
            get
            {
                return licenseKeyValueName;
            }
            set
            {
                licenseKeyValueName = value;
            }
        }

        /// <summary>
        /// This method writes the license key in the registry.
        /// The location for the key and the key-name has to be set before.
        /// </summary>
        /// <param name="data">License key to save in registry.</param>
        public static void WriteLicenseKeyToRegistry(string data)
        {
            // Both static settings must be assigned through the properties before writing.
            // Otherwise the method throws before touching the registry.
            if (RegistryWorker.licenseKeyLocation == null || RegistryWorker.licenseKeyValueName == null)
            {
                throw new Exception(Languages.RegistryWorker._LicenseKeyLocation_or_LicenseKeyValueName_is_no_set);
            }

            // Lösche ggf. den Betatest-Schlüssel aus der Liste
            #region Betatest
            if ( Betatest )
            {
                // The keys are matched one by one. Every occurrence of the beta-test key is
                // dropped, not just the first.
                string[] keys = GetStringArrayFromKeyString ( data );

                int betaTestKeysCounter = 0;
                for ( int i = 0; i < keys.Length; i++ )
                {
                    string key = keys [ i ];
                    MM2GoLicense lic = new MM2GoLicense ( key );

                    // The comparison uses the upper-cased license string, so a stored key in any
                    // case matches the constant.
                    if ( lic.IsMM2Go3Key && lic.ToString ().ToUpper ().Equals ( MM2Go3BetatestKey ) )
                    {
                        keys [ i ] = null;
                        betaTestKeysCounter++;
                    }

                    
                }

                if ( betaTestKeysCounter > 0 )
                {
                    int j = 0;
                    // Matched entries were set to null above. This copy keeps the remaining keys
                    // in their original order in an array sized to fit.
                    string[] newKeys = new String[keys.Length - betaTestKeysCounter];
                    for ( int i = 0; i < keys.Length; i++ )
                    {
                        if ( keys [ i ] != null )
                        {
                            newKeys [ j ] = keys [ i ];
                            j += 1;
                        }
                    }

                    data = GetStringFromKeyArray ( newKeys );

                    // If every key was the beta-test key, the joined string is null. It is
                    // replaced with an empty string so the ToUpper call below does not fail and an
                    // empty value is written.
                    if ( data == null )
                    {
                        data = "";
                    }
                }
            }



            #endregion

            // CreateSubKey opens the key if it exists and creates it otherwise. Writing under
            // LocalMachine usually needs elevated rights.
            RegistryKey regKeyElneRelLicense = Registry.LocalMachine.CreateSubKey(LicenseKeyLocation);

            if (regKeyElneRelLicense != null)
            {
                // Keys are always stored upper-cased, and ReadLicenseKeysFromRegistry upper-cases
                // again on read.
                regKeyElneRelLicense.SetValue(LicenseKeyValueName, data.ToUpper());
            }
            else
            {
                throw new Exception(Languages.RegistryWorker.RegistryKey + LicenseKeyLocation + Languages.RegistryWorker.could_not_be_read);
            }            
        }

        /// <summary>
        /// This method reads the license keys from registry.
        /// The location for the key and the key-name has to be set before.
        /// </summary>
        public static string[] ReadLicenseKeysFromRegistry()
        {
            // The same precondition applies as for writing: location and value name must be set
            // first.
            if (RegistryWorker.licenseKeyLocation == null || RegistryWorker.licenseKeyValueName == null)
            {
                throw new Exception(Languages.RegistryWorker._LicenseKeyLocation_or_LicenseKeyValueName_is_no_set);
            }

            RegistryKey regKeyElneRelLicense = Registry.LocalMachine.OpenSubKey(LicenseKeyLocation);

            if (regKeyElneRelLicense != null)
            {
                object regKeyObject = regKeyElneRelLicense.GetValue(LicenseKeyValueName);

                // A missing or empty value yields null rather than an empty array. Callers must
                // therefore check for null.
                if (regKeyObject != null && !regKeyObject.Equals(""))
                {

                    return GetStringArrayFromKeyString(regKeyObject.ToString().ToUpper());
                }
            }

            return null;
        }

        /// <summary>
        /// Read a value as string from the given registry key.
        /// </summary>
        /// <param name="registryLocation">Path in registry to key.</param>
        /// <param name="value">The value to read from key.</param>
        /// <returns>Value as string</returns>
        public static string ReadRegistryKey(string registryLocation, string value)
        {
            // This returns null when the key or value does not exist. Any value type is returned
            // through ToString.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registryLocation);

            if (regKey != null)
            {
                object regKeyValue = regKey.GetValue(value);
                regKey.Close();

                if (regKeyValue != null)
                {
                    return regKeyValue.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the license writer, this stores the data unchanged. It does nothing when the key
        /// cannot be created.
        /// </summary>
        public static void WriteRegistryKey(string registryLocation, string value, string data)
        {
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(registryLocation);

            if (regKey != null)
            {
                regKey.SetValue(value, data);
                regKey.Close();
            }
        }


        /// <summary>
        /// Splits the string with ',' and returns array.
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static string[] GetStringArrayFromKeyString(string keys)
        {
            if (keys != null)
            {
                // Only one leading comma is removed. Empty entries elsewhere, for example from
                // "A,,B", stay in the result as empty strings.
                if (keys.StartsWith(","))
                {
                    keys = keys.Remove(0, 1);
                }

                // A string without commas gives a one-element array, so an empty string gives one
                // empty entry.
                return keys.Split(new char[] { ',' });
            }

            return null;
        }

        public static string GetStringFromKeyArray(string[] keys)
        {
            string returnString = null;

            // A null or empty array returns null, not an empty string. WriteLicenseKeyToRegistry
            // relies on this to detect that every key was removed.
            if (keys != null && keys.Length > 0)
            {
                returnString = keys[0];


                for (int i = 1; i < keys.Length; i++)
                {
                    returnString += "," + keys[i];
                }
            }

            return returnString;
        }


        /// <summary>
        /// Encodes the given 12-byte license key by XORing each byte with a value
        /// depending on its position. Returns null if the array is not 12 bytes long.
        /// </summary>
        /// <param name="key">License key to XOR.</param>
        /// <returns>The XORed license key as bytes.</returns>
        public static byte[] Encode(byte[] key)
        {
            // Parameter check
            if ( key.Length != 12 )
            {
                return null;
            }

            byte[] encodedKey = new byte[12];

            // XOR the first 12 bytes
            for ( int i = 0; i < 12; i++ )
            {
                // Calculate current XOR key for the current byte
                byte currentXorByte = ( byte ) ( 23 + ( 675 * i ) & 255 );

                // XOR the local variable with the array
                encodedKey [ i ] = ( byte ) ( key [ i ] ^ currentXorByte );
            }

            return encodedKey;
        }

        /// <summary>
        /// Reads the license key from the product.bin file.
        /// </summary>
        /// <param name="path">The path to the product.bin file (e.g. "\\Storage Card")</param>
        /// <returns>Key as byte array.</returns>
        public static byte[] ReadHiddenKeyFromBinaryFile(string path)
        {
            // This checks only the directory. A missing product.bin still throws from the
            // FileStream constructor.
            if (!Directory.Exists(path))
            {
                throw new Exception("Given directory does not exist");
            }

            FileStream fileStreamProductBin = null;
            BinaryReader binaryReaderProductBin = null;
            byte[] key = null;

            try
            {
                // Open product.bin
                fileStreamProductBin = new FileStream(path + Path.DirectorySeparatorChar + "product.bin", FileMode.Open);
                binaryReaderProductBin = new BinaryReader(fileStreamProductBin);

                // Read out first two bytes (are random only to change the file size)
                byte[] first = binaryReaderProductBin.ReadBytes(2);

                // Read the key
                key = binaryReaderProductBin.ReadBytes(12);
            }
            catch (Exception e)
            {
                // Some error occured
                throw e;
            }
            finally
            {
                if (fileStreamProductBin != null)
                {
                    fileStreamProductBin.Close();
                }
                if (binaryReaderProductBin != null)
                {
                    binaryReaderProductBin.Close();
                }
            }

            return key;
        }

        public static string ReadHiddenKeyFromBinaryFileAsString(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new Exception("Given directory does not exist");
            }

            FileStream fileStreamProductBin = null;
            BinaryReader binaryReaderProductBin = null;
            byte[] key = null;

            try
            {
                // Open product.bin
                fileStreamProductBin = new FileStream(path + Path.DirectorySeparatorChar + "product.bin", FileMode.Open);
                binaryReaderProductBin = new BinaryReader(fileStreamProductBin);

                // Read out first two bytes (are random only to change the file size)
                byte[] first = binaryReaderProductBin.ReadBytes(2);

                // Read the key
                key = binaryReaderProductBin.ReadBytes(12);
            }
            catch (Exception e)
            {
                // Some error occured
                throw e;
            }
            finally
            {
                if (fileStreamProductBin != null)
                {
                    fileStreamProductBin.Close();
                }
                if (binaryReaderProductBin != null)
                {
                    binaryReaderProductBin.Close();
                }
            }

            // GetHexadecimalFromBytes throws unless exactly 12 bytes were read, so a short file
            // ends in an exception here.
            return GetHexadecimalFromBytes(key);
        }


        /// <summary>
        /// This method hides the encoded license key in a product.bin file for backup.
        /// </summary>
        /// <param name="path">The path where it should be saved (e.g. "\\Storage Card")</param>
        /// <param name="key">Encoded key as byte array.</param>
        public static bool WriteHiddenKeyInBinaryFile(string path, byte[] key)
        {
            if (!Directory.Exists(path))
            {
                throw new Exception("Given directory does not exist");
            }

            bool success = true;

            FileStream fileStreamProductBin = null;
            BinaryWriter binaryWriterProductBin = null;
            

            try
            {
                // Open product.bin			
                fileStreamProductBin = new FileStream(path + Path.DirectorySeparatorChar + "product.bin", FileMode.OpenOrCreate);
                binaryWriterProductBin = new BinaryWriter(fileStreamProductBin);

                // Change size of product.bin by random 2 bytes in front (not so much obvious then)
                byte[] bytes = new byte[14];
                Random random = new Random();
                random.NextBytes(bytes);
                // Write the 12 key bytes
                for (int i = 0; i < 12; i++)
                {
                    bytes[i + 2] = key[i];                    
                }

                // Write all the bytes
                binaryWriterProductBin.Write(bytes);
            }
            catch (Exception e)
            {
                success = false;
                // Some error occured
                throw e;
            }
            finally
            {
                if (fileStreamProductBin != null)
                {
                    fileStreamProductBin.Close();
                }
                if (binaryWriterProductBin != null)
                {
                    binaryWriterProductBin.Close();
                }
            }

            return success;
        }

        public static string GetHexadecimalFromBytes(byte[] key)
        {
            if ( key.Length != 12 )
            {
                throw new Exception("Wrong array size!");
            }

            string hex = "0123456789ABCDEF";
            string hexString = null;

            for ( int i = 0; i < 12; i++ )
            {
                byte actByte = key [ i ];

                // Each byte becomes two upper-case hex characters, high nibble first. For example,
                // 0x0F gives "0F", so the result is always 24 characters.
                hexString += hex [ ( ( actByte >> 4 ) & 0x0F ) ] + "" + hex [ ( actByte & 0x0F ) ];
            }

            return hexString;
        }


        /// <summary>
        /// From backup hex string to byte array.
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static byte[] GetBytesFromHexadecimal(string hex)
        {
            byte[] key = new byte[12];

            // 24 hex characters encode exactly 12 bytes, two characters per byte. The input is
            // upper-cased first, so lower-case hex is accepted.
            if ( hex.Length != 24 )
            {
                throw new Exception("String length is not 24 characters!");
            }

            hex = hex.ToUpper ();

            string hexVocab = "0123456789ABCDEF";

            for ( int i = 0; i < 24; i++ )
            {
                // Every character is validated before any byte is built, so a bad string returns
                // null and never a partly filled key.
                if ( hexVocab.IndexOf ( hex [ i ] ) < 0 )
                {
                    return null;
                }
            }

            for ( int i = 0; i < 12; i++ )
            {
                // The high nibble comes from the even character and the low nibble from the odd
                // one. For example, "A5" gives 10 * 16 + 5 = 165.
                key [ i ] = ( byte ) ( ( hexVocab.IndexOf ( hex [ i * 2 ] ) * 16 )
                                     + hexVocab.IndexOf ( hex [ i * 2 + 1 ] ) );
            }

            return key;
        }


        public static byte[] GetBytesFromLicenseHexadecimalString(string hex)
        {
            byte[] key = new byte[12];

            // 6 Abschnitte der Länge 4 und davon 5 Trennzeichen der Länge 1
            if ( hex.Length != 29 )
            {
                throw new Exception("String length is not 29 characters!");
            }

            // alles in Großbuchstaben umwandeln
            hex = hex.ToUpper();

            string hexVocab = "0123456789ABCDEF";

            // an den entsprechenden Trennzeichenstellen prüfen
            for ( int i = 0; i < 6; i++ )
            {
                if ( i > 0 )
                {
                    // The dashes must sit at indexes 4, 9, 14, 19 and 24. The first group has no
                    // dash before it, so i = 0 skips this check.
                    if ( hex [ i * 5 - 1 ].CompareTo( '-' ) != 0 )
                    {
                        return null;
                    }
                }

                // an den Stellen wo keine Trennzeichen sein dürfen prüfen ob sie Hex sind
                for ( int j = 0; j < 4; j++ )
                {
                    // This checks only the four characters of group i, at i * 5 through i * 5 + 3.
                    // The dash positions were checked above.
                    if ( hexVocab.IndexOf ( hex [ i * 5 + j ] ) < 0 )
                    {
                        return null;
                    }
                }
            }

            // Umrechnung vom String in 12 Byte
            for ( int j = 0; j < 6; j++ )
            {
                for ( int k = 0; k < 2; k++ )
                {
                    // Group j starts at character j * 5, and each group holds two bytes of two
                    // characters each. For example, byte 3 (j = 1, k = 1) comes from characters 7
                    // and 8, which skips the dash at index 4.
                    key [ j * 2 + k ] = ( byte ) ( ( hexVocab.IndexOf ( hex [ j * 5 + k * 2 ] ) * 16 )
                                                 + hexVocab.IndexOf ( hex [ j * 5 + k * 2 + 1 ] ) );
                }
            }

            return key;
        }

        /// <summary>
        /// Konvertiert die 12 Byte in einen Hexadezimalstring
        /// </summary>
        /// <param name="key">Die 12 Byte mit dem neu berechneten Signierungsschlüssel</param>
        /// <returns>Den String in den man den Schlüssel konvertieren soll.</returns>
        public static string GetLicenseHexadecimalStringFromBytes(byte[] key)
        {
            if ( key.Length != 12 )
            {
                throw new Exception("Wrong array size!");
            }

            StringBuilder hexString = new StringBuilder("");

            // Six groups of two bytes are separated by "-", which produces the 29-character form
            // that GetBytesFromLicenseHexadecimalString parses.
            for ( int i = 0; i < 6; i++ )
            {
                if ( i > 0 )
                {
                    hexString.Append("-");
                }

                for ( int j = 0; j < 2; j++ )
                {               
                    hexString.Append(
                    GetHexadecimal(key[i * 2 + j])
                    );
                }
            }

            return hexString.ToString();
        }

        /// <summary>
        /// Einfache Funktion um ein Byte in Hexadezimal zu konvertieren.
        /// (kann keine Negativwerte auswerten.)
        /// </summary>
        /// <param name="v">1Byte Wert von 0 - 255.</param>
        /// <returns></returns>
        public static string GetHexadecimal(byte v)
        {
            if ( v < 0 )
            {
                throw new Exception("Parameter is smaller than 0!");
            }

            if ( v > 255 )
            {
                throw new Exception("Parameter is bigger than 255!");
            }

            string hex = "0123456789ABCDEF";

            // The result is always two characters, with a leading zero kept. For example, 10 gives
            // "0A".
            return hex [ ( ( v >> 4 ) & 0x0F ) ] + "" + hex [ ( v & 0x0F ) ];
        }

        #region private attributes

        private static string licenseKeyLocation = null;
        private static string licenseKeyValueName = null;

        #endregion
    }
}
