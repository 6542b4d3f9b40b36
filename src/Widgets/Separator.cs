/*
 * A control that draws one line in the system text colour, dotted when HasDashLine is set. The
 * line runs along the top edge when the control is wider than tall, and along the left edge
 * otherwise.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quanotra.Agenda.Widgets
{
	public class Separator : Control
	{
		private System.ComponentModel.IContainer components = null;

		public Separator()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The setter does not invalidate, so a change shows only at the next repaint.
		/// </summary>
		public bool HasDashLine
		{
			get { return this.hasDashLine; }
			set { this.hasDashLine = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// Only the size of Bounds is used, because the line starts at the client origin. A
			// square control gets a vertical line.
			Rectangle rect = this.Bounds;

			Pen pen = new Pen(System.Drawing.SystemColors.ControlText);
			if ( this.HasDashLine )
			{
				pen.DashStyle = DashStyle.Dot;
			}

			if ( rect.Width > rect.Height )
			{
				e.Graphics.DrawLine(pen, new Point(0,0), new Point(rect.Width,0));
			}
			else
			{
				e.Graphics.DrawLine(pen, new Point(0, 0), new Point(0, rect.Height));
			}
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		private bool hasDashLine;
	}
}
