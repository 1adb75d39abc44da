/*
 * Tests CoordManager by converting a geographic point into a target system, checking the result to
 * within 0.01, then converting back to within 1e-6 degrees. A second test uses the overload
 * without zones, so the zone must be read from the coordinate itself.
 */
using ElneRel.CoordLib;
using Xunit;

namespace Tests.ZalsaRio
{
	public class CoordManagerTests
	{
		private readonly CoordManager manager = CoordManager.getInstance();

		// Expected values from PROJ's cs2cs with the same definitions (UTM 32N, DHDN GK zone 3,
		// LUREF, EPSG 3395).
		[Theory]
		[InlineData(CoordSys.kUTM, 32, 9.0, 48.0, 32500000.0, 5316300.224)]
		[InlineData(CoordSys.kGK, 3, 9.0, 48.0, 3500076.377, 5317987.360)]
		[InlineData(CoordSys.kLuRef, 0, 6.13, 49.61, 77244.697, 75041.870)]
		[InlineData(CoordSys.kMercatorWGS84Meter, 0, 9.0, 48.0, 1001875.417, 6075085.090)]
		[InlineData(CoordSys.kMercatorWGS84, 0, 9.0, 48.0, 9.0, 54.573418)]
		public void KnownPointAndRoundTrip(CoordSys cs, int zone, double lon, double lat, double x, double y)
		{
			CoordPoint p = manager.convert(new CoordPoint(lon, lat), CoordSys.kGeographical, 0, cs, zone);
			Assert.True(p.Valid);
			Assert.Equal(x, p.X, 1e-2);
			Assert.Equal(y, p.Y, 1e-2);

			CoordPoint back = manager.convert(p, cs, zone, CoordSys.kGeographical, 0);
			Assert.True(back.Valid);
			Assert.Equal(lon, back.X, 1e-6);
			Assert.Equal(lat, back.Y, 1e-6);
		}

		[Fact]
		public void ZoneComesFromTheEastingsPrefix()
		{
			CoordPoint geo = manager.convert(new CoordPoint(3500076.377, 5317987.360), CoordSys.kGK, CoordSys.kGeographical);
			Assert.True(geo.Valid);
			Assert.Equal(9.0, geo.X, 1e-6);
			Assert.Equal(48.0, geo.Y, 1e-6);

			// This easting has no zone digits in front of 500000, so no zone can be read and the
			// result is expected to be invalid.
			Assert.False(manager.convert(new CoordPoint(500000.0, 5316300.224), CoordSys.kUTM, CoordSys.kGeographical).Valid);
		}
	}
}
