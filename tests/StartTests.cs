using System;
using System.Linq;
using System.Windows.Forms;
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
					Assert.All(File.YearGetDays(year), d => Assert.Equal(d.Date.DayOfWeekRank >= 5, d.IsFirmClosed));
				}
				Assert.DoesNotContain(File.YearGetDays(2100), d => d.IsFirmClosed);
			});
		}
	}
}
