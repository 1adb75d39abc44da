using System;

namespace PelviNex
{
	/// <summary>
	/// Summary description for CompanionLicense.
	/// </summary>
	/// Product key is encoded with serial=0 but with the product number and feature bit
	/// so can be differentiated from other companion keys
	public class CompanionLicense
	{
		/// <summary>
		/// All four fields are set once, by ParseCompanionKey in the constructors. serial, product
		/// and feature stay 0 unless the checksum matches and the format is 14.
		/// </summary>
		private LicenseKey license;
		private bool isValid;		// Not the same as license.isValid!
		uint serial;
		uint feature;
		uint product;
		bool isProductKey;

		/// <summary>
		/// Encode license into 12 bytes
		/// </summary>
		/// <returns>Byte array of 12 element or null</returns>
		public static byte[] EncryptCompanionLicense( CompanionLicense productkey )
		{
			// KeyInBytes hands over the key's own array in its stored, encoded form.
			// DecryptCompanionLicense calls the same RegistryWorker.Encode on the way back.
			byte[]	keyinbytes = productkey.license.KeyInBytes;
			byte[]	result = RegistryWorker.Encode( keyinbytes );
				
			return result;
		}

		public static string EncryptCompanionLicenseAsHexString( CompanionLicense productkey )
		{
			byte[]	key = EncryptCompanionLicense( productkey );

			// A null byte result and a failed hex conversion both come back as null, so callers
			// only test for null.
			if( key == null )
			{
				return null;
			}
			try 
			{
				return RegistryWorker.GetHexadecimalFromBytes( key );
			} 
			catch( Exception )
			{
				return null;
			}
		}

		/// <summary>
		/// Decode a license key from a hexadecimal string
		/// </summary>
		/// <returns>License key or null</returns>
		public static CompanionLicense DecryptCompanionLicense( string encryptedKey )
		{
			byte[]	encryptedkey = RegistryWorker.GetBytesFromHexadecimal( encryptedKey );
			return DecryptCompanionLicense( encryptedkey );
		}

