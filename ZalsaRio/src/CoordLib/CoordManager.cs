using System;
using System.Globalization;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace ElneRel.CoordLib
{
	/// <summary>
	/// Converts points between the systems of CoordSys. Geographic points are WGS84 longitude (X)
	/// and latitude (Y) in decimal degrees. GK and UTM eastings carry their zone in front:
	/// zone * 1,000,000 + easting. The projections and datum shifts are done by ProjNET.
	/// </summary>
	public class CoordManager
	{
		private static CoordManager instance;

		// Metres of Mercator per degree of arc on the WGS84 equator; kMercatorWGS84 gives both axes
		// in these degrees, so its X is the longitude.
		private const double MetersPerDegree = 6378137 * Math.PI / 180;

		private const string Geographic = "GEOGCS[\"{0}\",DATUM[\"{0}\",SPHEROID[\"{0}\",{1},{2}],TOWGS84[{3}]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
		private const string Projected = "PROJCS[\"{0}\",{1},PROJECTION[\"{2}\"],PARAMETER[\"latitude_of_origin\",{3}],PARAMETER[\"central_meridian\",{4}],PARAMETER[\"scale_factor\",{5}],PARAMETER[\"false_easting\",{6}],PARAMETER[\"false_northing\",{7}],UNIT[\"metre\",1]]";

		private static readonly string Wgs84 = Wkt(Geographic, "WGS84", 6378137, 298.257223563, "0,0,0,0,0,0,0");
		private static readonly string Dhdn = Wkt(Geographic, "DHDN", 6377397.155, 299.1528128, "598.1,73.7,418.2,0.202,0.045,-2.455,6.7");
		private static readonly string Luref = Wkt(Geographic, "LUREF", 6378388, 297, "-189.681,18.3463,-42.7695,-0.33746,-3.09264,2.53861,0.4598");

		private CoordinateSystemFactory systemFactory = new CoordinateSystemFactory();
		private CoordinateTransformationFactory transformationFactory = new CoordinateTransformationFactory();

		private CoordManager()
		{
		}

		public static CoordManager getInstance()
		{
			if (instance == null)
				instance = new CoordManager();

			return instance;
		}

		/// <summary>
		/// Returns the point in toCS and toZone, Valid where it converted. Zones count for GK and
		/// UTM only.
		/// </summary>
		public CoordPoint convert(CoordPoint point, CoordSys fromCS, int fromZone, CoordSys toCS, int toZone)
		{
			string from = Definition(fromCS, fromZone);
			string to = Definition(toCS, toZone);
			if (from == null || to == null)
				return new CoordPoint(point.X, point.Y, false);

			double[] xy = { point.X, point.Y };
			if (fromCS == CoordSys.kMercatorWGS84)
				xy = new double[] { xy[0] * MetersPerDegree, xy[1] * MetersPerDegree };

			try
			{
				xy = transformationFactory.CreateFromCoordinateSystems(systemFactory.CreateFromWkt(from), systemFactory.CreateFromWkt(to)).MathTransform.Transform(xy);
			}
			catch (Exception)
			{
				return new CoordPoint(point.X, point.Y, false);
			}

			if (toCS == CoordSys.kMercatorWGS84)
				xy = new double[] { xy[0] / MetersPerDegree, xy[1] / MetersPerDegree };

			bool valid = !double.IsNaN(xy[0]) && !double.IsInfinity(xy[0]) && !double.IsNaN(xy[1]) && !double.IsInfinity(xy[1]);
			return new CoordPoint(xy[0], xy[1], valid);
		}

		/// <summary>
		/// As above, with a GK or UTM source zone read from the easting's prefix.
		/// </summary>
		public CoordPoint convert(CoordPoint point, CoordSys fromCS, CoordSys toCS)
		{
			return convert(point, fromCS, (int)Math.Floor(point.X / 1000000), toCS, 0);
		}

		/// <summary>
		/// The WKT of a system, or null for a GK or UTM zone that does not exist.
		/// </summary>
		private static string Definition(CoordSys cs, int zone)
		{
			switch (cs)
			{
				case CoordSys.kGeographical:
					return Wgs84;
				case CoordSys.kGK:
					if (zone < 1 || zone > 60)
						return null;
					return Wkt(Projected, "GK", Dhdn, "Transverse_Mercator", 0, 3 * zone, 1, zone * 1000000 + 500000, 0);
				case CoordSys.kUTM:
					if (zone < 1 || zone > 60)
						return null;
					return Wkt(Projected, "UTM", Wgs84, "Transverse_Mercator", 0, 6 * zone - 183, 0.9996, zone * 1000000 + 500000, 0);
				case CoordSys.kLuRef:
					return Wkt(Projected, "LUREF", Luref, "Transverse_Mercator", 49 + 50 / 60.0, 6 + 10 / 60.0, 1, 80000, 100000);
				default:
					return Wkt(Projected, "Mercator", Wgs84, "Mercator_1SP", 0, 0, 1, 0, 0);
			}
		}

		private static string Wkt(string format, params object[] values)
		{
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}
	}
}
