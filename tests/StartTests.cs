/*
 * Checks what the window shows at start: the current year and default year ranges when there are
 * no arguments, and the articles, colours, quantities, titles and dates taken from a settings INI.
 * It also covers the read-only options and the -handle option that runs the window modally over an
 * owner.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quanotra.Agenda.Structs;
using Quanotra.Agenda.Widgets;
using Xunit;

namespace Quanotra.Agenda.Tests
{
	public class StartTests
	{
		[Fact]
		public void WithoutArguments_ShowsTheCurrentYearInCustomerModeWithDefaultYears()
		{
			int now = DateTime.Now.Year;
			Harness.Run(new string[0], window =>
			{
				Assert.Equal(now.ToString(), Harness.Text(window, "labelYear"));
				Assert.False(window.MainIsFirm);
				Assert.True(Harness.Find<RadioButton>(window, "RadioButton0").Checked);
				Assert.Equal("Client", Harness.Text(window, "labelClient"));

				// Customer file: two years back to three ahead.
				Assert.Equal(new[] { false, true, true, true, true, true, true, false },
					Enumerable.Range(now-3, 8).Select(File.YearCustomerIsExist));

				// Firm file: 2000 to 2099, Saturdays and Sundays closed.
				foreach ( int year in new[] { 2000, 2099 } )
				{
					// DayOfWeekRank 5 and 6 are Saturday and Sunday; 2100 lies past the firm
					// range, so nothing is closed.
					Assert.All(File.YearGetDays(year), d => Assert.Equal(d.Date.DayOfWeekRank >= 5, d.IsFirmClosed));
				}
				Assert.DoesNotContain(File.YearGetDays(2100), d => d.IsFirmClosed);
			});
		}

		[Fact]
		public void WithFiles_ShowsTheArticlesQuantitiesTitlesAndDatesOfTheSettings()
		{
			int next = Harness.NextYear;
			// Articles are listed out of order, and one has a lower-case key, one a digit key and
			// one, D, is made of A and C.
			string[] files = Harness.Files(
				"[PARAM]",
				"BackColor=#4080C0",
				"[DATA]",
				"ShowDate=15.3." + next,
				"ExpirationDate=30.6." + next,
				"CustomerTitle=Boulangerie Martin",
				"FirmTitle=Fiduciaire Dupont",
				"[SELECTION]",
				"a=Beurre",
				"D=A+C",
				"C=Lait;LightBlue",
				"A=Pain;#F4A460",
				"B=Croissants",
				"1=Farine",
				"[QUANTITY]",
				"1=1",
				"2=2",
				"3=5",
				"4=10");

			Harness.Run(files, window =>
			{
				ToolPaletteBox tools = Harness.Find<ToolPaletteBox>(window, "toolPaletteBox");
				// The eraser and holiday tools come first, then articles by key: digit, upper
				// case, lower case. D's name is built from A's and C's.
				Assert.Equal(new[] { "Supprimer", "Vacances", "Farine", "Pain", "Croissants", "Lait", "Pain et Lait", "Beurre" },
					tools.Childrens.Select(c => c.Text));
				Assert.Equal(new[] { "1", "A", "B", "C", "D", "a" },
					tools.Childrens.Skip(2).Cast<ToolButton>().Select(b => b.Letter));

				Color pain = Color.FromArgb(0xF4, 0xA4, 0x60);
				Color lait = Color.FromName("LightBlue");
				// An article with a colour keeps it, D gets both of its parts' colours, and
				// articles without one get an HSV colour whose hue differs per tool.
				Assert.Equal(new[] { Misc.ColorFromHSV(0, 45, 100) }, Painting.ToolColors(MainWindow.Tool.CustomerCommandFirst));
				Assert.Equal(new[] { pain }, Painting.ToolColors(MainWindow.Tool.CustomerCommandFirst+1));
				Assert.Equal(new[] { Misc.ColorFromHSV(30, 45, 100) }, Painting.ToolColors(MainWindow.Tool.CustomerCommandFirst+2));
				Assert.Equal(new[] { pain, lait }, Painting.ToolColors(MainWindow.Tool.CustomerCommandFirst+4));
				Assert.Equal(new[] { Misc.ColorFromHSV(80, 45, 100) }, Painting.ToolColors(MainWindow.Tool.CustomerCommandFirst+5));

				Assert.Equal(new[] { "1", "2", "5", "10" },
					Harness.Find<QuantityPaletteBox>(window, "quantityPaletteBox").Childrens.Select(c => c.Text));

				Assert.Equal("Agenda - Boulangerie Martin", window.Text);
				Assert.Equal("Boulangerie Martin", Harness.Text(window, "labelClient"));

				Year year = Harness.Find<Year>(window, "year");
				Assert.Equal(Color.FromArgb(0x40, 0x80, 0xC0), year.BackgroundColor);
				Assert.Equal(next.ToString(), Harness.Text(window, "labelYear"));
				// Only the ShowDate day is marked. The ExpirationDate day itself is not expired;
				// the day after is.
				Assert.Equal(new Date(15, 3, next), year.Days.Single(d => d.IsMark).Date);
				Assert.False(year.Days[Harness.Day(year, 30, 6)].IsExpired);
				Assert.True(year.Days[Harness.Day(year, 1, 7)].IsExpired);

				Harness.Click(Harness.Find<RadioButton>(window, "RadioButton1"));
				Assert.True(window.MainIsFirm);
				Assert.Equal("Fiduciaire Dupont", Harness.Text(window, "labelClient"));
			});

			// A ShowDate without its year is the next one to come.
			DateTime past = DateTime.Today.AddMonths(-2);
			// 1 of a month that is already two months past this year gives next year. In January,
			// past is November of last year, and past.Year+1 is this year, as expected.
			Harness.Run(Harness.Files("[DATA]", "ShowDate=1." + past.Month), window =>
			{
				Assert.Equal((past.Year+1).ToString(), Harness.Text(window, "labelYear"));
			});
		}

		[Fact]
		public void ReadOnlySettings_TakeTheToolsAwayOrKeepTheCustomerModeOnly()
		{
			string[] settings = { "[DATA]", "ShowDate=1.1." + Harness.NextYear, "[SELECTION]", "A=Pain" };

			Harness.Run(Harness.Files(settings.Concat(new[] { "[PARAM]", "ReadOnly=true" }).ToArray()), window =>
			{
				// ReadOnly leaves no tools, so a click on a weekday changes nothing.
				Assert.Equal(0, Harness.Find<ToolPaletteBox>(window, "toolPaletteBox").ChildrenCount);
				Year year = Harness.Find<Year>(window, "year");
				int day = Harness.Day(year, Harness.Weekday(Harness.NextYear, 1, 4), 1);
				Harness.Click(year, day);
				Assert.Equal(Structs.Day.Command.CustomerFree, year.Days[day].CustomerCommand);
			});

			// Even a firm mode kept from an earlier run stays off.
			System.IO.File.WriteAllLines(Harness.AgendaIni, new[] { "MainParam: Firm=true" });
			Harness.Run(Harness.Files(settings.Concat(new[] { "[PARAM]", "FirmReadOnly=true" }).ToArray()), window =>
			{
				Assert.Equal(0, Harness.Find<RadioPaletteBox>(window, "radioPaletteBox").ChildrenCount);
				Assert.False(window.MainIsFirm);
				Assert.Equal("Client", Harness.Text(window, "labelClient"));
				// Customer mode keeps the eraser, the holiday tool and the single article.
				Assert.Equal(3, Harness.Find<ToolPaletteBox>(window, "toolPaletteBox").ChildrenCount);
			}, keepSettings: true);
		}

		[Fact]
		public void HandleOption_RunsTheWindowModallyOverThatOwnerOnlyForAPositiveHexValue()
		{
			string[] files = Harness.Files("[DATA]", "CustomerTitle=Boulangerie Martin");
			using ( Form owner = new Form() )
			{
				// The owner's real window handle, written in lower-case hex.
				string handle = owner.Handle.ToInt64().ToString("x");
				Harness.Run(new[] { "-handle=" + handle }.Concat(files).ToArray(), window =>
				{
					Assert.True(window.Modal);
					Assert.Equal("Boulangerie Martin", Harness.Text(window, "labelClient"));
				});
			}

			// Zero and a value that is not hex leave the window modeless.
			foreach ( string handle in new[] { "0", "zz" } )
			{
				Harness.Run(new[] { "-handle=" + handle }, window => Assert.False(window.Modal));
			}
		}
	}
}