		/// <summary>
		/// Decode a license key from a byte array
		/// </summary>
		/// <param name="encryptedKey">Byte array of 12 elements</param>
		/// <returns>License key or null</returns>
		public static CompanionLicense DecryptCompanionLicense( byte[] encryptedKey )
		{
			// KeyInBytes throws unless the array has exactly 12 elements. A non-null result of any
			// other length therefore ends in an exception, not in null.
			byte[]	decryptedkey = RegistryWorker.Encode( encryptedKey );
				
			if( decryptedkey == null )
			{
				return null;
			}

			LicenseKey key = new LicenseKey();

			key.KeyInBytes = decryptedkey;

			CompanionLicense result = new CompanionLicense( key );

			if( result.IsValid )
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Factory method to create a companion license.
		/// </summary>
		/// <returns>Returns a valid CompanionLicense if successful.
		/// Returns null if data is invalid.</returns>
		public static CompanionLicense CreateCompanionLicense( uint serial, uint product, uint features )
		{
			LicenseKey key = new LicenseKey();

			// CreateCompanionKey throws rather than returning false for serial 0, for serial or
			// product above 0xFFFFFF, and for features above 0x7F.
			if( key.CreateCompanionKey( serial, product, features ) )
			{
				CompanionLicense result = new CompanionLicense( key );

				if( result.IsValid )
				{
					return result;
				}
			}

			return null;
		}

		public static CompanionLicense CreateCompanionProductKey( uint product, uint features )
		{
			LicenseKey key = new LicenseKey();

			if( key.CreateCompanionProductKey(product, features ) )
			{
				CompanionLicense result = new CompanionLicense( key );

				// IsValid alone would also accept a customer key. A product key needs serial 0 and
				// the flag bit as well.
				if( result.IsValid && result.IsProductKey )
				{
					return result;
				}
			}

			return null;
		}


		/// <summary>
		/// <para>Enumeration to denote the feature flags for the Companion license type.</para>
		/// </summary>
		public enum CompanionLicenseType
		{
			/// <summary>
			/// Key is a demo key
			/// </summary>
			DEMO = 1,
		}

		internal CompanionLicense( LicenseKey key )
		{
			license = key;
			// ParseCompanionKey throws when the key has no value, as with a fresh LicenseKey.
			// Construction then fails instead of giving an invalid instance.
			isValid = license.ParseCompanionKey( ref serial, ref product, ref feature, ref isProductKey );

		}

		public CompanionLicense( string key )
		{
			// If the string cannot be converted, the key has no value and the parse call throws.
			license = new LicenseKey( key );
			isValid = license.ParseCompanionKey( ref serial, ref product, ref feature, ref isProductKey );
		}

		public CompanionLicense( uint v0, uint v1, uint v2 )
		{
			license = new LicenseKey( v0, v1, v2 );
			isValid = license.ParseCompanionKey( ref serial, ref product, ref feature, ref isProductKey );
		}


		public CompanionLicense CreateValidCustomerKey( uint serial )
		{
			LicenseKey	newkey = new LicenseKey();

			// Uses this key's product and feature with a new serial. The serial must be 1 to
			// 0xFFFFFF, or CreateCompanionKey throws.
			if( newkey.CreateCompanionKey( serial, product, feature ) )
			{
				return new CompanionLicense( newkey );
			}
			return null;
		}

		public void GetDWords( ref uint v0, ref uint v1, ref uint v2 )
		{
			license.GetDWords( ref v0, ref v1, ref v2 );
		}

		/// <summary>
		/// Returns true if this object contains a valid companion key
		/// </summary>
		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		public bool IsProductKey
		{
			get
			{
				// For invalid keys this returns false, whereas Serial, Product and Features throw.
				if( !isValid )
				{
					return false;
				}

				return isProductKey;
			}
		}

		/// <summary>
		/// Check if two keys are from the same product
		/// </summary>
		public bool BelongsToSameProduct( CompanionLicense l )
		{
			// Validity is not checked here, and a key that failed to parse has product 0.
			return this.product == l.product;
		}

		/// <summary>
		/// Returns true if this key contains a key for the demo program
		/// </summary>
		public bool IsDemoKey
		{
			get
			{
				if( ! isValid )
				{
					return false;
				}

				if( ( feature & (uint) CompanionLicenseType.DEMO ) != 0 )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Get the serial number of the device
		/// </summary>
		public uint Serial
		{
			get
			{
				if( !IsValid ) 
				{
					throw new Exception( "License is invalid!" );
				}
	
				return serial;
			}
		}

		public uint Product
		{
			get
			{
				if( !IsValid )
				{
					throw new Exception( "License is invalid!" );
				}

				return product;
			}
		}

		public uint Features
		{
			get
			{
				if( !IsValid )
				{
					throw new Exception( "License is invalid!" );
				}
				return feature;
			}
		}

		/// <summary>
		/// Check if a given feature is supported by the license key
		/// </summary>
		public bool HasFeature( CompanionLicenseType type )
		{
			// Unlike IsDemoKey, this does not check validity. feature is 0 when parsing failed.
			return ( ( feature & (uint) type ) != 0 );
		}

		/// <summary>
		/// Compares two keys for equality
		/// </summary>
		public static bool operator==( CompanionLicense l1, CompanionLicense l2 )
		{
			// Reference identity is tested first, so an instance equals itself here even when
			// invalid, while Equals would return false.
			if( object.ReferenceEquals( l1, l2 ) )
			{
				return true;
			}

			if( ((object)l1 == null) || ((object)l2 == null) )
			{
				return false;
			}

			return l1.Equals( l2 );
		}

		public static bool operator!=( CompanionLicense l1, CompanionLicense l2 )
		{
			return !( l1 == l2 );
		}

		public override string ToString()
		{
			return license.ToString();
		}

		public override bool Equals(object obj)
		{
			if( obj == null )
			{
				return false;
			}

			CompanionLicense	l;

			l = obj as CompanionLicense;

			if( (object)l == null )
			{
				return false;
			}

			if( (! isValid) || (! l.isValid) )
			{
				return false;
			}

			// Compares the 12 stored bytes, which are the encoded form.
			return ( license == l.license );
		}

		public bool Equals( CompanionLicense obj )
		{
			// If parameter is null, return false.
			if ((object) obj == null)
			{
				return false;
			}

			if( (! isValid) || (! obj.isValid ) )
			{
				return false;
			}

			return ( license == obj.license );
		}

		public override int GetHashCode()
		{
			// Equal licenses are both valid and share key bytes, so their sums match.
			return license.GetHashCode() + isValid.GetHashCode();
		}
	}

}
