/*
 * Holds a 12-byte license key as three little-endian 32-bit words, and builds and checks two key
 * layouts over it. The bytes are kept in encoded form: each Create method packs the fields, writes
 * a checksum word and calls Encode. Each Parse method, and IsCompanionKey, calls Decode, verifies
 * the checksum, reads the fields and calls Encode again before returning. The checksum word equals
 * word0 XOR word1 XOR (low 16 bits × 37717), and the low nibble of byte 0 selects the layout.
 */
using System;

namespace PelviNex
{
	/// <summary>
	/// Summary description for LicenseKey.
	/// </summary>
	// ! Don't make this class public as changes to the key are not checked for validity
	// Make available only through robust classes!!
	//
	internal class LicenseKey
	{
		/// <summary>
		/// Every byte, word and dword setter sets this, as do KeyInBytes and a KeyString conversion
		/// that yields an array; the Parse methods refuse to run without it.
		/// </summary>
		bool hasValue;
		byte[] key = new byte[12];

		public LicenseKey()
		{
			hasValue = false;
			for( int i = 0; i < 12; i++ )
			{
				key[i] = 0;
			}
		}

		public LicenseKey( string k )
		{
			this.KeyString = k;
		}

		public LicenseKey( uint v0, uint v1, uint v2 )
		{
			SetDWord( 0, v0 );
			SetDWord( 1, v1 );
			SetDWord( 2, v2 );
		}

		public override string ToString()
		{
			return this.KeyString;
		}

		/// <summary>
		/// Hands out and stores the array itself, so changes made through it alter this key; the
		/// setter rejects any length other than 12.
		/// </summary>
		internal byte[] KeyInBytes
		{
			get
			{
				return key;
			}
			set
			{
				if( value.Length != 12 )
				{
					throw new Exception( "KeyInBytes: Wrong array size!" );
				}
				key = value;
				hasValue = true;
			}
		}


		/// <summary>
		/// Equality depends only on the 12 stored bytes, compared in encoded form; hasValue is
		/// ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			LicenseKey l;

			l = obj as LicenseKey;
			if( (object)l == null )
			{
				return false;
			}

			for( int i = 0; i < 12; i++ )
			{
				if( this.key[i] != l.key[i] )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Folds the length and every byte into a running value (start 17, multiplier 59), so keys
		/// equal under Equals hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int result = 17;
			int prime = 59;
			result = result * prime + key.Length;
			for( int i = 0; i < key.Length; i++ )
			{
				result = result * prime + key[i];
			}

			return result;
		}

		public static bool operator==( LicenseKey l1, LicenseKey l2 )
		{
			if( object.ReferenceEquals( l1, l2 ) )
			{
				return true;
			}

			if( ((object)l1 == null) || ((object)l2 == null) )
			{
				return false;
			}

			return l1.Equals((object) l2);
		}

		public static bool operator!=( LicenseKey l1, LicenseKey l2 )
		{
			return !( l1 == l2 );
		}

		/// <summary>
		/// Little-endian: bytes 0E 05 00 00 in word 0 read as 0x0000050E. Out-of-range indexes read
		/// as 0, and the setters below silently ignore them.
		/// </summary>
		private uint GetDWord( int n )
		{
			if( n < 0 || n > 2 )
			{
				return 0;
			}
			
			uint result = (uint)((key[n*4+3] << 24) + (key[n*4+2] << 16) + (key[n*4+1] << 8) + key[n*4]);

			return result;
		}

		private void SetDWord( int n, uint v )
		{
			if( n < 0 || n > 2 )
			{
				return;
			}

			key[n*4  ] = (byte)(v & 0xFF);
			key[n*4+1] = (byte)((v >> 8) & 0xFF);
			key[n*4+2] = (byte)((v >> 16) & 0xFF);
			key[n*4+3] = (byte)((v >> 24) & 0xFF);

			hasValue = true;
		}

		private byte GetByte( int n )
		{
			if( n < 0 || n > 11 )
			{
				return 0;
			}
			return key[n];
		}

		private void SetByte( int n, byte v )
		{
			if( n < 0 || n > 11 )
			{
				return;
			}
			key[n] = v;
			hasValue = true;
		}

		private ushort GetWord( int n )
		{
			if( n < 0 || n > 5 )
			{
				return 0;
			}
			return (ushort)((key[n*2+1]<<8) + key[n*2]);
		}

