/*
 * Checks that one key string failing the checksum is refused by CompanionLicense and MM2GoLicense:
 * no flag is set, Serial throws and ToString gives the string back. The decryption is expected to
 * return null for the key's bytes, for a plain hex string and for an eleven-byte array. A
 * character that is no hex digit throws in CompanionLicense but only leaves an MM2GoLicense
 * invalid.
 */
using System;
using PelviNex;
using Xunit;

namespace Tests.PelviNex
{
	public class LicenseTests
	{
		// Fails the checksum: no key that a check accepts is used here.
		private const string Refused = "1234-5678-9ABC-DEF0-1234-5678";

		[Fact]
		public void AKeyThatFailsTheChecksumIsNotACompanionKey()
		{
			CompanionLicense key = new CompanionLicense(Refused);
			Assert.False(key.IsValid);
			Assert.False(key.IsDemoKey);
			Assert.False(key.IsProductKey);
			Assert.Throws<Exception>(() => key.Serial);
			// Two refused keys from the same string are expected not to compare equal with ==.
			Assert.False(key == new CompanionLicense(Refused));
			Assert.Equal(Refused, key.ToString());

			Assert.Null(CompanionLicense.DecryptCompanionLicense(RegistryWorker.GetBytesFromLicenseHexadecimalString(Refused)));
			Assert.Null(CompanionLicense.DecryptCompanionLicense("123456789ABCDEF012345678"));
			Assert.Null(CompanionLicense.DecryptCompanionLicense(new byte[11]));

			// A key with a character that is no hex digit throws, which EnterLicenseKey reports.
			Assert.Throws<Exception>(() => new CompanionLicense("1234-5678-9ABC-DEF0-1234-567G"));
		}

		[Fact]
		public void AKeyThatFailsTheChecksumIsNotAnMM2GoKey()
		{
			MM2GoLicense key = new MM2GoLicense(Refused);
			Assert.False(key.IsValid);
			Assert.False(key.IsDemoKey);
			Assert.False(key.IsMM2Go1Key || key.IsMM2Go2Key || key.IsMM2Go3Key);
			Assert.Throws<Exception>(() => key.Serial);
			Assert.False(new MM2GoLicense("1234-5678-9ABC-DEF0-1234-567G").IsValid);
		}
	}
}
