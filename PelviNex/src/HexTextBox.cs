/*
 * A WinForms TextBox that limits typed characters to hexadecimal digits, backspace and, if
 * enabled, space, and reads the text back as a hex number. OnKeyPress filters each key, while
 * IntValue and DecimalValue parse whatever Text holds with NumberStyles.HexNumber. Text assigned
 * in code goes through the Text setter unfiltered.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
namespace PelviNex
{
    public class HexTextBox:System.Windows.Forms.TextBox
    {
        private bool allowSpace = false;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        [DefaultValue("")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
            }
        }
        /// <summary>
        /// The base handler runs first, so KeyPress subscribers see every character. Accepted
        /// characters return with Handled left unchanged, and backspace is accepted so deletion
        /// still works.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (char.IsDigit(e.KeyChar))
            {
                return;
            }
            else if (e.KeyChar == '\b')
            {
                return;
            }
            else if (e.KeyChar == ('A'))
            {
                return;
            }
            else if (e.KeyChar == ('a'))
            {
                return;
            }
            else if (e.KeyChar == ('B'))
            {
                return;
            }
            else if (e.KeyChar == ('b'))
            {
                return;
            }
            else if (e.KeyChar == ('C'))
            {
                return;
            }
            else if (e.KeyChar == ('c'))
            {
                return;
            }
            else if (e.KeyChar == ('D'))
            {
                return;
            }
            else if (e.KeyChar == ('d'))
            {
                return;
            }
            else if (e.KeyChar == ('E'))
            {
                return;
            }
            else if (e.KeyChar == ('e'))
            {
                return;
            }
            else if (e.KeyChar == ('F'))
            {
                return;
            }
            else if (e.KeyChar == ('f'))
            {
                return;
            }
            else if (allowSpace == true && e.KeyChar == ' ')
            {
                return;
            }
            else
            {
                // Marking the event handled stops the TextBox from inserting the character. This
                // applies to every key not matched above, including space while allowSpace is
                // false.
                e.Handled = true;
            }

        }
        [DefaultValue(0)]
        public int IntValue
        {
            get
            {
                // Parses as hexadecimal, so "10" gives 16 and "1A" gives 26; empty text throws
                // FormatException.
                return int.Parse(Text, System.Globalization.NumberStyles.HexNumber);
            }
        }
        [DefaultValue(0f)]
        public Decimal DecimalValue
        {
            get
            {
                // The hex text is parsed as a long and widened to decimal, so "FF" gives 255 and
                // "FFFFFFFFFFFFFFFF" gives -1.
                return long.Parse(Text, System.Globalization.NumberStyles.HexNumber);
            }
        }
        /// <summary>
        /// With spaces allowed, text such as "1A 2B" makes both value properties throw
        /// FormatException, because HexNumber accepts only leading and trailing white space.
        /// </summary>
        public bool AllowSpace
        {
            get
            {
                return allowSpace;
            }
            set
            {
                allowSpace = value;
            }
        }
    }
}
