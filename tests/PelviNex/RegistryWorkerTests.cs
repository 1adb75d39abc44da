/*
 * Tests RegistryWorker's licence key list, single registry values, the hidden key file and the hex
 * conversions, with the registry kept in a temporary folder. xUnit makes a new instance for each
 * test, so the constructor runs before each one, sets up the registry and resets the static
 * location and value name that tests change. Because these settings are static and shared by every
 * test, a test that changes one, such as Betatest, restores it in a finally block.
 */
using System;
using System.IO;
using PelviNex;
using Xunit;

namespace Tests.PelviNex
{
	public class RegistryWorkerTests
	{
		private const string Location = @"Software\ElneRel\Test";

		public RegistryWorkerTests()
		{
			// Use has an empty body; calling it makes TestRegistry's static field initialise,
			// which sets MONO_REGISTRY_PATH, and only the first call in the process does that.
			TestRegistry.Use();
			RegistryWorker.LicenseKeyLocation = Location;
			RegistryWorker.LicenseKeyValueName = "LicenseKeys";
		}

		[Fact]
		public void KeysAreStoredAsAnUpperCaseList()
		{
			// Two keys in one comma-separated string; the read-back is expected as an array in
			// upper case, so the trailing a becomes A.
			RegistryWorker.WriteLicenseKeyToRegistry("abcd-0001-0002-0003-0004-0005,ABCD-0006-0007-0008-0009-000a");
			Assert.Equal(new[] { "ABCD-0001-0002-0003-0004-0005", "ABCD-0006-0007-0008-0009-000A" }, RegistryWorker.ReadLicenseKeysFromRegistry());

			// An empty string is expected to leave nothing, so the read gives null rather than an
			// empty array.
			RegistryWorker.WriteLicenseKeyToRegistry("");
			Assert.Null(RegistryWorker.ReadLicenseKeysFromRegistry());
		}

		[Fact]
		public void KeysNeedTheirLocationAndValueName()
		{
			RegistryWorker.LicenseKeyValueName = null;
			Exception written = Assert.Throws<Exception>(() => RegistryWorker.WriteLicenseKeyToRegistry("ABCD-0001-0002-0003-0004-0005"));
			// The expected message comes from the resource class itself, so the check does not
			// depend on the wording or the culture.
			Assert.Equal(global::PelviNex.Languages.RegistryWorker._LicenseKeyLocation_or_LicenseKeyValueName_is_no_set, written.Message);
			RegistryWorker.LicenseKeyValueName = "LicenseKeys";
			RegistryWorker.LicenseKeyLocation = null;
			Assert.Throws<Exception>(() => RegistryWorker.ReadLicenseKeysFromRegistry());
		}

		[Fact]
		public void BetatestDropsTheBetaKey()
		{
			RegistryWorker.Betatest = true;
			try
			{
				// The beta key is passed in lower case, so the test expects it dropped even when
				// its case differs from MM2Go3BetatestKey.
				RegistryWorker.WriteLicenseKeyToRegistry("ABCD-0001-0002-0003-0004-0005," + RegistryWorker.MM2Go3BetatestKey.ToLower());
				Assert.Equal(new[] { "ABCD-0001-0002-0003-0004-0005" }, RegistryWorker.ReadLicenseKeysFromRegistry());
			}
			finally
			{
				RegistryWorker.Betatest = false;
			}
		}

		[Fact]
		public void SingleValuesAreWrittenAndRead()
		{
			RegistryWorker.WriteRegistryKey(Location, "datadir", @"\Storage Card\Data");
			Assert.Equal(@"\Storage Card\Data", RegistryWorker.ReadRegistryKey(Location, "datadir"));
			// Both a missing value and a missing subkey are expected to give null rather than
			// throw.
			Assert.Null(RegistryWorker.ReadRegistryKey(Location, "missing"));
			Assert.Null(RegistryWorker.ReadRegistryKey(Location + @"\Missing", "datadir"));
		}

		[Fact]
		public void KeyListsSplitAndJoin()
		{
			// Splitting drops the leading empty entry but keeps the inner one: ",A,,B" gives A,
			// empty, B. Joining those three gives "A,,B", and joining an empty array gives null.
			Assert.Equal(new[] { "A", "", "B" }, RegistryWorker.GetStringArrayFromKeyString(",A,,B"));
			Assert.Equal("A,,B", RegistryWorker.GetStringFromKeyArray(new[] { "A", "", "B" }));
			Assert.Null(RegistryWorker.GetStringFromKeyArray(new string[0]));
		}

		// Twelve bytes that no licence check accepts.
		private static readonly byte[] Bytes = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0xBC, 0xFF };

		[Fact]
		public void TheHiddenKeyFileGivesBackItsTwelveBytes()
		{
			Assert.Null(CompanionLicense.DecryptCompanionLicense(Bytes));
			string folder = Path.Combine(Path.GetTempPath(), "product-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);

			// The file is expected as product.bin in the given folder, 14 bytes long for the 12
			// written.
			Assert.True(RegistryWorker.WriteHiddenKeyInBinaryFile(folder, Bytes));
			Assert.Equal(14, new FileInfo(Path.Combine(folder, "product.bin")).Length);
			Assert.Equal(Bytes, RegistryWorker.ReadHiddenKeyFromBinaryFile(folder));
			Assert.Equal("0102030405060708090ABCFF", RegistryWorker.ReadHiddenKeyFromBinaryFileAsString(folder));

			// A folder that does not exist is expected to make the read throw, not return null.
			Assert.Throws<Exception>(() => RegistryWorker.ReadHiddenKeyFromBinaryFileAsString(Path.Combine(folder, "missing")));
		}

		[Fact]
		public void HexFormsRoundTripAndRefuseBadInput()
		{
			// Parsing ignores case, since the lower-cased string gives the same twelve bytes back;
			// a bad digit gives null, while a string too short for twelve bytes throws.
			Assert.Equal(Bytes, RegistryWorker.GetBytesFromHexadecimal(RegistryWorker.GetHexadecimalFromBytes(Bytes).ToLower()));
			Assert.Null(RegistryWorker.GetBytesFromHexadecimal("0102030405060708090ABCFG"));
			Assert.Throws<Exception>(() => RegistryWorker.GetBytesFromHexadecimal("0102"));

			string grouped = RegistryWorker.GetLicenseHexadecimalStringFromBytes(Bytes);
			// Each group holds two bytes as four hex digits, so twelve bytes make six groups
			// joined by dashes.
			Assert.Equal("0102-0304-0506-0708-090A-BCFF", grouped);
			Assert.Equal(Bytes, RegistryWorker.GetBytesFromLicenseHexadecimalString(grouped.ToLower()));
			Assert.Null(RegistryWorker.GetBytesFromLicenseHexadecimalString("0102-0304-0506-0708-090A-BCFG"));
			// A dash out of place, here leaving a five-digit group, gives null like a bad digit,
			// while a string of only two groups throws.
			Assert.Null(RegistryWorker.GetBytesFromLicenseHexadecimalString("0102-0304-0506-0708-090ABBCFF"));
			Assert.Throws<Exception>(() => RegistryWorker.GetBytesFromLicenseHexadecimalString("0102-0304"));
		}
	}
}
