/*
 * A button that draws itself: the colour list fills it when selected and a plain fill is used
 * otherwise. Its text is centred, with a size that shrinks for longer strings. The border doubles
 * when the button is selected. Quantity and Selected repaint only when their value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


namespace Quanotra.Agenda.Widgets
{
	public class QuantityButton : Button
	{
		public QuantityButton()
		{
			this.colors = new List<Color>();

			InitializeComponent();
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

		public string Quantity
		{
			get
			{
				return this.quantity;
			}

			set
			{
				if (this.quantity != value)
				{
					this.quantity = value;
					this.Text = this.quantity;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The list is copied, so later changes to the caller's list do not show until SetColors is
		/// called again.
		/// </summary>
		public void SetColors(List<Color> colors)
		{
			this.colors.Clear();
			this.colors.AddRange(colors);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle rect = this.ClientRectangle;

			if (this.selected)
			{
				Painting.PaintFilledRectangle(pe.Graphics, rect, this.colors);
			}
			else
			{
				Painting.PaintFilledRectangle(pe.Graphics, rect, null);
			}

			string quantity = this.Text;
			// Up to two characters sp is 1, three give about 1.36 and five about 2.27. On a 40×40
			// button dim*4/10 is 16 in integer arithmetic, so "125" is drawn at about 11.7 points.
			float sp = System.Math.Max((float)System.Math.Max(quantity.Length, 2)/2.2f, 1.0f);
			int dim = System.Math.Min(rect.Width, rect.Height);
			Font font = new Font("Microsoft Sans Serif", dim*4/10/sp, selected?FontStyle.Bold:FontStyle.Regular);
			// colors[0] sets the text colour, so SetColors must have supplied at least one colour
			// before the first paint, or the index throws.
			SolidBrush brush = new SolidBrush(Misc.ForeColor(this.colors[0], false));
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			pe.Graphics.DrawString(quantity, font, brush, rect, format);

			Pen pen = new Pen(System.Drawing.SystemColors.ControlDarkDark);
			pe.Graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width-1, rect.Height-1));
			if ( this.selected )
			{
				pe.Graphics.DrawRectangle(pen, new Rectangle(rect.X+1, rect.Y+1, rect.Width-3, rect.Height-3));
			}

			font.Dispose();
			brush.Dispose();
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
		private bool selected;
		private string quantity;
		private List<Color> colors;
	}
}
