/*
 * Drives the main window through Harness mouse events and checks what editing does to Year.Days
 * and to the information labels. The tests cover article tools with and without a quantity, the
 * Dow and All selection modes, the holiday and eraser tools in customer and firm mode, and the
 * hover and drag texts. They also check how MainTool and MainQuantity pull an out-of-range value
 * back to a configured one. Most runs open the next year through ShowDate, and FilesWithHolidays
 * adds one firm holiday and one customer holiday in a known March week.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Quanotra.Agenda.Widgets;
using Xunit;
using Day = Quanotra.Agenda.Structs.Day;

namespace Quanotra.Agenda.Tests
{
	public class EditingTests
	{
		/// <summary>
		/// The next year keeps every edited date after today. Only the buttonPrevYear steps in the
		/// information-line test reach today and the past.
		/// </summary>
		static readonly int next = Harness.NextYear;

		/// <summary>
		/// QuantityButton2 picks the third listed quantity, 5. Quantity letters in year files count
		/// from 1 in this list, so "1A" reads as one article and "3A" as 5.
		/// </summary>
		static readonly string[] settings =
		{
			"[DATA]",
			"ShowDate=1.1." + next,
			"[SELECTION]",
			"A=Pain;#F4A460",
			"[QUANTITY]",
			"1=1",
			"2=2",
			"3=5",
			"4=10",
		};

		/// <summary>
		/// Files where the firm is on holiday on the Tuesday of the first week from 8 March of the next
		/// year and the customer on its Wednesday, weekends closed.
		/// </summary>
		static string[] FilesWithHolidays(out DateTime monday, params string[] data)
		{
			// The first value of a key counts, so these go before the DATA section's own.
			string[] files = Harness.Files(settings.Take(1).Concat(data).Concat(settings.Skip(1)).ToArray());
			// Steps forward from 8 March to a Monday, so the week lies inside March. If 8 March is
			// a Thursday, monday becomes 12 March.
			DateTime week = new DateTime(next, 3, 8);
			while ( week.DayOfWeek != DayOfWeek.Monday )
			{
				week = week.AddDays(1);
			}
			// The firm file covers the previous and the next year. The Tuesday after monday gets
			// "0Z" and weekends "0Y", so the Tuesday is a firm holiday that stays CustomerFree
			// when dragged over.
			Harness.YearFile(files[1], next-1, next, d => Harness.IsWeekend(d) ? "0Y" : d == week.AddDays(1) ? "0Z" : "00");
			// The customer file covers six years. The Wednesday's "0Z" is read as CustomerHoliday,
			// as the drag test asserts.
			Harness.YearFile(files[2], next-3, next+2, d => d == week.AddDays(2) ? "0Z" : "00");
			monday = week;
			return files;
		}

		static int Index(Year year, DateTime date)
		{
			// Dates outside the shown year give -1.
			return Harness.Day(year, date.Day, date.Month);
		}

		[Fact]
		public void ArticleClickedBeforeAnyQuantity_MarksTheDayAndTellsTheOrder()
		{
			// Plain settings with no quantity button pressed, so MainQuantity starts as null.
			Harness.Run(Harness.Files(settings), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				Assert.Null(window.MainQuantity);
				// Harness.Weekday moves from 4 January to a Monday to Friday, so the click doesn't
				// land on a weekend.
				int day = Harness.Day(year, Harness.Weekday(next, 1, 4), 1);

				Harness.Click(year, day);

				Assert.Equal(Day.Command.CustomerCommandFirst, year.Days[day].CustomerCommand);
				// With no quantity the text keeps an empty gap, hence the two spaces.
				Assert.Equal("Commande de  articles \"Pain\"", Harness.Text(window, "labelInfoArticle"));
			});
		}

		[Fact]
		public void ArticleDragged_TakesTheQuantityOnFreeDaysOnlyAndOnOneWeekdayInDowMode()
		{
			DateTime monday;
			Harness.Run(FilesWithHolidays(out monday), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				// The third quantity, 5; SelectionButton1 is the All mode.
				Harness.Click(Harness.Find<Control>(window, "QuantityButton2"));
				Assert.Equal("5", window.MainQuantity);
				Harness.Click(Harness.Find<Control>(window, "SelectionButton1"));
				Assert.Equal(MainWindow.SelectionMode.All, window.MainSelectionMode);

				// Two weeks, Sunday to Sunday.
				Harness.Drag(year, Index(year, monday.AddDays(-1)), Index(year, monday.AddDays(13)));

				for ( int i = -1; i <= 13; i++ )
				{
					DateTime date = monday.AddDays(i);
					Day day = year.Days[Index(year, date)];
					// Fifteen days from i=-1 to 13. A day takes the article only if it is not a
					// weekend, not the firm holiday (i=1) and not the customer holiday (i=2). The
					// Wednesday keeps CustomerHoliday rather than being overwritten, and the
					// others stay CustomerFree with no quantity.
					bool free = !Harness.IsWeekend(date) && i != 1 && i != 2;
					Assert.Equal(free ? Day.Command.CustomerCommandFirst : (i == 2 ? Day.Command.CustomerHoliday : Day.Command.CustomerFree), day.CustomerCommand);
					Assert.Equal(free ? "5" : null, day.CustomerQuantity);
				}

				// Dow mode, dragged from a Thursday back to a Tuesday: the Thursdays between only.
				Harness.Click(Harness.Find<Control>(window, "SelectionButton0"));
				// monday+38 is the Thursday five weeks later (5·7+3). Sixteen days back is a
				// Tuesday, so the drag spans the Thursdays at i=-14, -7 and 0. In the checked
				// range -20..3 every other day, including the Thursday-aligned day i=-21 outside
				// it, must stay unmarked.
				DateTime thursday = monday.AddDays(38);
				Harness.Drag(year, Index(year, thursday), Index(year, thursday.AddDays(-16)));
				for ( int i = -20; i <= 3; i++ )
				{
					Day day = year.Days[Index(year, thursday.AddDays(i))];
					Assert.Equal(i % 7 == 0 && i >= -16, day.CustomerCommand == Day.Command.CustomerCommandFirst);
				}
			});
		}

		[Fact]
		public void HolidayAndEraser_ReachEveryDay_AndOneClickOnTheSameMarkClearsIt()
		{
			DateTime monday;
			Harness.Run(FilesWithHolidays(out monday), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				ToolPaletteBox tools = Harness.Find<ToolPaletteBox>(window, "toolPaletteBox");
				Harness.Click(Harness.Find<Control>(window, "SelectionButton1"));
				int first = Index(year, monday);
				int last = Index(year, monday.AddDays(6));

				// tools[1] is the holiday tool. Unlike an article, it marks all seven days,
				// weekends and both holidays included.
				Harness.Click(tools[1]);
				Assert.Equal(MainWindow.Tool.CustomerHoliday, window.MainTool);
				Harness.Drag(year, first, last);
				Assert.All(year.Days.GetRange(first, 7), d => Assert.Equal(Day.Command.CustomerHoliday, d.CustomerCommand));

				// tools[0] is the eraser; dragged backwards from Sunday to Monday, it clears the
				// same seven days.
				Harness.Click(tools[0]);
				Harness.Drag(year, last, first);
				Assert.All(year.Days.GetRange(first, 7), d => Assert.Equal(Day.Command.CustomerFree, d.CustomerCommand));

				// For the holiday tool and the first article tool, a second click on the day just
				// marked with that tool brings it back to CustomerFree.
				foreach ( ToolButton tool in new[] { tools[1], tools[2] } )
				{
					Harness.Click(tool);
					Harness.Click(year, first);
					Assert.NotEqual(Day.Command.CustomerFree, year.Days[first].CustomerCommand);
					Harness.Click(year, first);
					Assert.Equal(Day.Command.CustomerFree, year.Days[first].CustomerCommand);
				}
			});
		}

		[Fact]
		public void FirmTools_PutHolidayAndClosureOnOneDay_AndTheEraserTakesTheHolidayFirst()
		{
			Harness.Run(Harness.Files(settings), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				// The first weekday from 1 February of the shown year.
				int index = Harness.Day(year, Harness.Weekday(next, 2, 1), 2);
				Day day = year.Days[index];

				// RadioButton1 switches to firm mode, where the selected tool starts as
				// FirmClosed.
				Harness.Click(Harness.Find<Control>(window, "RadioButton1"));
				Assert.True(year.IsFirm);
				Assert.Equal(MainWindow.Tool.FirmClosed, window.MainTool);
				ToolPaletteBox tools = Harness.Find<ToolPaletteBox>(window, "toolPaletteBox");

				Harness.Click(year, index);
				Assert.True(day.IsFirmClosed && !day.IsFirmHoliday);
				// In firm mode tools[1] adds a holiday without removing the closure, so one day
				// carries both marks.
				Harness.Click(tools[1]);
				Harness.Click(year, index);
				Assert.True(day.IsFirmClosed && day.IsFirmHoliday);

				// The eraser takes one mark per click, holiday first, then closure.
				Harness.Click(tools[0]);
				Harness.Click(year, index);
				Assert.True(day.IsFirmClosed && !day.IsFirmHoliday);
				Harness.Click(year, index);
				Assert.False(day.IsFirmClosed || day.IsFirmHoliday);
			});
		}

		[Fact]
		public void InformationLine_TellsTheHoveredDayAndTheDaysSelectedWhileDragging()
		{
			DateTime monday;
			// These DATA keys go before the settings' own, so they win: 10 March becomes the
			// bookmarked day, and with expiry on 9 March it reads as expired while 9 March does
			// not.
			string[] files = FilesWithHolidays(out monday, "ShowDate=10.3." + next, "ExpirationDate=9.3." + next);
			// Both files are rewritten over FilesWithHolidays' version. The Sunday before monday
			// carries a mark in the firm file and a "0Z" in the customer file, monday gets "1A"
			// and the Thursday gets "3A".
			Harness.YearFile(files[1], next-1, next, d => Harness.IsWeekend(d) ? (d == monday.AddDays(-1) ? "0X" : "0Y") : "00");
			Harness.YearFile(files[2], next-3, next+2, d => d == monday.AddDays(-1) ? "0Z" : d == monday ? "1A" : d == monday.AddDays(3) ? "3A" : "00");
			CultureInfo french = new CultureInfo("fr-FR");
			// Formats a date in French long form through Misc.ToCapital, as the date label is
			// expected to show it.
			Func<DateTime, string> nice = d => Misc.ToCapital(d.ToString("dddd d MMMM yyyy", french));

			Harness.Run(files, window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				// Hovers a day and joins the week, date, status and article labels with "|".
				Func<DateTime, string> hover = d =>
				{
					Harness.Hover(year, Index(year, d));
					return string.Join("|", new[] { "labelInfoWeek", "labelInfoDate", "labelInfoStatus", "labelInfoArticle" }.Select(n => Harness.Text(window, n)));
				};

				DateTime sunday = monday.AddDays(-1);
				// The week label uses Monday-first weeks with the FirstFourDayWeek rule.
				int week = french.Calendar.GetWeekOfYear(sunday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
				// The Sunday lists its three statuses joined by " + " and has no article text.
				Assert.Equal(week + "|" + nice(sunday) + "|Jour férié + Jour de vacances de l'entreprise + Jour de vacances du client|", hover(sunday));
				Assert.EndsWith("|Commande d'un article \"Pain\"", hover(monday));
				Assert.EndsWith("|Commande de 5 articles \"Pain\"", hover(monday.AddDays(3)));
				Assert.Contains(nice(new DateTime(next, 3, 9)) + "|", hover(new DateTime(next, 3, 9)));
				Assert.Contains(nice(new DateTime(next, 3, 10)) + ", expiré, signet|", hover(new DateTime(next, 3, 10)));

				Harness.Click(Harness.Find<Control>(window, "SelectionButton1"));
				Harness.Click(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox")[1]);
				// With the holiday tool, pressing on the next Monday and moving to Sunday counts 1
				// and then 7 selected days before the release.
				Harness.Press(year, Index(year, monday.AddDays(7)));
				Assert.Equal("1 jour sélectionné", Harness.Text(window, "labelInfoStatus"));
				Harness.Hover(year, Index(year, monday.AddDays(13)));
				Assert.Equal("7 jours sélectionnés", Harness.Text(window, "labelInfoStatus"));
				Harness.Release(year, Index(year, monday.AddDays(13)));

				DateTime today = DateTime.Today;
				// The shown year is the next one, so one step back shows the current year with
				// today marked, and a second step shows last year, where 1 June is in the past.
				Harness.Click(Harness.Find<Control>(window, "buttonPrevYear"));
				Assert.EndsWith(nice(today) + ", aujourd'hui", hover(today).Split('|')[1]);
				Harness.Click(Harness.Find<Control>(window, "buttonPrevYear"));
				Assert.EndsWith(", passé", hover(new DateTime(today.Year-1, 6, 1)).Split('|')[1]);

				// In a widget larger than the days need, they are drawn centred, and the mouse
				// finds the day drawn under it: the right edge of a Monday stays on it.
				Size exact;
				int pen;
				// YearExactSize gives the size the days need; setting it first makes the later
				// 20-pixel growth leave exactly 10 pixels of margin each way.
				year.YearExactSize(year.Size, out exact, out pen);
				year.Size = exact;
				// DayOfWeekRank 0 is Monday, so this is the first Monday of June.
				int day = year.Days.FindIndex(d => d.Date.Month == 6 && d.Date.DayOfWeekRank == 0);
				Point centre = Harness.Place(year, day);
				int right = centre.X;
				// Walks right pixel by pixel while the hovered day is still that Monday, leaving
				// right on its last hovered pixel.
				while ( Harness.Hover(year, new Point(right+1, centre.Y)) == day )
				{
					right++;
				}
				// 20 pixels more hold the same days, drawn 10 pixels further right and down.
				year.Size = exact + new Size(20, 20);
				Assert.Equal(day, Harness.Hover(year, new Point(right+10, centre.Y+10)));
			});
		}

		[Fact]
		public void ToolAndQuantityRules_KeepToTheConfiguredArticlesAndQuantities()
		{
			// Two articles give tools CustomerCommandFirst and +1. The quantities are 1, 3, 5 and
			// 10.
			Harness.Run(Harness.Files("[SELECTION]", "A=Pain", "B=Croissants", "[QUANTITY]", "1=1", "2=3", "3=5", "4=10"), window =>
			{
				window.MainTool = MainWindow.Tool.CustomerCommandFirst+9;
				// A tool past the last article falls back to the last article.
				Assert.Equal(MainWindow.Tool.CustomerCommandFirst+1, window.MainTool);

				// Each value ends on a configured quantity: 7 goes to 5 and 8 to 10, the nearer
				// ones; 2, equally near 1 and 3, goes to 1; 0 stays 0.
				foreach ( var pair in new[] { new[] { "2", "1" }, new[] { "7", "5" }, new[] { "8", "10" }, new[] { "0", "0" } } )
				{
					window.MainQuantity = pair[0];
					Assert.Equal(pair[1], window.MainQuantity);
				}
			});

			// With no article and QuantityRangeMax, asking for the first article tool gives the
			// holiday tool instead.
			Harness.Run(Harness.Files("[QUANTITY]", "QuantityRangeMax=3"), window =>
			{
				window.MainTool = MainWindow.Tool.CustomerCommandFirst;
				Assert.Equal(MainWindow.Tool.CustomerHoliday, window.MainTool);
			});
		}
	}
}
