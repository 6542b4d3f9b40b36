/*
 * Checks agenda.ini. Closing the window records its bounds, the selected mode, tool, quantity and
 * palette state, and a later start with keepSettings reads them back. Reading a hand-written file
 * checks the line format and what happens when a key appears twice.
 */
using System;
using System.Drawing;
using Quanotra.Agenda.Widgets;
using System.Windows.Forms;
using Xunit;

namespace Quanotra.Agenda.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void Closing_RecordsTheWindowAndPalettes_AndTheNextStartRestoresThem()
		{
			string[] files = Harness.Files("[SELECTION]", "A=Pain", "[QUANTITY]", "1=1", "2=2", "3=5");

			Harness.Run(files, window =>
			{
				window.Location = new Point(20, 30);
				window.Size = new Size(900, 700);
				Harness.Click(Harness.Find<Control>(window, "QuantityButton2"));
				Harness.Click(Harness.Find<Control>(window, "SelectionButton1"));
				// glyphButtonExpand is clicked on the tool palette, which the next start shows
				// collapsed while the selection palette stays expanded.
				Harness.Click(Harness.Find<Control>(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox"), "glyphButtonExpand"));
				Harness.Click(Harness.Find<Control>(window, "RadioButton1"));
				Harness.Click(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox")[1]);
			});

			// keepSettings leaves the agenda.ini written by the first close in place.
			Harness.Run(files, window =>
			{
				Assert.Equal(new Point(20, 30), window.Location);
				Assert.Equal(new Size(900, 700), window.Size);
				Assert.True(window.MainIsFirm);
				Assert.Equal(MainWindow.Tool.FirmHoliday, window.MainTool);
				Assert.Equal("5", window.MainQuantity);
				Assert.Equal(MainWindow.SelectionMode.All, window.MainSelectionMode);
				Assert.False(Harness.Find<ToolPaletteBox>(window, "toolPaletteBox").IsExpanded);
				Assert.True(Harness.Find<SelectionPaletteBox>(window, "selectionPaletteBox").IsExpanded);
			}, keepSettings: true);
		}

		[Fact]
		public void AgendaIni_RefusesAMalformedLineAndOnlyWarnsOfADuplicateKey()
		{
			// A line without the "Name: " form throws FormatException.
			string path = Harness.Write("agenda-bad.ini", "// comment", "MainParam Firm=true");
			Assert.Throws<FormatException>(() => SettingsSerializer.Deserialize<AppSettings>(path));

			path = Harness.Write("agenda-twice.ini", "MainParam: Firm=true", "MainParam: Firm=false");
			SettingsSerializer.Deserialize<AppSettings>(path);
			// Of two values for one key, the first is kept.
			Assert.Equal("true", MainWindow.settingsMainParam["Firm"]);
		}
	}
}
