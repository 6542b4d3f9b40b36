/*
 * Checks how the year files are read, navigated and written, and how the settings INI is parsed.
 * Runs go through Harness.Run with ShowDate three years ahead, the last year of the default
 * customer range, so the next-year button starts disabled. The other tests call the static File
 * methods directly to load crafted customer and settings files and query the years and days they
 * produce.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quanotra.Agenda.Widgets;
using Xunit;
using Day = Quanotra.Agenda.Structs.Day;

namespace Quanotra.Agenda.Tests
{
	public class FileTests
	{
		/// <summary>
		/// ShowDate three years ahead opens the last year the default customer file holds.
		/// </summary>
		static readonly int now = DateTime.Now.Year;

		static readonly string[] settings =
		{
			"[DATA]",
			"ShowDate=1.1." + (now+3),
			"[SELECTION]",
			"A=Pain",
			"[QUANTITY]",
			"1=1",
			"2=2",
			"3=5",
		};

		[Fact]
		public void YearButtons_GoOnlyWhereTheCustomerFileHasAYear_AndKeepTheShownYearsEdits()
		{
			Harness.Run(Harness.Files(settings), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				Control previous = Harness.Find<Control>(window, "buttonPrevYear");
				Control following = Harness.Find<Control>(window, "buttonNextYear");
				// From the last year only going back is possible; five steps reach now-2, the
				// first year.
				Assert.True(previous.Enabled);
				Assert.False(following.Enabled);

				int day = Harness.Day(year, Harness.Weekday(now+3, 1, 4), 1);
				Harness.Click(year, day);

				int steps = 0;
				while ( previous.Enabled )
				{
					Harness.Click(previous);
					steps++;
					// Every step back enables the next-year button again.
					Assert.True(following.Enabled);
				}
				Assert.Equal(5, steps);
				Assert.Equal((now-2).ToString(), Harness.Text(window, "labelYear"));

				for ( int i = 0; i < 5; i++ )
				{
					Harness.Click(following);
				}
				Assert.Equal((now+3).ToString(), Harness.Text(window, "labelYear"));
				// The click made before the round trip is still there after five steps back and
				// five forward.
				Assert.Equal(Day.Command.CustomerCommandFirst, year.Days[day].CustomerCommand);
			});
		}

		[Fact]
		public void Accept_WritesTheFirmFileToTheSecondArgumentAndTheCustomerFileToTheLast()
		{
			// A fourth argument takes the customer file, so the third path must stay unwritten.
			string[] files = Harness.Files(settings).Concat(new[] { Harness.Path(Guid.NewGuid() + ".txt") }).ToArray();
			int article = 0, holiday = 0, closed = 0;

			Harness.Run(files, window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				// A Monday, so the next two days are weekdays too.
				article = Enumerable.Range(31, 7).Single(i => year.Days[i].Date.DayOfWeekRank == 0);
				holiday = article+1;
				closed = article+2;
				// 5 on an article, then the customer holiday tool. After switching to firm mode
				// the click lands as FirmClosed, and tools[1] then sets a firm holiday on the
				// customer-holiday day.
				Harness.Click(Harness.Find<Control>(window, "QuantityButton2"));
				Harness.Click(year, article);
				Harness.Click(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox")[1]);
				Harness.Click(year, holiday);
				Harness.Click(Harness.Find<Control>(window, "RadioButton1"));
				Harness.Click(year, closed);
				Harness.Click(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox")[1]);
				Harness.Click(year, holiday);

				Harness.Click(Harness.Find<Control>(window, "buttonOK"));
			});

			Assert.False(System.IO.File.Exists(files[2]));
			// Each line is "YYYY:" (5 characters) and then two characters per day. Offset
			// 5+article·2 therefore reads the article's pair and the next day's: "3A" is the third
			// quantity, 5, of article A, and "0Z" is the customer holiday.
			string line = System.IO.File.ReadAllLines(files[3]).Single(l => l.StartsWith((now+3) + ":"));
			Assert.Equal("3A0Z", line.Substring(5+article*2, 4));

			// Reopening with the written file as the customer file shows the edits again. The firm
			// marks come back from files[1].
			Harness.Run(new[] { files[0], files[1], files[3] }, window =>
			{
				Day[] days = Harness.Find<Year>(window, "year").Days.ToArray();
				Assert.Equal(Day.Command.CustomerCommandFirst, days[article].CustomerCommand);
				Assert.Equal("5", days[article].CustomerQuantity);
				Assert.Equal(Day.Command.CustomerHoliday, days[holiday].CustomerCommand);
				Assert.True(days[holiday].IsFirmHoliday && !days[holiday].IsFirmClosed);
				Assert.True(days[closed].IsFirmClosed && !days[closed].IsFirmHoliday);
				// Besides the default weekend closures, exactly these three days differ.
				Assert.Equal(3, days.Count(d => d.CustomerCommand != Day.Command.CustomerFree || d.IsFirmHoliday || d.IsFirmClosed != (d.Date.DayOfWeekRank >= 5)));
			});

			// Up to QuantityRangeMax=10, each quantity is saved in one character, so the days
			// after a quantity of 10 stay in place.
			string[] range = Harness.Files(settings.Take(5).Concat(new[] { "QuantityRangeMax=10" }).ToArray());
			// Here the quantities are the range up to 10, and QuantityButton9 is 10. Two adjacent
			// days are saved and reread, and both come back as 10.
			Harness.Run(range, window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				Harness.Click(Harness.Find<Control>(window, "QuantityButton9"));
				Harness.Click(year, article);
				Harness.Click(year, article+1);
				Harness.Click(Harness.Find<Control>(window, "buttonOK"));
			});
			Harness.Run(range, window =>
			{
				Day[] days = Harness.Find<Year>(window, "year").Days.ToArray();
				Assert.All(new[] { days[article], days[article+1] }, d => Assert.Equal("10", d.CustomerQuantity));
				Assert.Equal(Day.Command.CustomerCommandFirst, days[article+1].CustomerCommand);
			});
		}

		[Fact]
		public void CloseWithoutChanges_AsksNothingAndWritesNothing()
		{
			string[] files = Harness.Files(settings);
			Harness.Run(files, window =>
			{
				window.Close();
			});
			// Harness.Files doesn't create the year files, so neither exists after closing.
			Assert.False(System.IO.File.Exists(files[1]) || System.IO.File.Exists(files[2]));
		}

		[Fact]
		public void CustomerFile_SlidesToThreeYearsAheadAndIgnoresShortLines()
		{
			string path = Harness.Path(Guid.NewGuid() + ".txt");
			Harness.YearFile(path, now-5, now, d => d.Month == 6 && d.Day == 1 ? "0Z" : "00");
			string[] lines = System.IO.File.ReadAllLines(path);
			lines[4] = lines[4].Substring(0, 733);
			System.IO.File.WriteAllLines(path, lines);
			File.SettingsRead(Harness.Write("empty.ini"));
			File.YearFirmRead(path);

			File.YearCustomerRead(path);

			// Years now-3 to now+4: the years before now-2 and the short line are dropped, now+1
			// to now+3 are added, and now+4 is out of range.
			Assert.Equal(new[] { false, true, false, true, true, true, true, false },
				Enumerable.Range(now-3, 8).Select(File.YearCustomerIsExist));
			Assert.Equal(Day.Command.CustomerHoliday, File.YearGetDays(now-2).Single(d => d.Date.Month == 6 && d.Date.Day == 1).CustomerCommand);
			// An added year starts with every day CustomerFree.
			Assert.All(File.YearGetDays(now+1), d => Assert.Equal(Day.Command.CustomerFree, d.CustomerCommand));

			// An empty year file is read as a missing one.
			System.IO.File.WriteAllText(path, "");
			File.YearCustomerRead(path);
			File.YearFirmRead(path);
			// After an empty file, the default ranges come back, with firm weekend closures.
			Assert.True(File.YearCustomerIsExist(now-2) && File.YearCustomerIsExist(now+3));
			Assert.Contains(File.YearGetDays(now), d => d.IsFirmClosed);
		}

		[Fact]
		public void SettingsFile_ReadsKeysFromTheFirstSectionOnlyAndAnEmptyValueAsMissing()
		{
			File.SettingsRead(Harness.Write("sections.ini",
				"[DATA]", "CustomerTitle=", "FirmTitle=Fiduciaire=Dupont", "[SELECTION]", "A=Pain", "[DATA]", "CustomerTitle=Martin"));

			// Only the first DATA section counts, so the later CustomerTitle=Martin is ignored and
			// the empty value reads as null. A value is split at its first '=' only.
			Assert.Null(File.SettingsGet("DATA", "CustomerTitle"));
			Assert.Equal("Fiduciaire=Dupont", File.SettingsGet("DATA", "FirmTitle"));
			Assert.Null(File.SettingsGet("SELECTION", "B"));
			Assert.Null(File.SettingsGet("BITMAP", "Size"));
			// A file that doesn't exist gives false.
			Assert.False(File.SettingsRead(Harness.Path("missing.ini")));
		}
	}
}
