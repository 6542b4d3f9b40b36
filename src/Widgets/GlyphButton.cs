/*
 * Draws a button face with a small vector symbol chosen by Type, painted over the normal button
 * drawing. Setting Type, Tool or Selected to a new value invalidates the control, so OnPaint runs
 * again. OnPaint first reduces the client area to a square placed according to TextAlign. It then
 * picks ForeColor, or a grey when disabled, and runs the drawing branch that matches the type.
 * Most shapes sit on a 20 by 20 grid that Coord scales to that square, while the two selection
 * types paint tool squares through PaintSquare using Tool and Selected.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// UserControl permettant d'afficher un bouton avec glyph.
	/// </summary>
	public class GlyphButton : Button
	{
		public GlyphButton()
		{
			this.InitializeComponent ();
		}

		
		/// <summary>
		/// Releases the designer container before the base button cleans up; components is only
		/// non-null once InitializeComponent has run.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Conception prise en charge : la méthode est utilisée pour enregistrer 
		/// l'ensemble du concepteur, ne conservez pas la méthode telle quelle.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Designer container created in InitializeComponent and released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Selects which symbol OnPaint draws; Unknown, the default value of the type field,
		/// matches no branch and so leaves only the plain button.
		/// </summary>
		public enum GlyphType
		{
			Unknown = 0,		// ?
			Menu,				// ↓
			Previous,			// ←
			Next,				// →
			Help,				// ?
			Clear,				// suppression
			Update,				// action mise à jour
			MoveLeft,			// déplace vers la gauche
			MoveRight,			// déplace vers la droite
			MoveUp,				// déplace vers le haut
			MoveDown,			// déplace vers le bas
			Swap,				// permute
			Plus,				// +
			Minus,				// -
			SelectAll,			// sélection de tout
			SelectDow,			// sélection des dominos
		}

		/// <summary>
		/// Repaints only when the value actually changes, so assigning the same symbol again costs
		/// nothing.
		/// </summary>
		public GlyphType Type
		{
			get
			{
				return this.type;
			}

			set
			{
				if (this.type != value)
				{
					this.type = value;
					this.Invalidate ();
				}
			}
		}

		/// <summary>
		/// Tool whose colours and glyph PaintSquare draws inside each small square; only the
		/// SelectAll and SelectDow faces use it, but any change still triggers a repaint.
		/// </summary>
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
					this.Invalidate ();
				}
			}
		}

		/// <summary>
		/// Visible only on the SelectAll and SelectDow faces, where it switches the background
		/// colour and thickens the border.
		/// </summary>
		public bool Selected
		{
			get
			{
				return this.selected;
			}

			set
			{
				if (this.selected != value)
				{
					this.selected = value;
					this.Invalidate ();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs pe)

		{
			// The base button paints its frame and text first, so the glyph is drawn on top of
			// them.
			base.OnPaint (pe);
			Rectangle rect = this.ClientRectangle;

			// With right-aligned text the glyph takes the square at the left edge: a 100 by 20
			// client area becomes the 20 by 20 square at x 0.
			if (this.TextAlign == ContentAlignment.TopRight ||
				this.TextAlign == ContentAlignment.MiddleRight ||
				this.TextAlign == ContentAlignment.BottomRight)
			{
				rect.Width = rect.Height;
			}

			// With left-aligned text the square moves to the right edge: for 100 by 20 the offset
			// is 80, giving the square from x 80 to 100.
			if (this.TextAlign == ContentAlignment.TopLeft ||
				this.TextAlign == ContentAlignment.MiddleLeft ||
				this.TextAlign == ContentAlignment.BottomLeft)
			{
				rect.Offset (rect.Width-rect.Height, 0);
				rect.Width = rect.Height;
			}

			// Otherwise a wide area is centred horizontally: 60 by 20 shifts right by 20 and
			// narrows to 20 by 20.
			if (rect.Width > rect.Height)
			{
				rect.Offset ((rect.Width-rect.Height)/2, 0);
				rect.Width = rect.Height;
			}

			// A tall area is centred vertically the same way, so every branch below draws into a
			// square.
			if (rect.Height > rect.Width)
			{
				rect.Offset (0, (rect.Height-rect.Width)/2);
				rect.Height = rect.Width;
			}

			SolidBrush brush;
			// Disabled buttons draw their glyph in the system dark grey instead of ForeColor.
			if (this.Enabled)
			{
				brush = new SolidBrush (this.ForeColor);
			}
			else
			{
				brush = new SolidBrush (SystemColors.ControlDark);
			}

			// Stroke width grows with the square in integer steps: heights up to 42 give 2,
			// because (42-23)/20 is 0, and a height of 43 gives 3; the Max only matters for
			// squares of 3 pixels or less, where the division yields -1.
			float lineWidth = System.Math.Max((rect.Height-23)/20+2, 2);

			Point[] pts;
			GraphicsPath path;
			int mid;

			// Downward triangle: the square is inset by 4 on each side, then a quarter of its
			// height comes off the top and the bottom, so the top edge is the base and the bottom
			// centre is the tip.
			if (this.type == GlyphType.Menu)	// ↓
			{
				rect.Inflate (-4, -4);
				rect.Inflate (0, -rect.Height/4);
				pts = new Point[3];
				pts[0] = new Point (rect.Left,              rect.Top);
				pts[1] = new Point (rect.Left+rect.Width,   rect.Top);
				pts[2] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// Left arrow as a 7-point outline: the head runs from the left middle to the top and
			// bottom at half width, and the shaft is a band about a third of the height tall,
			// running from there to the right edge.
			if (this.type == GlyphType.Previous)	// ←
			{
				rect.Inflate (-4, -4);
				mid = rect.Height/6;
				pts = new Point[7];
				pts[0] = new Point (rect.Left,              rect.Top+rect.Height/2);
				pts[1] = new Point (rect.Left+rect.Width/2, rect.Top);
				pts[2] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height/2-mid+1);
				pts[3] = new Point (rect.Left+rect.Width,   rect.Top+rect.Height/2-mid+1);
				pts[4] = new Point (rect.Left+rect.Width,   rect.Top+rect.Height/2+mid);
				pts[5] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height/2+mid);
				pts[6] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// Mirror of Previous: the tip is at the right middle and the shaft extends to the left
			// edge.
			if (this.type == GlyphType.Next)	// →
			{
				rect.Inflate (-4, -4);
				mid = rect.Height/6;
				pts = new Point[7];
				pts[0] = new Point (rect.Left+rect.Width,   rect.Top+rect.Height/2);
				pts[1] = new Point (rect.Left+rect.Width/2, rect.Top);
				pts[2] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height/2-mid+1);
				pts[3] = new Point (rect.Left,              rect.Top+rect.Height/2-mid+1);
				pts[4] = new Point (rect.Left,              rect.Top+rect.Height/2+mid);
				pts[5] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height/2+mid);
				pts[6] = new Point (rect.Left+rect.Width/2, rect.Top+rect.Height);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// Bold question mark with a size of half the square's height (integer division),
			// nudged 4 right and 2 down inside the square.
			if (this.type == GlyphType.Help)
			{
				rect.Offset (4, 2);
				Font font = new Font ("Microsoft Sans Serif", rect.Height/2, FontStyle.Bold);
				pe.Graphics.DrawString ("?", font, brush, rect);
				font.Dispose ();
			}

			// An X made of the two diagonals of the square inset by 6 on each side, drawn with the
			// size-dependent stroke width.
			if (this.type == GlyphType.Clear)
			{
				Pen pen = new Pen(brush, lineWidth);
				rect.Inflate (-6, -6);
				pe.Graphics.DrawLine (pen, new Point (rect.Left, rect.Top), new Point (rect.Right, rect.Bottom));
				pe.Graphics.DrawLine (pen, new Point (rect.Right, rect.Top), new Point (rect.Left, rect.Bottom));
				pen.Dispose ();
			}

			// Almost closed ring on the 20-unit grid, running from the lower right through the
			// bottom, left and top to (16,9), then a right-angle arrowhead whose corner sits on
			// that end point.
			if (this.type == GlyphType.Update)
			{
				Pen pen = new Pen(brush, lineWidth);
				pts = new Point[14];
				pts[ 0] = GlyphButton.Coord (rect, 14,13);
				pts[ 1] = GlyphButton.Coord (rect, 13,14);
				pts[ 2] = GlyphButton.Coord (rect, 11,15);
				pts[ 3] = GlyphButton.Coord (rect,  9,15);
				pts[ 4] = GlyphButton.Coord (rect,  7,14);
				pts[ 5] = GlyphButton.Coord (rect,  6,13);
				pts[ 6] = GlyphButton.Coord (rect,  5,11);
				pts[ 7] = GlyphButton.Coord (rect,  5, 9);
				pts[ 8] = GlyphButton.Coord (rect,  6, 7);
				pts[ 9] = GlyphButton.Coord (rect,  7, 6);
				pts[10] = GlyphButton.Coord (rect,  9, 5);
				pts[11] = GlyphButton.Coord (rect, 11, 5);
				pts[12] = GlyphButton.Coord (rect, 13, 6);
				pts[13] = GlyphButton.Coord (rect, 16, 9);
				pe.Graphics.DrawLines (pen, pts);
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect, 16, 5);
				pts[1] = GlyphButton.Coord (rect, 16, 9);
				pts[2] = GlyphButton.Coord (rect, 12, 9);
				pe.Graphics.DrawLines (pen, pts);
				pen.Dispose ();
			}

			// Filled triangle on the grid pointing left from (5,10); the next three branches use
			// the same 10-unit triangle turned to point right, up and down.
			if (this.type == GlyphType.MoveLeft)
			{
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect,  5, 10);
				pts[1] = GlyphButton.Coord (rect, 15, 5);
				pts[2] = GlyphButton.Coord (rect, 15, 15);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			if (this.type == GlyphType.MoveRight)
			{
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect, 15, 10);
				pts[1] = GlyphButton.Coord (rect,  5, 5);
				pts[2] = GlyphButton.Coord (rect,  5, 15);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			if (this.type == GlyphType.MoveUp)	// monte
			{
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect,  5, 15);
				pts[1] = GlyphButton.Coord (rect, 10, 5);
				pts[2] = GlyphButton.Coord (rect, 15, 15);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			if (this.type == GlyphType.MoveDown)	// descend
			{
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect,  5,  5);
				pts[1] = GlyphButton.Coord (rect, 10, 15);
				pts[2] = GlyphButton.Coord (rect, 15,  5);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// A chevron from (7,4) out to the right at rows 9 and 10 and back to (7,15), plus two
			// L-shaped corners at the top and bottom, the upper one sharing the chevron's starting
			// point.
			if (this.type == GlyphType.Swap)	// permute
			{
				Pen pen = new Pen(brush, lineWidth);
				pts = new Point[4];
				pts[0] = GlyphButton.Coord (rect,  7,  4);
				pts[1] = GlyphButton.Coord (rect, 13,  9);
				pts[2] = GlyphButton.Coord (rect, 13, 10);
				pts[3] = GlyphButton.Coord (rect,  7,  15);
				pe.Graphics.DrawLines (pen, pts);
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect,  7,  9);
				pts[1] = GlyphButton.Coord (rect,  7,  4);
				pts[2] = GlyphButton.Coord (rect, 12,  4);
				pe.Graphics.DrawLines (pen, pts);
				pts = new Point[3];
				pts[0] = GlyphButton.Coord (rect,  7, 11);
				pts[1] = GlyphButton.Coord (rect,  7, 16);
				pts[2] = GlyphButton.Coord (rect, 12, 16);
				pe.Graphics.DrawLines (pen, pts);
				pen.Dispose ();
			}

			// 12-point outline of a plus whose arms are 2 grid units thick (9 to 11) and 10 long
			// (5 to 15).
			if (this.type == GlyphType.Plus)	// +
			{
				pts = new Point[12];
				pts[ 0] = GlyphButton.Coord (rect,  5, 11);
				pts[ 1] = GlyphButton.Coord (rect,  5, 9);
				pts[ 2] = GlyphButton.Coord (rect,  9, 9);
				pts[ 3] = GlyphButton.Coord (rect,  9, 5);
				pts[ 4] = GlyphButton.Coord (rect, 11, 5);
				pts[ 5] = GlyphButton.Coord (rect, 11, 9);
				pts[ 6] = GlyphButton.Coord (rect, 15, 9);
				pts[ 7] = GlyphButton.Coord (rect, 15, 11);
				pts[ 8] = GlyphButton.Coord (rect, 11, 11);
				pts[ 9] = GlyphButton.Coord (rect, 11, 15);
				pts[10] = GlyphButton.Coord (rect,  9, 15);
				pts[11] = GlyphButton.Coord (rect,  9, 11);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// Only the horizontal bar of Plus: the same 2-unit band from 5 to 15.
			if (this.type == GlyphType.Minus)	// -
			{
				pts = new Point[4];
				pts[0] = GlyphButton.Coord (rect,  5, 11);
				pts[1] = GlyphButton.Coord (rect,  5, 9);
				pts[2] = GlyphButton.Coord (rect, 15, 9);
				pts[3] = GlyphButton.Coord (rect, 15, 11);
				path = new GraphicsPath (FillMode.Alternate);
				path.AddLines (pts);
				path.CloseFigure ();
				pe.Graphics.FillPath (brush, path);
				path.Dispose ();
			}

			// Both selection faces fill the square with a colour from Misc.RealColor, Green when
			// Selected and WheelB otherwise, then draw tool squares at fixed pixel positions that
			// do not scale with the button.
			if (this.type == GlyphType.SelectAll ||
				this.type == GlyphType.SelectDow)
			{
				SolidBrush back = new SolidBrush (Misc.RealColor (this.selected ? Misc.ColorType.Green : Misc.ColorType.WheelB));
				pe.Graphics.FillRectangle (back, rect);

				if (this.type == GlyphType.SelectAll)
				{
					// Seven 10-pixel squares: a row of four at y 20 from x 10 to 40, then an
					// offset of -30,10 returns to x 10 for a row of three at y 30.
					Rectangle r = new Rectangle (10, 20, 10, 10);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (10, 0);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (10, 0);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (10, 0);
					this.PaintSquare (pe.Graphics, r);

					r.Offset (-30, 10);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (10, 0);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (10, 0);
					this.PaintSquare (pe.Graphics, r);
				}

				if (this.type == GlyphType.SelectDow)
				{
					// A single column of four 10-pixel squares at x 25, from y 10 to 40.
					Rectangle r = new Rectangle (25, 10, 10, 10);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (0, 10);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (0, 10);
					this.PaintSquare (pe.Graphics, r);
					r.Offset (0, 10);
					this.PaintSquare (pe.Graphics, r);
				}

				// Width and height are reduced by 1 so the right and bottom lines fall inside the
				// square; when Selected, two more nested rectangles make the border 3 pixels
				// thick.
				Pen pen = new Pen(System.Drawing.SystemColors.ControlDarkDark);
				pe.Graphics.DrawRectangle (pen, new Rectangle (rect.X, rect.Y, rect.Width-1, rect.Height-1));
				if (this.selected)
				{
					pe.Graphics.DrawRectangle (pen, new Rectangle (rect.X+1, rect.Y+1, rect.Width-3, rect.Height-3));
					pe.Graphics.DrawRectangle (pen, new Rectangle (rect.X+2, rect.Y+2, rect.Width-5, rect.Height-5));
				}
				back.Dispose ();
				pen.Dispose ();
			}

			// The single brush serves every branch of this paint and is released here.
			brush.Dispose ();
		}

		/// <summary>
		/// Maps a point on a 20 by 20 grid into rect, multiplying before dividing to keep integer
		/// precision: in a 40-pixel square at (0,0), grid point (15,10) becomes (30,20).
		/// </summary>
		private static Point Coord(Rectangle rect, int rx, int ry)
		{
			return new Point (rect.Left+rect.Width*rx/20, rect.Top+rect.Height*ry/20);
		}

		/// <summary>
		/// Draws one tool square: Painting fills it with the colours listed for the current Tool
		/// and adds the tool's glyph, then an outline in the Black colour from Misc.RealColor goes
		/// on top.
		/// </summary>
		private void PaintSquare(System.Drawing.Graphics graphics, Rectangle rect)
		{
			System.Collections.Generic.List<Color> colors = Painting.ToolColors (this.tool);
			Painting.PaintFilledRectangle (graphics, rect, colors);
			Painting.PaintToolGlyph (graphics, rect, this.tool);
			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black));
			graphics.DrawRectangle (pen, rect);
			pen.Dispose ();
		}

		
		/// <summary>
		/// Backing fields for Type, Tool and Selected; they start at their defaults, so a new
		/// button shows no glyph.
		/// </summary>
		private GlyphType type;
		private MainWindow.Tool tool;
		private bool selected;
	}
}
