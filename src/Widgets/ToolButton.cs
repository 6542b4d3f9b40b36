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

		/// <summary>
		/// The left square, of side equal to the height, shows the tool colours and glyph. The
		/// remaining strip on the right shows the text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle rect = this.ClientRectangle;

			Rectangle rc = new Rectangle (rect.X, rect.Y, rect.Height-1, rect.Height-1);
			Rectangle rs = new Rectangle (rect.X + rect.Height, rect.Y, rect.Width-rect.Height, rect.Height);

			System.Collections.Generic.List<Color> colors = Painting.ToolColors(this.tool);
			Painting.PaintFilledRectangle(pe.Graphics, rc, colors);

			SolidBrush brush = new SolidBrush(Misc.RealColor(this.selected?Misc.ColorType.ButtonSelected:Misc.ColorType.ButtonNormalBack));
			pe.Graphics.FillRectangle(brush, rs);
			brush.Dispose();

			Painting.PaintToolGlyph(pe.Graphics, rc, this.tool);

			brush = new SolidBrush(Misc.RealColor(Misc.ColorType.Black));
			Font font = new Font("Microsoft Sans Serif", rs.Height*36/100, selected?FontStyle.Bold:FontStyle.Regular);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			// A leading space keeps the text off the separating line at rs.X-1.
			pe.Graphics.DrawString(" "+this.Text, font, brush, rs, format);

			Pen pen = new Pen(System.Drawing.SystemColors.ControlDarkDark);
			pe.Graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width-1, rect.Height-1));
			pe.Graphics.DrawLine(pen, rs.X-1, rs.Y, rs.X-1, rs.Height);
			if ( this.selected )
			{
				// Two extra inner frames make the selection visible on the colour square.
				pe.Graphics.DrawRectangle(pen, new Rectangle(rc.X+1, rc.Y+1, rc.Width-2, rc.Height-2));
				pe.Graphics.DrawRectangle(pen, new Rectangle(rc.X+2, rc.Y+2, rc.Width-4, rc.Height-4));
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
