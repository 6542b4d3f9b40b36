/*
 * Draws a calendar year as a 4 by 3 grid of months, each a 7 by 8 grid of a title row, a weekday
 * row and six week rows, and lets the mouse apply tools to ranges of days. Painting and hit
 * testing share one layout chain: a pen width sets margin fields that every size and rectangle
 * helper reads. The days list is indexed by day of year from zero, and month loops reach it
 * through a running offset of month lengths. Mouse events feed Modify, which highlights while
 * dragging, edits on release, and InformationsChanged is then raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// Affiche une année calendaire.
	/// </summary>
	public class Year : UserControl
	{
		public Year()
		{
			this.DoubleBuffered = true;
			// -2 means no day is tracked yet; it differs from the -1 that Detect returns off the
			// days, so the first move, even over empty space, still counts as a change and sets
			// the cursor.
			this.lastDayHovered = -2;
			this.usedTools = new List<MainWindow.Tool>();

			this.InitializeComponent();
		}


		/// <summary>
		/// Must be set before the mouse reaches the control: the mouse handlers and Modify read its
		/// cursors, main tool, selection mode and quantity with no null check.
		/// </summary>
		public MainWindow MainWindow
		{
			get
			{
				return this.mainWindow;
			}
			set
			{
				this.mainWindow = value;
			}
		}

		/// <summary>
		/// In the customer view (false) article orders and customer holidays are drawn and
		/// described; in the firm view (true) they are hidden. Redraws only when the value actually
		/// changes.
		/// </summary>
		public bool IsFirm
		{
			get
			{
				return this.isFirm;
			}

			set
			{
				if (this.isFirm != value)
				{
					this.isFirm = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Modify sets it whenever a day is edited; nothing in this class clears it.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return this.isDirty;
			}

			set
			{
				this.isDirty = value;
			}
		}

		public Color BackgroundColor
		{
			//	Couleur de fond des tuiles.
			get
			{
				return this.backgroundColor;
			}

			set
			{
				if (this.backgroundColor != value)
				{
					this.backgroundColor = value;
					// Both tints are derived here once per colour change; YearPaint fills the
					// whole year area with the year tint and PaintMonth fills each month tile with
					// the month tint.
					this.backgroundColorYear = Misc.PastelColor(this.backgroundColor, pastelSaturation, pastelBrightnessYear);
					this.backgroundColorMonth = Misc.PastelColor(this.backgroundColor, pastelSaturation, pastelBrightnessMonth);
					this.Invalidate();
				}
			}
		}

		public Structs.Date FirstDay
		{
			//	Date du premier jour de l'année.
			get
			{
				return this.firstDay;
			}

			set
			{
				// Debug.Assert only checks in debug builds. The days list is reloaded only when
				// the date differs, so assigning the same date keeps the current days and their
				// flags.
				System.Diagnostics.Debug.Assert(value.Day == 1 && value.Month == 1);
				if (this.firstDay != value)
				{
					this.firstDay = value;
					this.days = File.YearGetDays(this.firstDay.Year);
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// FirstDay must be set first, since this walks the days list. An invalid expiration date
		/// marks no day as expired. Example: with today on March 3, every earlier day is past, and
		/// March 3 is flagged today but not past.
		/// </summary>
		public void SetDates(Structs.Date today, Structs.Date mark, Structs.Date expiration)
		{
			//	Stocke les différentes dates importantes utilisées dans le dessin des jours.
			this.todayDate      = today;
			this.markDate       = mark;
			this.expirationDate = expiration;

			for (int i=0; i<this.days.Count; i++)
			{
				Structs.Day day = this.days[i];

				day.IsPast    = day.Date < this.todayDate;
				day.IsExpired = day.Date > this.expirationDate && this.expirationDate.IsValid;
				day.IsToday   = day.Date == this.todayDate;
				day.IsMark    = day.Date == this.markDate;
			}

			this.Invalidate();
		}


		public List<Structs.Day> Days
		{
			get
			{
				return this.days;
			}
		}

		public List<MainWindow.Tool> UsedTools
		{
			get
			{
				return this.usedTools;
			}
		}

		public Dictionary<string, string> InformationDescription
		{
			//	Retourne les informations pour la description.
			get
			{
				// Hovered day gives week and date; status is a selection count while the button is
				// down, otherwise the day's closings and holidays joined by " + "; article appears
				// in the customer view for an article order. With no hovered day and no drag the
				// dictionary comes back empty.
				Dictionary<string, string> info = new Dictionary<string, string>();

				if (this.lastDayHovered >= 0)
				{
					Structs.Day day = this.days[this.lastDayHovered];

					info.Add("week", day.Date.WeekOfYear.ToString());

					StringBuilder date = new StringBuilder();
					string s = Misc.ToCapital(day.Date.ToNiceUI());
					date.Append(s);
					if (day.IsPast)
					{
						date.Append(", passé");
					}
					if (day.IsExpired)
					{
						date.Append(", expiré");
					}
					if (day.IsToday)
					{
						date.Append(", aujourd'hui");
					}
					else if (day.IsMark)
					{
						date.Append(", signet");
					}
					info.Add("date", date.ToString());
				}

				if (this.isMouseDown)
				{
					// No status is added when the drag highlights zero days, for instance when the
					// tool skips every day in the range.
					if (this.daysHilited == 1)
					{
						info.Add("status", string.Format("{0} jour sélectionné", this.daysHilited));
					}
					else if (this.daysHilited > 1)
					{
						info.Add("status", string.Format("{0} jours sélectionnés", this.daysHilited));
					}
				}
				else
				{
					if (this.lastDayHovered >= 0)
					{
						Structs.Day day = this.days[this.lastDayHovered];
						StringBuilder status = new StringBuilder();
						// first puts " + " only between parts; a day with none of them still gets
						// the status key, holding an empty string.
						bool first = true;

						if (day.IsFirmClosed)
						{
							if (!first)
							{
								status.Append(" + ");
							}
							status.Append("Jour férié");
							first = false;
						}

						if (day.IsFirmHoliday)
						{
							if (!first)
							{
								status.Append(" + ");
							}
							status.Append("Jour de vacances de l'entreprise");
							first = false;
						}

						if (!this.isFirm && day.CustomerCommand == Structs.Day.Command.CustomerHoliday)
						{
							if (!first)
							{
								status.Append(" + ");
							}
							status.Append("Jour de vacances du client");
							first = false;
						}

						info.Add("status", status.ToString());

						// Only the commands from CustomerCommandFirst to CustomerCommandLast are
						// article orders. The article rank is zero-based, so the first is article 0.
						if (!this.isFirm && day.CustomerCommand >= Structs.Day.Command.CustomerCommandFirst && day.CustomerCommand <= Structs.Day.Command.CustomerCommandLast)
						{
							int rank = day.CustomerCommand-Structs.Day.Command.CustomerCommandFirst;
							string desc = File.GetArticleDescription(rank);

							string command;
							// The quantity is compared as text, so only exactly "1" gives the
							// singular sentence; any other text, "01" included, uses the plural
							// form.
							if (day.CustomerQuantity == "1")
							{
								command = string.Format("Commande d'un article \"{0}\"", desc);
							}
							else
							{
								command = string.Format("Commande de {1} articles \"{0}\"", desc, day.CustomerQuantity);
							}
							info.Add("article", command);
						}
					}
				}

				return info;
			}
		}


		/// <summary>
		/// The pen width grows by one per 500 pixels of the smaller side, at least 1, and the
		/// margins follow from it. Example: hoping for 1000 by 800 gives pen width 1, months of 245
		/// by 255 and an exact size of 997 by 779, slightly smaller because months and days take
		/// whole pixels. The margin fields it stores are what the other layout helpers then read.
		/// </summary>
		public void YearExactSize(Size hopeSize, out Size exactSize, out int penWidth)
		{
			//	Calcule la taille recommandée pour une année en fonction d'une taille proposée.
			int size = System.Math.Min(hopeSize.Width, hopeSize.Height);
			penWidth = System.Math.Max(1, size/500);
			this.InitializeScale(hopeSize, penWidth);

			Size monthSize = this.RealMonthSize(hopeSize);

			int dx = monthSize.Width*this.yearCellX+this.yearInternalMargin*(this.yearCellX-1)+this.yearExternalMargin*2;
			int dy = monthSize.Height*this.yearCellY+this.yearInternalMargin*(this.yearCellY-1)+this.yearExternalMargin*2;
			exactSize = new Size(dx, dy);
		}

		/// <summary>
		/// Inverse of RealDaySize built from whole day cells, so it never exceeds the slot it came
		/// from: with pen width 1, a 262-pixel-high slot gives days 32 high and a month 255 high.
		/// </summary>
		private Size MonthExactSize(Size hopeSize)
		{
			//	Calcule la taille recommandée pour un mois en fonction d'une taille proposée.
			Size daySize = this.RealDaySize(hopeSize);

			int dx = daySize.Width*this.monthCellX+this.monthInternalMargin*(this.monthCellX-1)+this.monthExternalMargin*2;
			int dy = daySize.Height*this.monthCellY+this.monthInternalMargin*(this.monthCellY-1)+this.monthExternalMargin*2;
			return new Size(dx, dy);
		}

		/// <summary>
		/// Every margin scales with the pen width. The inner month margin is negative so
		/// neighbouring day cells overlap by one pen width and their frames coincide instead of
		/// doubling.
		/// </summary>
		private void InitializeScale(Size size, int penWidth)
		{
			//	Précalcule les grandeurs des marges et autres paramètres en fonction de penWidth.
			this.penWidth = penWidth;

			this.yearExternalMargin  = 4*this.penWidth;
			this.yearInternalMargin  = 3*this.penWidth;

			this.monthExternalMargin = 3*this.penWidth;
			this.monthInternalMargin = -1*this.penWidth;
		}


		/// <summary>
		/// A press off every day leaves isMouseDown false, so later moves and the release select
		/// nothing; a press on a day highlights that single day at once.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			this.dragStart = this.Detect(e.X, e.Y);
			if (this.dragStart != -1)
			{
				this.isMouseDown = true;
				this.Modify(this.dragStart, this.dragStart, false);
			}
			this.OnInformationsChanged();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// The highlight is cleared before the edit, because an edit call leaves highlight
			// flags untouched. Releasing off the days gives -1 as the end, and Modify then edits
			// nothing, which cancels the drag.
			this.isMouseDown = false;
			this.Modify(-1, -1, false);

			int dragEnd = this.Detect(e.X, e.Y);
			this.Modify(this.dragStart, dragEnd, true);
			this.OnInformationsChanged();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			int day = this.Detect(e.X, e.Y);
			// Work happens only when the hovered day changes, so moving inside one cell neither
			// redraws nor raises InformationsChanged.
			if (this.lastDayHovered != day)
			{
				Cursor cursor;
				if (day == -1)
				{
					// -1 means over the control but not on a day, such as a margin or a month
					// title; the generic cursor is then shown, and a null cursor falls back to the
					// system default.
					cursor = this.MainWindow.CursorYear.Generic;
				}
				else
				{
					cursor = this.MainWindow.CursorYear.Get(this.MainWindow.MainTool, this.MainWindow.MainSelectionMode);
				}
				if (cursor == null)
				{
					this.Cursor = Cursors.Default;
				}
				else
				{
					this.Cursor = cursor;
				}

				if (this.lastDayHovered >= 0)
				{
					this.days[this.lastDayHovered].IsMouseHovered = false;
				}

				if (day != -1)
				{
					this.days[day].IsMouseHovered = true;
				}

				// While dragging, the highlight runs from the pressed day to the current one; a
				// move off the days passes -1, which clears the highlight until a day is reached
				// again.
				if (this.isMouseDown)
				{
					this.Modify(this.dragStart, day, false);
				}

				this.lastDayHovered = day;

				this.Invalidate();
				this.OnInformationsChanged();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			
			// Resetting to -2 rather than -1 makes re-entering over a non-day area still count as
			// a change in OnMouseMove. The event is raised even when no day was hovered.
			if (this.lastDayHovered >= 0)
			{
				this.days[this.lastDayHovered].IsMouseHovered = false;
				this.lastDayHovered = -2;

				this.Invalidate();
			}
			this.OnInformationsChanged();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The pen width and every margin depend on the control size, so any layout change,
			// such as a resize, needs a full repaint.
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Size exactSize;
			int penWidth;
			this.YearExactSize(this.Size, out exactSize, out penWidth);
			// The exact year is centred in the control: a 1000 by 800 control draws a 997 by 779
			// year starting at (1, 10).
			int ox = (this.Size.Width-exactSize.Width)/2;
			int oy = (this.Size.Height-exactSize.Height)/2;
			Rectangle rect = new Rectangle(ox, oy, exactSize.Width, exactSize.Height);

			this.YearPaint(e.Graphics, rect, penWidth);
		}

		/// <summary>
		/// Can draw onto any Graphics at any rectangle and pen width. The used tools list is
		/// rebuilt during each call, so afterwards it holds the tools of the days just drawn.
		/// </summary>
		public void YearPaint(Graphics graphics, Rectangle rect, int penWidth)
		{
			//	Dessine une année calendaire.
			this.usedTools.Clear();
			// Must run before PaintMonths, because the month and day rectangle helpers read the
			// margin fields; otherwise they would keep the margins of the last size computed.
			this.InitializeScale(rect.Size, penWidth);

			//	Dessine toute la surface avec la couleur de fond de l'année.
			SolidBrush backgroundBrush = new SolidBrush(this.backgroundColorYear);
			graphics.FillRectangle(backgroundBrush, rect);

			this.PaintMonths(graphics, rect);

			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black), this.penWidth);
			// A pen strokes centred on the line, so offsetting by half the pen width keeps the
			// whole frame inside rect.
			graphics.DrawRectangle(pen, rect.X+this.penWidth/2, rect.Y+this.penWidth/2, rect.Width-this.penWidth, rect.Height-this.penWidth);
			backgroundBrush.Dispose();
			pen.Dispose();
		}

		private void PaintMonths(Graphics graphics, Rectangle rect)
		{
			//	Dessine les 12 mois d'une année.
			if (!this.firstDay.IsValid ||
				rect.Width < 500 ||
				rect.Height < 400)
			{
				// Below 500 by 400 pixels, or before a valid FirstDay is set, no month is drawn,
				// leaving only the background and frame from YearPaint.
				return;
			}

			int offset = 0;
			int month = 1;

			for (int y=0; y<this.yearCellY; y++)
			{
				for (int x=0; x<this.yearCellX; x++)
				{
					// Months fill the grid left to right then top to bottom, January at top left;
					// offset is the sum of the lengths of the earlier months, which is the days
					// index of this month's first day.
					Structs.Date monthFirstDay = new Quanotra.Agenda.Structs.Date(1, month++, this.firstDay.Year);
					Rectangle r = this.GetMonthRect(rect, x, y);
					this.PaintMonth(graphics, r, monthFirstDay, offset);

					offset += monthFirstDay.DaysPerMonth;
				}
			}
		}

		private void PaintMonth(Graphics graphics, Rectangle rect, Structs.Date monthFirstDay, int offset)
		{
			//	Dessine un joli mois.
			SolidBrush backgroundBrush = new SolidBrush(this.backgroundColorMonth);
			graphics.FillRectangle(backgroundBrush, rect);

			//	Crée le rectangle pour le titre du mois.
			int height = this.RealDaySize(rect.Size).Height+this.monthInternalMargin;
			Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width, height);

			//	Dessine le nom du mois.
			SolidBrush brush;
			// A disabled control draws its month texts in white instead of black.
			if (this.Enabled)
			{
				brush = new SolidBrush(Misc.RealColor(Misc.ColorType.Black));
			}
			else
			{
				brush = new SolidBrush(Misc.RealColor(Misc.ColorType.White));
			}
			Font font = this.GetFontMonthTitle(height*4/10);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			graphics.DrawString(monthFirstDay.MonthName, font, brush, r, format);

			//	Crée le rectangle pour les noms de jours abrégés.
			font = this.GetFontMonthDow(height*4/10);
			int width = this.RealDaySize(rect.Size).Width+this.monthInternalMargin;
			// Labels start at the month's outer margin and step by a day width plus the inner
			// margin, the same pitch as GetDayRect, so each sits over its column.
			Rectangle dr = new Rectangle(this.monthExternalMargin+rect.X, rect.Y+height, width, height);

			//	Dessine les noms des jours abrégés.
			string[] dow = { "lu", "ma", "me", "je", "ve", "sa", "di" };
			for (int i=0; i<7; i++)
			{
				string t = dow[i];
				// Once a label cell is narrower than high, only the first letter of the
				// abbreviation is kept.
				if (dr.Width < dr.Height)
				{
					t = t.Substring(0,1);
				}
				graphics.DrawString(t, font, brush, dr, format);
				dr.Offset(width, 0);
			}

			this.PaintDays(graphics, rect, monthFirstDay, offset);

			//	Dessine les cadres autour des mois.
			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black), this.penWidth);
			graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width-1, rect.Height-1);
			// These two lines close off the title row and the weekday row.
			graphics.DrawLine(pen, rect.X, rect.Y+height, rect.X+rect.Width-1, rect.Y+height);
			graphics.DrawLine(pen, rect.X, rect.Y+height*2, rect.X+rect.Width-1, rect.Y+height*2);

			backgroundBrush.Dispose();
			brush.Dispose();
			format.Dispose();
			pen.Dispose();
		}

		private void PaintDays(Graphics graphics, Rectangle rect, Structs.Date monthFirstDay, int offset)
		{
			//	Dessine les jours d'un mois.
			int dow = -monthFirstDay.DayOfWeekRank;
			int daysPerMonth = monthFirstDay.DaysPerMonth;
			int i = offset;

			// Row 2 is the first week row, below the title and weekday rows.
			for (int y=2; y<this.monthCellY; y++)
			{
				for (int x=0; x<this.monthCellX; x++)
				{
					if (dow >= 0 && dow < daysPerMonth)
					{
						Rectangle r = this.GetDayRect(rect, x, y);
						string number = (dow+1).ToString(System.Globalization.CultureInfo.InvariantCulture);
						Structs.Day day = this.days[i++];
						this.PaintDay(graphics, r, number, day);
					}
					dow++;
				}
			}
		}

		private void PaintDay(Graphics graphics, Rectangle rect, string number, Structs.Day day)
		{
			//	Dessine un jour.
			if (this.days == null) return;

			List<Color> backColors;
			Color foreColor;
			// Drawing order matters: background colours, then order marks, day number, holiday
			// glyphs, and frames last so they stay on top.
			this.GetDayColors(day, out backColors, out foreColor, true);
			// Recording during paint keeps UsedTools in step with what is on screen.
			this.UsedToolsAdd(day);

			Painting.PaintFilledRectangle(graphics, rect, backColors);

			if (!this.isFirm && day.CustomerCommand != Structs.Day.Command.CustomerFree)
			{
				SolidBrush brush = new SolidBrush(foreColor);
				string t = day.CustomerQuantity;
				int q = Misc.GetInt(t);
				// A quantity from 1 to 5, as Misc.GetInt reads it, is drawn as that many dots
				// along the top; other values, 0 included, are written as text in the top 40
				// percent of the cell.
				if (q != 0 && q <= 5)
				{
					// Five dot slots share the width inside the pen borders: a 35-pixel cell with
					// pen width 1 gives diam 6 and dots 4 pixels wide.
					int diam = (rect.Width-this.penWidth*2)/5;
					for (int i=0; i<5; i++)
					{
						if (--q < 0)
						{
							break;
						}
						Rectangle r = new Rectangle(rect.X+this.penWidth+1+diam*i, rect.Y+this.penWidth+1, diam-2, diam-2);
						// In tiny cells diam-2 can be zero or less; each pass grows the dot by 2
						// pixels until it is more than 1 wide, so it stays visible.
						while (r.Width <= 1)
						{
							r.Inflate(1, 1);
						}
						graphics.FillEllipse(brush, r);
					}
				}
				else
				{
					Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height*4/10);
					int size = System.Math.Min(r.Width, r.Height);
					Font font = this.GetFontDayQuantity(size*6/10);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Near;  // à gauche
					format.LineAlignment = StringAlignment.Center;
					format.FormatFlags = StringFormatFlags.NoWrap;
					graphics.DrawString(t, font, brush, r, format);
					format.Dispose();
				}
				brush.Dispose();
			}

			SolidBrush numberBrush;
			if (this.Enabled)
			{
				numberBrush = new SolidBrush(foreColor);
			}
			else
			{
				numberBrush = new SolidBrush(Misc.RealColor(Misc.ColorType.White));
			}
			int numberSize = System.Math.Min(rect.Width, rect.Height);
			Font numberFont = this.GetFontDayNumber(numberSize*4/10);
			StringFormat numberFormat = new StringFormat();
			numberFormat.Alignment = StringAlignment.Center;
			numberFormat.LineAlignment = StringAlignment.Center;
			numberFormat.FormatFlags = StringFormatFlags.NoWrap;
			graphics.DrawString(number, numberFont, numberBrush, rect, numberFormat);

			if (day.IsFirmHoliday)
			{
				Painting.PaintToolGlyph(graphics, rect, MainWindow.Tool.FirmHoliday);
			}

			if (!this.isFirm && day.CustomerCommand == Structs.Day.Command.CustomerHoliday)
			{
				Painting.PaintToolGlyph(graphics, rect, MainWindow.Tool.CustomerHoliday);
			}

			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black), this.penWidth);
			// Shrinking by half a pen width keeps the stroke inside the cell. Today gets an inner
			// square two pen widths in, a bookmarked day a circle instead, and today wins when
			// both apply.
			rect = new Rectangle(rect.X+this.penWidth/2, rect.Y+this.penWidth/2, rect.Width-this.penWidth, rect.Height-this.penWidth);
			if (day.IsToday)
			{
				int o = this.penWidth*2;
				graphics.DrawRectangle(pen, rect.X+o, rect.Y+o, rect.Width-o*2, rect.Height-o*2);
			}
			else if (day.IsMark)
			{
				int o = this.penWidth;
				graphics.DrawEllipse(pen, rect.X+o, rect.Y+o, rect.Width-o*2, rect.Height-o*2);
			}
			graphics.DrawRectangle(pen, rect);
			// Hover draws a second frame one pen width inside the first, which thickens the
			// border.
			if (day.IsMouseHovered)
			{
				int o = this.penWidth;
				graphics.DrawRectangle(pen, rect.X+o, rect.Y+o, rect.Width-o*2, rect.Height-o*2);
			}

			numberBrush.Dispose();
			numberFormat.Dispose();
			pen.Dispose();
		}

		/// <summary>
		/// Priority: drag highlight first, then in the customer view the article colours of the
		/// day's command when their first colour is not white, then closed days (expired, past,
		/// plain), then expired, past, and white. A closed day keeps the closed text colour; the
		/// other cases derive the text colour from the first background.
		/// </summary>
		private void GetDayColors(Structs.Day day, out List<Color> backColors, out Color foreColor, bool isDayNumber)
		{
			//	Donne les couleurs d'arrière-plan et de premier plan d'un jour.
			backColors = new List<Color>();

			if (day.IsMouseHilited)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayHilited));
				foreColor = Misc.ForeColor(backColors[0], isDayNumber);
				return;
			}

			if (!this.isFirm)
			{
				List<Color> articleColors = File.GetArticleColors(day.CustomerCommand);
				if (articleColors[0] != Misc.RealColor(Misc.ColorType.White))
				{
					backColors.AddRange(articleColors);
					foreColor = Misc.ForeColor(articleColors[0], isDayNumber);
					return;
				}
			}

			if (day.IsExpired && day.IsFirmClosed)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayExpiredClosed));
				foreColor = Misc.RealColor(Misc.ColorType.DayTextClosed);
			}
			else if (day.IsPast && day.IsFirmClosed)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayPastClosed));
				foreColor = Misc.RealColor(Misc.ColorType.DayTextClosed);
			}
			else if (day.IsFirmClosed)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayFirmClosed));
				foreColor = Misc.RealColor(Misc.ColorType.DayTextClosed);
			}
			else if (day.IsExpired)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayExpired));
				foreColor = Misc.ForeColor(backColors[0], isDayNumber);
			}
			else if (day.IsPast)
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.DayPast));
				foreColor = Misc.ForeColor(backColors[0], isDayNumber);
			}
			else
			{
				backColors.Add(Misc.RealColor(Misc.ColorType.White));
				foreColor = Misc.ForeColor(backColors[0], isDayNumber);
			}
		}

		/// <summary>
		/// Follows the priority of GetDayColors: in the customer view an article order records only
		/// its article tool and stops; otherwise holiday glyph tools are recorded, then at most one
		/// tool for the background state.
		/// </summary>
		private void UsedToolsAdd(Structs.Day day)
		{
			//	Enregistre les outils utilisés d'un jour.
			if (!this.isFirm)
			{
				if (day.CustomerCommand >= Structs.Day.Command.CustomerCommandFirst && day.CustomerCommand <= Structs.Day.Command.CustomerCommandLast)
				{
					int rank = day.CustomerCommand-Structs.Day.Command.CustomerCommandFirst;
					this.UsedToolsAdd(MainWindow.Tool.CustomerCommandFirst+rank);
					return;
				}
			}

			if (day.IsFirmHoliday)
			{
				this.UsedToolsAdd(MainWindow.Tool.FirmHoliday);
			}

			if (day.CustomerCommand == Structs.Day.Command.CustomerHoliday)
			{
				this.UsedToolsAdd(MainWindow.Tool.CustomerHoliday);
			}

			if (day.IsExpired && day.IsFirmClosed)
			{
				this.UsedToolsAdd(MainWindow.Tool.DayExpired);
			}
			else if (day.IsPast && day.IsFirmClosed)
			{
				this.UsedToolsAdd(MainWindow.Tool.DayPast);
			}
			else if (day.IsFirmClosed)
			{
				this.UsedToolsAdd(MainWindow.Tool.FirmClosed);
			}
			else if (day.IsExpired)
			{
				this.UsedToolsAdd(MainWindow.Tool.DayExpired);
			}
			else if (day.IsPast)
			{
				this.UsedToolsAdd(MainWindow.Tool.DayPast);
			}
		}

		private void UsedToolsAdd(MainWindow.Tool tool)
		{
			//	Enregistre les outils utilisés.
			if (!this.usedTools.Contains(tool))
			{
				// Each tool is kept once, in order of first appearance during the paint.
				this.usedTools.Add(tool);
			}
		}

		private Font GetFontMonthTitle(float size)
		{
			//	Retourne la fonte utilisée pour le titre du mois, mémorisée.
			if (this.fontMonthTitle == null || this.fontMonthTitle.Size != size)
			{
				if (this.fontMonthTitle != null)
				{
					this.fontMonthTitle.Dispose();
				}
				this.fontMonthTitle = new Font("Microsoft Sans Serif", size, FontStyle.Bold);
			}

			return this.fontMonthTitle;
		}

		private Font GetFontMonthDow(float size)
		{
			//	Retourne la fonte utilisée pour les dows (jour de la semaine) du mois, mémorisée.
			if (this.fontMonthDow == null || this.fontMonthDow.Size != size)
			{
				if (this.fontMonthDow != null)
				{
					this.fontMonthDow.Dispose();
				}
				this.fontMonthDow = new Font("Microsoft Sans Serif", size, FontStyle.Regular);
			}

			return this.fontMonthDow;
		}

		private Font GetFontDayNumber(float size)
		{
			//	Retourne la fonte utilisée pour les nombres (numéro du jour) des jours, mémorisée.
			if (this.fontDayNumber == null || this.fontDayNumber.Size != size)
			{
				if (this.fontDayNumber != null)
				{
					this.fontDayNumber.Dispose();
				}
				this.fontDayNumber = new Font("Microsoft Sans Serif", size, FontStyle.Bold);
			}

			return this.fontDayNumber;
		}

		private Font GetFontDayQuantity(float size)
		{
			//	Retourne la fonte utilisée pour les quantités des commandes des jours, mémorisée.
			if (this.fontDayQuantity == null || this.fontDayQuantity.Size != size)
			{
				if (this.fontDayQuantity != null)
				{
					this.fontDayQuantity.Dispose();
				}
				this.fontDayQuantity = new Font("Microsoft Sans Serif", size, FontStyle.Regular);
			}

			return this.fontDayQuantity;
		}


		private int Detect(int mx, int my)
		{
			//	Détecte le jour pointé par la souris.
			Size exactSize;
			int penWidth;
			// YearExactSize also resets the margin fields to the control's size, which
			// DetectMonths and DetectDays then read.
			this.YearExactSize(this.Size, out exactSize, out penWidth);
			// Centred as in OnPaint, so a hit falls on the day drawn under the mouse.
			int ox = (this.Size.Width-exactSize.Width)/2;
			int oy = (this.Size.Height-exactSize.Height)/2;
			Rectangle rect = new Rectangle(ox, oy, exactSize.Width, exactSize.Height);
			return this.DetectMonths(mx, my, rect);
		}
 
		private int DetectMonths(int mx, int my, Rectangle rect)
		{
			//	Détecte le jour pointé par la souris dans les mois.
			int offset = 0;
			int month = 1;
			// Month order and offset follow PaintMonths so the returned index points into days. A
			// point inside a month but not on a day, such as its title, lets the search go on and
			// end with -1.
			for (int y=0; y<this.yearCellY; y++)
			{
				for (int x=0; x<this.yearCellX; x++)
				{
					Structs.Date monthFirstDay = new Quanotra.Agenda.Structs.Date(1, month++, this.firstDay.Year);
					Rectangle r = this.GetMonthRect(rect, x, y);
					if (r.Contains(mx, my))
					{
						int i = this.DetectDays(mx, my, r, monthFirstDay, offset);
						if (i != -1)
						{
							return i;
						}
					}

					offset += monthFirstDay.DaysPerMonth;
				}
			}

			return -1;
		}

		private int DetectDays(int mx, int my, Rectangle rect, Structs.Date monthFirstDay, int offset)
		{
			//	Détecte le jour pointé par la souris dans un mois.
			int dow = -monthFirstDay.DayOfWeekRank;
			int daysPerMonth = monthFirstDay.DaysPerMonth;
			int i = offset;

			// Same walk as PaintDays, returning the days index instead of drawing.
			for (int y=2; y<this.monthCellY; y++)
			{
				for (int x=0; x<this.monthCellX; x++)
				{
					if (dow >= 0 && dow < daysPerMonth)
					{
						Rectangle r = this.GetDayRect(rect, x, y);
						// Each cell is tested 2 pixels larger than drawn, so a point on a shared
						// border goes to the first cell found in row order, the left or upper one.
						r.Inflate(2, 2);
						if (r.Contains(mx, my))
						{
							return i;
						}

						i ++;
					}
					dow ++;
				}
			}

			return -1;
		}


		private void Modify(int i1, int i2, bool action)
		{
			//	Effectue une action ou un survol de souris sur un ou des jours.
			//	Si seulement i2 est -1, il n'y a pas de survol mais juste un affichage.
			//	Si i1 et i2 sont -1, il n'y a ni survol, ni affichage.
			this.daysHilited = 0;
			int firstRank = this.firstDay.DayOfWeekRank;
			// rank is the weekday of i1 before the swap, which in every mouse call is the drag
			// start; Dow selection mode then keeps only days with that weekday. Example: a drag
			// from a Tuesday to the Monday two weeks later highlights just the two Tuesdays.
			int rank = (firstRank+i1)%7;
			int temp;

			// Ordering the ends makes a backwards drag select the same days as a forward one.
			if (i1 > i2)  // inverse les rangs ?
			{
				temp = i1;
				i1 = i2;
				i2 = temp;
			}

			MainWindow.Tool tool = this.MainWindow.MainTool;
			Structs.Day.Command command = Structs.Day.Command.CustomerFree;
			// Article tools are cast directly to Day.Command. The two enums must keep the same
			// numbers for articles. Any other tool leaves command at CustomerFree.
			if (tool >= MainWindow.Tool.CustomerCommandFirst && tool <= MainWindow.Tool.CustomerCommandLast)
			{
				command = (Structs.Day.Command)tool;
			}

			// A single-day click toggles: when the day already holds what the tool would put, the
			// tool is swapped for the matching eraser.
			if (action && i1 == i2 && i1 != -1)
			{
				if (this.IsFirm)
				{
					if (this.days[i1].IsFirmClosed && !this.days[i1].IsFirmHoliday && tool == MainWindow.Tool.FirmHoliday)
					{
						//	Pour une entreprise fermée, l'outil de vacances ajoute
						//	les vacances à la fermeture.
					}
					else if (!this.days[i1].IsFirmClosed && this.days[i1].IsFirmHoliday && tool == MainWindow.Tool.FirmClosed)
					{
						//	Pour une entreprise en vacances, l'outil de fermeture ajoute
						//	la fermeture aux vacances.
					}
					else if (this.days[i1].IsFirmHoliday || this.days[i1].IsFirmClosed)
					{
						//	Remplace par la gomme.
						tool = MainWindow.Tool.FirmClear;
					}
				}
				else
				{
					// A second click with the same article, or with the customer holiday tool on a
					// customer holiday, turns the tool into the eraser.
					if (this.days[i1].CustomerCommand == command && tool != MainWindow.Tool.CustomerHoliday)
					{
						//	Remplace par la gomme.
						tool = MainWindow.Tool.CustomerClear;
					}
					if (this.days[i1].CustomerCommand == Structs.Day.Command.CustomerHoliday && tool == MainWindow.Tool.CustomerHoliday)
					{
						//	Remplace par la gomme.
						tool = MainWindow.Tool.CustomerClear;
					}
				}
			}

			for (int i=0; i<this.days.Count; i++)
			{
				bool hilited = false;

				// Both ends must be valid; a -1 end, as from a press or release off the days,
				// highlights nothing.
				if (i1 != -1 && i2 != -1 && i >= i1 && i <= i2)
				{
					if (this.MainWindow.MainSelectionMode == MainWindow.SelectionMode.All)
					{
						hilited = true;
					}

					if (this.MainWindow.MainSelectionMode == MainWindow.SelectionMode.Dow)
					{
						int dow = (firstRank+i)%7;
						if (dow == rank)
						{
							hilited = true;
						}
					}

					// In the customer view, article tools skip closed days, firm holidays and
					// customer holidays, while the eraser and the customer holiday tool reach
					// every selected day.
					if (!this.isFirm)
					{
						if (tool == MainWindow.Tool.CustomerClear)  // gomme?
						{
							//	La gomme s'applique à tous les jours.
						}
						else if (tool == MainWindow.Tool.CustomerHoliday)
						{
							//	Les vacances du client s'appliquent à tous les jours.
						}
						else
						{
							if (this.days[i].IsFirmClosed ||
								this.days[i].IsFirmHoliday ||
								this.days[i].CustomerCommand == Structs.Day.Command.CustomerHoliday)
							{
								hilited = false;
							}
						}
					}
				}

				// Without action only highlight flags change; with action they are left as they
				// are, which is why OnMouseUp clears them in a separate call first.
				if (action)
				{
					if (hilited)
					{
						switch (tool)
						{
							case MainWindow.Tool.FirmClear:
								// On a day both closed and on holiday the eraser removes the
								// holiday only; a further erase reopens the day.
								if (this.days[i].IsFirmClosed && this.days[i].IsFirmHoliday)
								{
									this.days[i].IsFirmHoliday = false;  // enlève seulement les vacances
								}
								else
								{
									this.days[i].IsFirmHoliday = false;  // enlève vacances et fermeture
									this.days[i].IsFirmClosed = false;
								}
								break;

							case MainWindow.Tool.FirmHoliday:
								this.days[i].IsFirmHoliday = true;  // met vacances
								break;

							case MainWindow.Tool.FirmClosed:
								this.days[i].IsFirmClosed = true;  // met fermeture
								break;

							case MainWindow.Tool.CustomerClear:
								this.days[i].CustomerCommand = Structs.Day.Command.CustomerFree;
								break;

							case MainWindow.Tool.CustomerHoliday:
								this.days[i].CustomerCommand = Structs.Day.Command.CustomerHoliday;
								break;

							// Any other tool edits only when it maps to an article; the day then
							// also takes the window's current quantity.
							default:
								if (command != Structs.Day.Command.CustomerFree)
								{
									this.days[i].CustomerCommand = command;
									this.days[i].CustomerQuantity = this.MainWindow.MainQuantity;
								}
								break;
						}

						this.isDirty = true;
					}
				}
				else
				{
					this.days[i].IsMouseHilited = hilited;
				}

				// The count includes days edited on release and feeds the status shown during a
				// drag.
				if (hilited)
				{
					this.daysHilited ++;
				}
			}

			this.Invalidate();
		}


		private Rectangle GetMonthRect(Rectangle rect, int x, int y)
		{
			//	Retourne le rectangle pour un mois.
			Size monthSize = this.RealMonthSize(rect.Size);
			// rect is the whole year area: with pen width 1 and months 245 wide, column x = 2
			// starts 4 + 248*2 = 500 pixels in.
			int ox = this.yearExternalMargin+(monthSize.Width+this.yearInternalMargin)*x;
			int oy = this.yearExternalMargin+(monthSize.Height+this.yearInternalMargin)*y;
			return new Rectangle(rect.X+ox, rect.Y+oy, monthSize.Width, monthSize.Height);
		}

		private Rectangle GetDayRect(Rectangle rect, int x, int y)
		{
			//	Retourne le rectangle pour un jour.
			Size daySize = this.RealDaySize(rect.Size);
			// rect is the month; the negative inner margin makes the pitch one pen width less than
			// a day, so with days 35 wide column 1 starts at 3 + 34 = 37, overlapping column 0 by
			// one pixel.
			int ox = this.monthExternalMargin+(daySize.Width+this.monthInternalMargin)*x;
			int oy = this.monthExternalMargin+(daySize.Height+this.monthInternalMargin)*y;
			return new Rectangle(rect.X+ox, rect.Y+oy, daySize.Width, daySize.Height);
		}

		private Size RealMonthSize(Size size)
		{
			//	Retourne les dimensions exactes d'un mois en fonction du rectangle donné pour l'année calendaire.
			int width = size.Width;
			// Splits the year area into equal month slots; integer division drops any remainder,
			// and MonthExactSize then trims each slot to whole day cells.
			width -= this.yearExternalMargin*2;
			width -= this.yearInternalMargin*(this.yearCellX-1);
			width /= this.yearCellX;

			int height = size.Height;
			height -= this.yearExternalMargin*2;
			height -= this.yearInternalMargin*(this.yearCellY-1);
			height /= this.yearCellY;

			return this.MonthExactSize(new Size(width, height));
		}

		private Size RealDaySize(Size size)
		{
			//	Retourne les dimensions exactes d'un jour en fonction du rectangle donné pour le mois.
			int width = size.Width;
			// Subtracting the negative inner margin adds it back: a 245-wide month with pen width
			// 1 gives 245 - 6 + 6 = 245, divided by 7 gives 35.
			width -= this.monthExternalMargin*2;
			width -= this.monthInternalMargin*(this.monthCellX-1);
			width /= this.monthCellX;

			int height = size.Height;
			height -= this.monthExternalMargin*2;
			height -= this.monthInternalMargin*(this.monthCellY-1);
			height /= this.monthCellY;

			return new Size(width, height);
		}


		//	Evénement InformationsChanged pour mettre à jour la description.
		protected void OnInformationsChanged()
		{
			// The null check skips raising when no handler is attached.
			if (this.InformationsChanged != null)
			{
				this.InformationsChanged(this, new EventArgs());
			}
		}

		public event EventHandler InformationsChanged;


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				// The cached fonts go with the widget.
				foreach (Font font in new Font[] { this.fontMonthTitle, this.fontMonthDow, this.fontDayNumber, this.fontDayQuantity })
				{
					if (font != null)
					{
						font.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		private System.ComponentModel.IContainer components = null;
		private MainWindow					mainWindow;
		private Structs.Date					firstDay;
		private Structs.Date					todayDate;
		private Structs.Date					markDate;
		private Structs.Date					expirationDate;
		private Color						backgroundColor;
		private Color						backgroundColorYear;
		private Color						backgroundColorMonth;
		/// <summary>
		/// Indexed by day of year from zero; Detect returns such indexes, and Modify and the paint
		/// loops use them.
		/// </summary>
		private List<Structs.Day>			days;
		private List<MainWindow.Tool>		usedTools;
		private bool						isFirm;
		private bool						isDirty;
		/// <summary>
		/// -2 when no day is tracked, -1 over the control but off the days, otherwise an index into
		/// days.
		/// </summary>
		private int							lastDayHovered;
		/// <summary>
		/// Index of the pressed day, or -1 when the press missed; kept until the next press.
		/// </summary>
		private int							dragStart;
		private bool						isMouseDown;
		/// <summary>
		/// Number of days highlighted or edited by the last Modify call.
		/// </summary>
		private int							daysHilited;
		private Font						fontMonthTitle;
		private Font						fontMonthDow;
		private Font						fontDayNumber;
		private Font						fontDayQuantity;

		/// <summary>
		/// 4 columns by 3 rows give the 12 months that PaintMonths and DetectMonths walk.
		/// </summary>
		private int							yearCellX			= 4;
		private int							yearCellY			= 3;
		/// <summary>
		/// Starting values only; InitializeScale replaces these margins and the pen width each time
		/// a layout is computed.
		/// </summary>
		private int							yearExternalMargin	= 4;
		private int							yearInternalMargin	= 3;

		private int							monthCellX			= 7;
		/// <summary>
		/// Title, weekday names and six week rows: enough for a 31-day month whose first day falls
		/// in the last column.
		/// </summary>
		private int							monthCellY			= 8;
		private int							monthExternalMargin	= 3;
		/// <summary>
		/// Negative so adjacent day cells overlap and share one frame line.
		/// </summary>
		private int							monthInternalMargin	= -1;
		private int							penWidth			= 1;

		/// <summary>
		/// Passed to Misc.PastelColor by the BackgroundColor setter; the year tint uses the lower
		/// brightness value, the month tint the higher one.
		/// </summary>
		private const double pastelSaturation = 0.1;
		private const double pastelBrightnessYear = 0.63;
		private const double pastelBrightnessMonth = 0.89;
	}
}
