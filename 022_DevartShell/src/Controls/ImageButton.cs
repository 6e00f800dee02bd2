/*
 * A button that draws its stored text itself, centred in the part of the client area not taken by
 * the image. The Text setter saves the value in a private field and never passes it to the base,
 * so the inherited getter and base painting do not see it. The text colour follows the enabled
 * state, with separate handling for high-contrast mode.
 */
namespace Devart.Shell.Controls
{
	using System.Drawing;
	using System.Drawing.Text;
	using System.Windows.Forms;

	public class ImageButton : Button
	{

        private string text = string.Empty;
        public override string Text
        {
            set
            {
                this.text = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Graphics g = pevent.Graphics;
            Rectangle buttonRectangle = this.ClientRectangle; 
            if (this.Image != null)
            {
                // The image width is removed from the text area, and the area shifts right only
                // for a MiddleLeft image. For example, a 100-wide button with a 16-pixel image on
                // the left gets text at x 16, width 84.
                buttonRectangle.Width -= this.Image.Width;
                if (this.ImageAlign == ContentAlignment.MiddleLeft)
                    buttonRectangle.X += this.Image.Width;
            }

            using (SolidBrush foreBrush = new SolidBrush(this.ForeColor)) 
            {
                StringFormat format = CreateStringFormatFlags();
                Color disabledColor = SystemColors.ControlDark;

                // In high-contrast mode, disabled text is drawn plain gray when visual styles are
                // on. Otherwise a light copy is drawn offset by one pixel, with gray drawn over
                // it, which gives an engraved look.
                if (SystemInformation.HighContrast && !this.Enabled)
                {
                    if (Application.RenderWithVisualStyles)
                    {
                        foreBrush.Color = disabledColor;
                        g.DrawString(this.text, this.Font, foreBrush, buttonRectangle, format);
                    }
                    else
                    {
                        //Draw white text with a gray shadow
                        foreBrush.Color = SystemColors.ControlLightLight;
                        buttonRectangle.Offset(1, 1);
                        g.DrawString(this.text, this.Font, foreBrush, buttonRectangle, format);

                        foreBrush.Color = disabledColor;
                        buttonRectangle.Offset(-1, -1);
                        g.DrawString(this.text, this.Font, foreBrush, buttonRectangle, format);
                    }
                }
                else
                {
                    foreBrush.Color = (this.Enabled ? this.ForeColor : disabledColor);
                    g.DrawString(this.text, this.Font, foreBrush, buttonRectangle, format);
                }
            }
        }

        /// <summary>
        /// Builds a format matching the button's settings: centred both ways, right-to-left when
        /// set, trimming by word with or without ellipsis, and mnemonic underlines shown or hidden
        /// according to the keyboard-cue state.
        /// </summary>
        private StringFormat CreateStringFormatFlags()
        {
            StringFormat stringFormat = new StringFormat();

            //Alignment
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            if (this.RightToLeft == RightToLeft.Yes)
                stringFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;

            //Ellipsis
            if (this.AutoEllipsis)
                stringFormat.Trimming = StringTrimming.EllipsisWord;
            else
                stringFormat.Trimming = StringTrimming.Word;

            //Mnemonic
            stringFormat.HotkeyPrefix = HotkeyPrefix.None;
            if (this.UseMnemonic)
            {
                if (this.ShowKeyboardCues)
                    stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
                else
                    stringFormat.HotkeyPrefix = HotkeyPrefix.Hide;
            }
            return stringFormat;
        } 
	}
}
