using Quanotra.Agenda.Structs;
using Quanotra.Agenda.Widgets;
using Xunit;

namespace Quanotra.Agenda.Tests
{
	public class EditingTests
	{
		static readonly string[] settings =
		{
			"[DATA]",
			"ShowDate=1.1." + Harness.NextYear,
			"[SELECTION]",
			"A=Pain;#F4A460",
			"[QUANTITY]",
			"1=1",
			"2=2",
			"3=5",
			"4=10",
		};

		[Fact]
		public void ArticleClickedBeforeAnyQuantity_MarksTheDayAndTellsTheOrder()
		{
			Harness.Run(Harness.Files(settings), window =>
			{
				Year year = Harness.Find<Year>(window, "year");
				Assert.Null(window.MainQuantity);
				int day = Harness.Day(year, Harness.Weekday(Harness.NextYear, 1, 4), 1);

				Harness.Click(year, day);

				Assert.Equal(Day.Command.CustomerCommandFirst, year.Days[day].CustomerCommand);
				Assert.Equal("Commande de  articles \"Pain\"", Harness.Text(window, "labelInfoArticle"));
			});
		}
	}
}
