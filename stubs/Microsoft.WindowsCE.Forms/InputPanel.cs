// Stand-in for the Compact Framework's InputPanel, the soft keyboard of a Windows CE device.
// A desktop has no soft keyboard, so this only keeps the Enabled flag that the dialogs set.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool enabled;

		public InputPanel()
		{
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
	}
}
