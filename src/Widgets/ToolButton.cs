/*
 * A control that shows a tool as a square swatch with the tool's colours and glyph, followed by
 * its Text. The text background shows whether the tool is selected. Setting Tool or Selected
 * repaints only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Quanotra.Agenda.Widgets
{
	public class ToolButton : Control
	{
		public ToolButton()
		{
			InitializeComponent();
		}

		public MainWindow.Tool Tool
		{
			get
			{
				return this.tool;
			}

			set
			{
				if (this.tool != value)
				{
					this.tool = value;
					this.Invalidate();
				}
			}
		}

		public string Letter
		{
			get { return this.letter; }
			set { this.letter = value; }
		}

		public bool Selected
		{
			set
			{
				if (this.selected != value)
				{
					this.selected = value;
					this.Invalidate();
				}
			}

			get
			{
				return this.selected;
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle rect = this.ClientRectangle;

			// The swatch is a square of side Height-1 on the left, and the text area takes the
			// rest. A 120×24 control gets a 23×23 swatch and text starting at x=24 with width 96,
			// which leaves x=23 for the dividing line.
			Rectangle glyphRect = new Rectangle (rect.X, rect.Y, rect.Height-1, rect.Height-1);
			Rectangle textRect = new Rectangle (rect.X + rect.Height, rect.Y, rect.Width-rect.Height, rect.Height);

			System.Collections.Generic.List<Color> colors = Painting.ToolColors(this.tool);
			Painting.PaintFilledRectangle(pe.Graphics, glyphRect, colors);

			SolidBrush brush = new SolidBrush(Misc.RealColor(this.selected?Misc.ColorType.ButtonSelected:Misc.ColorType.ButtonNormalBack));
			pe.Graphics.FillRectangle(brush, textRect);
			brush.Dispose();

			Painting.PaintToolGlyph(pe.Graphics, glyphRect, this.tool);

			brush = new SolidBrush(Misc.RealColor(Misc.ColorType.Black));
			// The font size is 36% of the height in integer arithmetic, so a height of 24 gives 8.
			Font font = new Font("Microsoft Sans Serif", textRect.Height*36/100, selected?FontStyle.Bold:FontStyle.Regular);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			// A leading space keeps the text off the separating line at textRect.X-1.
			pe.Graphics.DrawString(" "+this.Text, font, brush, textRect, format);

			Pen pen = new Pen(System.Drawing.SystemColors.ControlDarkDark);
			pe.Graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width-1, rect.Height-1));
			// The divider runs down to textRect.Height. ClientRectangle starts at y=0, so this
			// covers the full height.
			pe.Graphics.DrawLine(pen, textRect.X-1, textRect.Y, textRect.X-1, textRect.Height);
			if ( this.selected )
			{
				// Two nested rectangles, 1 and 2 pixels inside the swatch, give the selected
				// swatch a thicker frame within the outer border.
				pe.Graphics.DrawRectangle(pen, new Rectangle(glyphRect.X+1, glyphRect.Y+1, glyphRect.Width-2, glyphRect.Height-2));
				pe.Graphics.DrawRectangle(pen, new Rectangle(glyphRect.X+2, glyphRect.Y+2, glyphRect.Width-4, glyphRect.Height-4));
			}

			brush.Dispose();
			font.Dispose();
			format.Dispose();
			pen.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private System.ComponentModel.IContainer components = null;
		private MainWindow.Tool tool;
		private bool selected;
		private string letter;
	}
}
