namespace ZalsaRio
{
	/// <summary>
	/// Where ImageButton draws its caption.
	/// </summary>
	public enum TextAlignment
	{
		BOTTOM,
		CENTER,
		TOP,
		CENTER_LEFT,
		CENTER_RIGHT
	}
}
