namespace ElneRel.CoordLib
{
	/// <summary>
	/// The coordinate systems that CoordManager converts between.
	/// </summary>
	public enum CoordSys
	{
		kGeographical,
		kGK,
		kLuRef,
		kUTM,
		kMercatorWGS84,
		kMercatorWGS84Meter
	}
}
