/*
 * Builds the application's custom mouse cursors as bitmaps and looks them up by tool and selection
 * mode. Make paints every combination once and stores each cursor in a dictionary, keyed by a name
 * built from the tool and the mode. Get reads that dictionary and falls back to the cursor with no
 * tool and no mode. Each cursor is a 64×64 image with small coloured squares for the selected
 * pattern and an arrow drawn over them, each with an offset shadow. Make has to run before Get can
 * return anything other than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Quanotra.Agenda
{
	/// <summary>
	/// Cette classe contient les curseurs personalisés de l'application.
	/// </summary>
	public class CursorYear
	{
		public MainWindow MainWindow
		{
			get { return this.mainWindow; }
			set { this.mainWindow = value; }
		}

		/// <summary>
		/// Returns the cursor for the exact pair, else the generic one. Before Make has run, both
		/// lookups miss and the result is null.
		/// </summary>
		public Cursor Get(MainWindow.Tool tool, MainWindow.SelectionMode selectionMode)
		{
			Cursor cursor = this.GetExact(tool, selectionMode);

			if ( cursor == null )
			{
				cursor = this.Generic;
			}

			return cursor;
		}

		public Cursor Generic
		{
			get
			{
				return this.GetExact(MainWindow.Tool.None, MainWindow.SelectionMode.None);
			}
		}

		// Retourne un curseur correspondant exactement.
		private Cursor GetExact(MainWindow.Tool tool, MainWindow.SelectionMode selectionMode)
		{
			// The key is the tool and the mode joined by a dot, for example FirmHoliday.Dow. Paint
			// builds its keys the same way, so lookups match the stored entries.
			string name = this.GetInternalName(tool, selectionMode);
			
			if ( this.cursors.ContainsKey(name) )
			{
				return this.cursors[name];
			}
			
			return null;
		}

		/// <summary>
		/// Fills the cursor table. Each Add in Paint needs a new key, so a second call on the same
		/// instance throws on the first repeated name. The None.None entry gets only an arrow,
		/// because PaintSquares draws for All and Dow alone.
		/// </summary>
		public void Make()
		{
			this.Paint(MainWindow.Tool.None, MainWindow.SelectionMode.None);

			for ( int i=0 ; i<2 ; i++ )
			{
				MainWindow.SelectionMode selectionMode = (i==0) ? MainWindow.SelectionMode.All : MainWindow.SelectionMode.Dow;

				this.Paint(MainWindow.Tool.FirmClear,      selectionMode);
				this.Paint(MainWindow.Tool.FirmHoliday,    selectionMode);
				this.Paint(MainWindow.Tool.FirmClosed,     selectionMode);
				this.Paint(MainWindow.Tool.CustomerClear,  selectionMode);
				this.Paint(MainWindow.Tool.CustomerHoliday,selectionMode);
				// One cursor per article for each mode, with tool codes taken as consecutive
				// values from CustomerCommandFirst.
				for ( int j=0 ; j<File.SettingsArticles.Count ; j++ )
				{
					MainWindow.Tool code = MainWindow.Tool.CustomerCommandFirst + j;
					this.Paint(code, selectionMode);
				}
			}
		}

		// Dessine et crée un curseur.
		private void Paint(MainWindow.Tool tool, MainWindow.SelectionMode selectionMode)
		{
			// A new Bitmap starts fully transparent, so only the squares and the arrow show in the
			// cursor. The arrow is drawn after the squares so it stays on top.
			Bitmap image = new Bitmap(64, 64);
			Graphics graphics = Graphics.FromImage(image);

			this.PaintSquares(graphics, tool, selectionMode);
			this.PaintArrow(graphics);

			IntPtr iconHandle = image.GetHicon();
			Cursor cursor = new Cursor(iconHandle);
			graphics.Dispose();
			image.Dispose();

			string name = this.GetInternalName(tool, selectionMode);
			this.cursors.Add(name, cursor);
		}

		// Dessine le(s) carré(s) des différentes pièces sélectionnées.
		private void PaintSquares(Graphics graphics, MainWindow.Tool tool, MainWindow.SelectionMode selectionMode)
		{
			// All places five squares of side 7 in two rows: the top row at x 38, 45 and 52 with y
			// 40, the bottom row at x 38 and 45 with y 47. Dow places three squares in a column at
			// x 40, with y 40, 47 and 54. With its 3-pixel shadow, the lowest Dow square reaches y
			// 64, the edge of the bitmap. Any other mode draws no squares.
			int dim = CursorYear.squareDim;

			if ( selectionMode == MainWindow.SelectionMode.All )
			{
				Rectangle rect = new Rectangle(CursorYear.squareAllLeft,CursorYear.squareTop, dim,dim);

				this.PaintSquare(graphics, tool, rect);  // 1er en haut à gauche

				rect.Offset(dim, 0);
				this.PaintSquare(graphics, tool, rect);  // 2e au milieu

				rect.Offset(dim, 0);
				this.PaintSquare(graphics, tool, rect);  // 3e en haut à droite

				rect.Offset(-dim*2, dim);
				this.PaintSquare(graphics, tool, rect);  // 4e en bas à gauche

				rect.Offset(dim, 0);
				this.PaintSquare(graphics, tool, rect);  // 5e en bas à droite
			}

			if ( selectionMode == MainWindow.SelectionMode.Dow )
			{
				Rectangle rect = new Rectangle(CursorYear.squareDowLeft,CursorYear.squareTop, dim,dim);

				this.PaintSquare(graphics, tool, rect);  // 1er en haut

				rect.Offset(0, dim);
				this.PaintSquare(graphics, tool, rect);  // 2e au milieu

				rect.Offset(0, dim);
				this.PaintSquare(graphics, tool, rect);  // 3e en bas
			}
		}

		// Dessine un carré d'une des couleurs des pièces disponibles.
		private void PaintSquare(Graphics graphics, MainWindow.Tool tool, Rectangle rect)
		{
			Color color = Misc.RealColor(Misc.ColorType.CursorShadow);
			SolidBrush brush = new SolidBrush(color);
			// rect is a copy of the caller's struct, so moving it here never shifts the caller's
			// square. The shadow is filled 3 pixels right and down first, and the square painted
			// next covers all of it except an L-shaped rim.
			rect.Offset(3, 3);
			graphics.FillRectangle(brush, rect);  // ombre
			rect.Offset(-3, -3);

			// The fill and the glyph come from Painting by tool, the same calls ToolButton makes,
			// so cursor squares match the tool buttons.
			var colors = Painting.ToolColors(tool);
			Painting.PaintFilledRectangle(graphics, rect, colors);

			Painting.PaintToolGlyph(graphics, rect, tool);

			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black));
			graphics.DrawRectangle(pen, rect);
			brush.Dispose();
			pen.Dispose();
		}

		// Dessine la flèche de la souris.
		private void PaintArrow(Graphics graphics)
		{
			SolidBrush brush = new SolidBrush(Misc.RealColor(Misc.ColorType.CursorShadow));
			Pen penShadow = new Pen(Misc.RealColor(Misc.ColorType.CursorShadow));
			// The shadow is the same outline moved 3 right and 1 down from the arrow at (30,30).
			// It is painted first so the white arrow covers most of it.
			GraphicsPath path = this.PathArrow(graphics, CursorYear.arrowShadowCx, CursorYear.arrowShadowCy);
			graphics.FillPath(brush, path);  // ombre
			graphics.DrawPath(penShadow, path);  // ombre
			brush.Dispose();
			penShadow.Dispose();
			path.Dispose();

			brush = new SolidBrush(Misc.RealColor(Misc.ColorType.White));
			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black));
			path = this.PathArrow(graphics, CursorYear.arrowCx, CursorYear.arrowCy);
			graphics.FillPath(brush, path);
			graphics.DrawPath(pen, path);
			brush.Dispose();
			pen.Dispose();
			path.Dispose();
		}

		// Retourne le contour de la flèche de la souris.
		private GraphicsPath PathArrow(Graphics graphics, int cx, int cy)
		{
			// The outline starts at the tip (cx,cy), runs 19 pixels down, goes back up to
			// (cx+5,cy+13), across to (cx+13,cy+13), then closes to the tip. For cx = cy = 30, the
			// tip is at (30,30) and the right corner at (43,43).
			GraphicsPath path = new GraphicsPath();

			path.AddLine(cx,      cy,      cx,      cy+19);
			path.AddLine(cx,      cy+19,   cx+5,    cy+13);
			path.AddLine(cx+5,    cy+13,   cx+13,   cy+13);
			path.CloseFigure();

			return path;
		}

		// Retourne le nom interne du curseur.
		private string GetInternalName(MainWindow.Tool tool, MainWindow.SelectionMode selectionMode)
		{
			// For a Tool value that no enum member defines, ToString yields the number, so such
			// codes still give distinct keys.
			return tool.ToString()+"."+selectionMode.ToString();
		}

		/// <summary>
		/// Pixel positions and sizes inside the 64×64 cursor bitmap.
		/// </summary>
		private const int squareDim = 7;
		private const int squareAllLeft = 38;
		private const int squareDowLeft = 40;
		private const int squareTop = 40;
		private const int arrowShadowCx = 33;
		private const int arrowShadowCy = 31;
		private const int arrowCx = 30;
		private const int arrowCy = 30;

		private MainWindow mainWindow;
		Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>();
	}
}
