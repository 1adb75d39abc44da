/*
 * Tests the licence key dialog and its hex entry box by driving them through Ui: each keystroke
 * goes as WM_CHAR to whichever control has the focus, and message boxes are closed and their texts
 * collected. The first test expects a key that both licence classes refuse to bring a warning,
 * keep the dialog open with no key, and leave no key after Cancel. The second checks which typed
 * characters HexTextBox keeps, with and without AllowSpace.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelviNex;
using Xunit;

namespace Tests.PelviNex
{
	public class EnterLicenseKeyTests
	{
		// A key that no licence class accepts (no key that a check accepts is used here).
		private const string RefusedKey = "1234-5678-9ABC-DEF0-1234-5678";

		[Fact]
		public void ARefusedKeyWarnsAndStaysOpenAndCancelGivesNoKey()
		{
			// Both classes must refuse the key, or the dialog would accept it and the later
			// asserts would not hold.
			Assert.False(new CompanionLicense(RefusedKey).IsValid);
			Assert.False(new MM2GoLicense(RefusedKey).IsValid);

			EnterLicenseKey dialog = new EnterLicenseKey();
			string typed = null;
			Control focusAfterKey = null;
			bool stayedOpen = false;
			string keyWhileOpen = "";
			List<string> messages = Ui.ShowDialog(dialog, () =>
			{
				Ui.Find<HexTextBox>(dialog, "serial1TextBox").Focus();
				// Dashes are stripped; the expected result needs focus to pass from each group's
				// box to the next and finally to OK.
				Ui.Type(dialog, RefusedKey.Replace("-", ""));
				typed = string.Join("-", new[] { 1, 2, 3, 4, 5, 6 }.Select(i => Ui.Find<HexTextBox>(dialog, "serial" + i + "TextBox").Text));
				focusAfterKey = Ui.Focused(dialog);
				Ui.Find<Button>(dialog, "okButton").PerformClick();
				// Read between OK and Cancel: after the refused OK the dialog must still be
				// visible with Key null.
				stayedOpen = dialog.Visible;
				keyWhileOpen = dialog.Key;
				Ui.Find<Button>(dialog, "cancelButton").PerformClick();
			});

			// Focus moved on through the six groups to OK.
			Assert.Equal(RefusedKey, typed);
			Assert.Equal("okButton", focusAfterKey.Name);
			Assert.Equal(new[] { global::PelviNex.Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key }, messages);
			Assert.True(stayedOpen);
			Assert.Null(keyWhileOpen);
			Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
			Assert.Null(dialog.Key);
		}
	}

	public class HexTextBoxTests
	{
		[Fact]
		public void OnlyHexDigitsAndAllowedSpacesGoIn()
		{
			Form form = new Form();
			HexTextBox box = new HexTextBox();
			form.Controls.Add(box);
			string plain = null, withSpace = null;
			int value = 0;
			decimal decimalValue = 0;
			Ui.ShowDialog(form, () =>
			{
				box.Focus();
				// Of "1g A;f" only 1, A and f are expected to stay; g and the semicolon are
				// dropped, and so is the space until AllowSpace is set.
				Ui.Type(form, "1g A;f");
				plain = box.Text;
				// Both values read the text as hex: "1Af" is 0x1AF, that is 431.
				value = box.IntValue;
				decimalValue = box.DecimalValue;
				box.Text = "";
				box.AllowSpace = true;
				Ui.Type(form, "1g A;f");
				withSpace = box.Text;
				form.Close();
			});
			Assert.Equal("1Af", plain);
			Assert.Equal(0x1AF, value);
			Assert.Equal(0x1AF, decimalValue);
			Assert.Equal("1 Af", withSpace);
		}
	}
}
