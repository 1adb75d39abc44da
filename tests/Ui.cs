using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// Drives forms as a user does. A MessageBox would block a headless run, so a timer closes each
	/// one that opens and keeps its text.
	/// </summary>
	internal static class Ui
	{
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Types the text as the keyboard does: each character goes as WM_CHAR to the control that
		/// has the focus at that moment.
		/// </summary>
		public static void Type(Control form, string text)
		{
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (char c in text)
			{
				Control target = Focused(form);
				wndProc.Invoke(target, new object[] { Message.Create(target.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
			}
		}

		public static Control Focused(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				Control focused = child.Focused ? child : Focused(child);
				if (focused != null)
					return focused;
			}
			return null;
		}

		/// <summary>
		/// Sends a window message to the control as the system does, e.g. WM_LBUTTONDOWN.
		/// </summary>
		public static void Send(Control control, int message)
		{
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { Message.Create(control.Handle, message, IntPtr.Zero, IntPtr.Zero) });
		}

		/// <summary>
		/// Puts the controls on a form at the screen's top left, shows it and runs the steps.
		/// </summary>
		public static void Host(Action steps, params Control[] controls)
		{
			Form form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(300, 300) };
			form.Controls.AddRange(controls);
			ShowDialog(form, () =>
			{
				steps();
				form.Close();
			});
		}

		/// <summary>
		/// What the control shows on the screen, once it has painted.
		/// </summary>
		public static Bitmap Shot(Control control)
		{
			control.Refresh();
			Application.DoEvents();
			Bitmap shot = new Bitmap(control.Width, control.Height);
			using (Graphics g = Graphics.FromImage(shot))
				g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, shot.Size);
			return shot;
		}

		/// <summary>
		/// Runs the action on this thread and returns the texts of the MessageBoxes it showed.
		/// </summary>
		public static List<string> ClosingMessageBoxes(Action action)
		{
			List<string> texts = new List<string>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
					box.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return texts;
		}

		/// <summary>
		/// Shows the dialog modally and runs the steps once it is up; the steps end by closing it.
		/// </summary>
		public static List<string> ShowDialog(Form dialog, Action steps)
		{
			dialog.Shown += delegate { steps(); };
			return ClosingMessageBoxes(() => dialog.ShowDialog());
		}
	}
}