		private void SetWord( int n, short v )
		{
			if( n < 0 || n > 5)
			{
				return;
			}
			key[n*2] = (byte)(v & 0xFF);
			key[n*2+1] = (byte)((v>>8) & 0xFF);
			hasValue = true;
		}

		public void GetDWords( ref uint v0, ref uint v1, ref uint v2 )
		{
			v0 = GetDWord( 0 );
			v1 = GetDWord( 1 );
			v2 = GetDWord( 2 );
		}

		/// <summary>
		/// XOR with a fixed mask per word; applying it twice restores the bytes, which is why
		/// Decode repeats the same steps and parsing can decode in place and re-encode afterwards.
		/// </summary>
		public void Encode()
		{		
			SetDWord( 0, GetDWord( 0 ) ^ 0x0229F089 ); // 36302985
			SetDWord( 1, GetDWord( 1 ) ^ 0x617903AF ); // 1635320751
			SetDWord( 2, GetDWord( 2 ) ^ 0xB2FEF4A2 ); // 3003053218
		}

		public void Decode()
		{		
			SetDWord( 0, GetDWord( 0 ) ^ 0x0229F089 ); // 36302985
			SetDWord( 1, GetDWord( 1 ) ^ 0x617903AF ); // 1635320751
			SetDWord( 2, GetDWord( 2 ) ^ 0xB2FEF4A2 ); // 3003053218
		}

		/// <summary>
		/// Serial goes in the top three bytes of word 0 and version in byte 0, whose low nibble is
		/// the format the parser checks. A serial above 0x00FFFFFF returns false because shifting
		/// left by 8 would lose its top bits.
		/// </summary>
		public bool CreateMM2GoKey( uint serial, uint features, byte version )
		{
			if( serial > 0x00FFFFFF ) // Maximum of 16,777,215
			{
				return false;
			}

			SetDWord( 0, serial << 8 );
			SetByte( 0, version );
			SetDWord( 1, features );			// Feature bits
			uint checksum = features;				// Features with checksum
			// Multiplication binds tighter than XOR, so this is word0 XOR (low word × 37717),
			// matching the parser's test.
			checksum ^= GetDWord( 0 ) ^ GetWord( 0 ) * 37717u; // 0x9355
			SetDWord( 2, checksum );
			Encode();
			hasValue = true;
			return true;
		}
		/// <summary>
		/// Format 0 yields serial and features. Format 15 fills both outputs yet reports false.
		/// Other formats, or a failed checksum, report false with zero outputs.
		/// </summary>
		public bool ParseMM2GoKey( ref uint serial, ref uint features )
		{
			if( ! hasValue )
			{
				return false;
			}
			bool	result = false;
			serial = 0;
			features = 0;

			Decode();
			uint checksum = GetDWord( 2 );

			if( checksum == ((GetDWord( 0 ) ^ GetDWord( 1 )) ^ ( GetWord( 0 ) * 37717u )) )
			{
				result = true;
				int format = GetByte( 0 ) & 0x0F;
				uint v = 0;

				switch( format )
				{
					case 0 :
						v = GetDWord( 0 );
						serial = v >> 8;			// Serial number
						features = GetDWord( 1 );
						break;
					case 0x0F : // 15
						// Forbidden/reserved keys go here
						v = GetDWord( 0 );
						serial = v >> 8;			// Serial number
						features = GetDWord( 1 );
						result = false;
						break;
					default :
						result = false;
						break;
				}
			}
			// Re-encode so the stored bytes stay encoded whatever the outcome.
			Encode();
			return result;
		}

		/// <summary>
		/// Serial bytes stay zero and product fills the top three bytes of word 1. Byte 4 holds the
		/// features shifted left one bit with bit 0 set as the product-key flag, so features 2
		/// become 5. Out-of-range input throws rather than returning false.
		/// </summary>
		public bool CreateCompanionProductKey( uint product, uint features )
		{
			if( product > 0x00FFFFFF ) // Maximum of 16,777,215
			{
				throw new Exception( "Product serial exceeds the maximum value!" );
			}

			if( features > 0x7F ) // Maximum 127
			{
				throw new Exception( "Features exceeds the maximum value!" );
			}
			features <<= 1;
			// 0x01 is product key flag
			features |= 0x01;

			SetDWord( 0, 0 );
			SetByte( 0, 14 );
			SetDWord( 1, product << 8 );
			SetByte( 4, (byte) features );

			uint checksum = GetDWord( 1 );			// Features with checksum
			checksum ^= GetDWord( 0 ) ^ GetWord( 0 ) * 37717u; // 0x9355
			SetDWord( 2, checksum );
			Encode();
			hasValue = true;
			return true;
		}

