using System;

namespace PelviNex
{
	/// <summary>
	/// Represents a MM2Go license key
	/// These come in two variations:
	/// 1) XXXXXXXchsssssssssssssssssss with s = serial, ch = checksum, c = format
	/// 2) XXXXXXXcccccccsssssssssssssss with s = serial, c = crc byte
	/// </summary>
	public class MM2GoLicense
	{
		/// <summary>
		/// Set once by ParseMM2GoKey in each constructor. serial and feature are 0 after a checksum
		/// or format failure, but a reserved format-15 key keeps its parsed values.
		/// </summary>
		private LicenseKey	license;
		private bool 		isValid;		// Not the same as license.isValid!
		private uint 		serial;
		private uint 		feature;

		public static MM2GoLicense CreateMM2GoLicense( uint serial, uint features )
		{
			LicenseKey key = new LicenseKey();
			// Version 0 is used because ParseMM2GoKey accepts only format 0. A serial above
			// 0xFFFFFF makes CreateMM2GoKey return false, and null is returned here.
			if( key.CreateMM2GoKey( serial, features, (byte) 0 ) )
			{
				MM2GoLicense result = new MM2GoLicense( key );
				if( result.IsValid )
				{
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Enumeration to denote the feature flags for the MM2Go license type.
		/// </summary>
		public enum MM2GoLicenseType
		{
			/// <summary>
			/// The license is a regular MM2Go V2 light key
			/// </summary>
			MM2GO_V1 = 0x01,
			/// <summary>
			/// The license is a demo key
			/// </summary>
			DEMO = 0x02,
			/// <summary>
			/// The license is a regular MM2Go V2 key
			/// </summary>
			MM2GO_V2 = 0x04,
			/// <summary>
			/// The license is an GALTAFEN key
			/// </summary>
			GALTAFEN = 0x08,
			/// <summary>
			/// The license is a regular MM2Go V3 key
			/// </summary>
			MM2GO_V3 = 0x10,

		}

		internal MM2GoLicense( LicenseKey key )
		{
			license = key;
			// ParseMM2GoKey returns false instead of throwing for a key without value. An
			// unconvertible string therefore gives an invalid instance, not an exception.
			isValid = license.ParseMM2GoKey( ref serial, ref feature );
		}

		public MM2GoLicense( string key )
		{
			license = new LicenseKey( key );
			isValid = license.ParseMM2GoKey( ref serial, ref feature );
		}

		public MM2GoLicense( uint v0, uint v1, uint v2 )
		{
			license = new LicenseKey( v0, v1, v2 );
			isValid = license.ParseMM2GoKey( ref serial, ref feature );
		}

		public void GetDWords( ref uint v0, ref uint v1, ref uint v2 )
		{
			license.GetDWords( ref v0, ref v1, ref v2 );
		}

		/// <summary>
		/// Returns true if this object contains a valid MM2 Go key
		/// </summary>
		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		/// <summary>
		/// Returns true if this key is a demo MM2Go key
		/// </summary>
		public bool IsDemoKey
		{
			get
			{
				if( ! isValid )
				{
					return false;
				}

				if( ( feature & (uint) MM2GoLicenseType.DEMO ) != 0 )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true if this key contains a full MM2Go 2 key
		/// </summary>
		public bool IsMM2Go2Key
		{
			get
			{
				if( ! isValid )
				{
					return false;
				}

				// Each property tests one bit, so one key can report several versions at once.
				if( ( feature & (uint) MM2GoLicenseType.MM2GO_V2 ) != 0 )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true if this key contains a valid MM2Go 3 key
		/// </summary>
		public bool IsMM2Go3Key
		{
			get
			{
				if( ! isValid )
				{
					return false;
				}

				if( ( feature & (uint) MM2GoLicenseType.MM2GO_V3 ) != 0 )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true if this key contains a key for the MM2Go 1 program
		/// </summary>
		public bool IsMM2Go1Key
		{
			get
			{
				if( ! isValid )
				{
					return false;
				}

				if( ( feature & (uint) MM2GoLicenseType.MM2GO_V1 ) != 0 )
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
				// Throws for invalid keys, while the Is...Key properties return false.
				if( !IsValid ) 
				{
					throw new Exception( "License is invalid!" );
				}
	
				return serial;
			}
		}
		/// <summary>
		/// Check if a given feature is supported by the license key
		/// </summary>
		public bool HasFeature( MM2GoLicenseType type )
		{
			// Unlike the properties, this does not check validity. A reserved format-15 key still
			// reports its parsed bits here although IsValid is false.
			return ( ( feature & (uint) type ) != 0 );
		}

		/// <summary>
		/// Compares two keys for equality
		/// </summary>
		public static bool operator==( MM2GoLicense l1, MM2GoLicense l2 )
		{
			// Reference identity comes first, so an instance equals itself here even when invalid.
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

		public static bool operator!=( MM2GoLicense l1, MM2GoLicense l2 )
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

			MM2GoLicense	l;

			l = obj as MM2GoLicense;

			if( (object)l == null )
			{
				return false;
			}

			if( (! isValid) || (! l.isValid) )
			{
				return false;
			}

			// Only the encoded key bytes are compared, not serial and features separately.
			return ( license == l.license );
		}

		public bool Equals( MM2GoLicense obj )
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
			return license.GetHashCode() + isValid.GetHashCode();
		}
	}
}