		/// <summary>
		/// Example: serial 5, product 3 and features 2 give word0 0x0000050E and word1 0x00000304
		/// before the checksum and Encode; bit 0 of byte 4 stays clear.
		/// </summary>
		public bool CreateCompanionKey( uint serial, uint product, uint features )
		{
			if( serial > 0x00FFFFFF ) // Maximum of 16,777,215
			{
				throw new Exception( "Serial exceeds the maximum value!" );
			}

			if( serial == 0 )
			{
				throw new Exception( "Serial of 0 is reserved for the product key!" );
			}

			if( product > 0x00FFFFFF ) // Maximum of 16,777,215
			{
				throw new Exception( "Product serial exceeds the maximum value!" );
			}

			if( features > 0x7F ) // Maximum 127
			{
				throw new Exception( "Features exceeds the maximum value!" );
			}
			features <<= 1;

			SetDWord( 0, serial << 8 );
			SetByte( 0, 14 );
			SetDWord( 1, product << 8 );
			SetByte( 4, (byte) features );

			uint checksum = GetDWord( 1 );			// Features with checksum
			checksum ^= GetDWord( 0 ) ^ GetWord( 0 ) * 37717u; // 0x9355
			SetDWord( 2, checksum );
			Encode();
			hasValue = true;
			return true;
		}

		/// <summary>
		/// Tracing that example: format 0x0E &amp; 0x0F = 14, serial 0x50E &gt;&gt; 8 = 5, byte 4
		/// is 4 so the flag is clear and features become 2, and product 0x304 &gt;&gt; 8 = 3. The
		/// flag counts only when the serial is also 0.
		/// </summary>
		public bool ParseCompanionKey( ref uint serial, ref uint product, ref uint features, ref bool productKey )
		{
			if( ! hasValue )
			{
				throw new Exception( "Licensekey has no values!" );
			}

			bool	result = false;
			serial = 0;
			features = 0;
			productKey = false;
			product = 0;
	
			Decode();
			uint checksum = GetDWord( 2 );

			if( checksum == ((GetDWord( 0 ) ^ GetDWord( 1 )) ^ ( GetWord( 0 ) * 37717u )) )
			{
				int format = GetByte( 0 ) & 0x0F;

				switch( format )
				{
					case 14 :

						uint v;
						v = GetDWord( 0 );
						serial = v >> 8;			// Serial number
						v = GetDWord( 1 );
						features = v & 0xFF;
						if( ( ( features & 0x01 ) != 0 ) && ( serial == 0 )  )
						{
							productKey = true;
						}
						else
						{
							productKey = false;
						}

						features = features >> 1; // Strip the product key flag

						product = v >> 8;		// Product serial number
						result = true;
						break;
					default :
						result = false;
						break;
				}
			}
			else
			{
				result = false;
			}
			Encode();
			return result; 
		}

		public bool IsCompanionKey
		{
			get
			{
				if( ! hasValue )
				{
					throw new Exception( "Licensekey has no values!" );
				}
	
				bool result = false;

				// Runs only the checksum and format-14 tests of ParseCompanionKey, restoring the
				// encoded bytes before returning.
				Decode();
				uint checksum = GetDWord( 2 );

				if( checksum == ((GetDWord( 0 ) ^ GetDWord( 1 )) ^ ( GetWord( 0 ) * 37717u )) )
				{
					int format = GetByte( 0 ) & 0x0F;

					if( format == 14 )
					{
						result = true;
					}
				}
				Encode();
				return result;
			}
		}
		/// <summary>
		/// The getter throws until bytes are present; both directions go through RegistryWorker's
		/// license hexadecimal helpers.
		/// </summary>
		public string KeyString
		{
			get
			{
				if( ! hasValue )
				{
					throw new Exception( "Key has no values!" );
				}
				return RegistryWorker.GetLicenseHexadecimalStringFromBytes( key );
			}
			set
			{ 
				key = RegistryWorker.GetBytesFromLicenseHexadecimalString( value );
				if( key != null )
				{
					hasValue = true;
				}
			}
		}
	}
}
