using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Quanotra.Agenda.Widgets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quanotra.Agenda.Tests
{
	/// <summary>
	/// Starts the program through Program.Main, as the host program does, and acts on its window
	/// the way a user does.
	/// </summary>
	static class Harness
	{
		static readonly string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "agenda-tests-" + Guid.NewGuid().ToString("N"));
		static readonly Dictionary<string, Dictionary<int, Point>> places = new Dictionary<string, Dictionary<int, Point>>();
		static Exception failure;

		static Harness()
		{
			// agenda.ini goes to $XDG_CONFIG_HOME/Quanotra/Agenda under Mono.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path("config"));
			Application.ThreadException += (s, e) => failure = failure ?? e.Exception;
			AppDomain.CurrentDomain.ProcessExit += (s, e) => System.IO.Directory.Delete(root, true);
		}

		public static string Path(string name)
		{
			System.IO.Directory.CreateDirectory(root);
			return System.IO.Path.Combine(root, name);
		}

		public static string Write(string name, params string[] lines)
		{
			string path = Path(name);
			System.IO.File.WriteAllLines(path, lines);
			return path;
		}

		public static readonly int NextYear = DateTime.Now.Year+1;

		/// <summary>
		/// The three files as the host program hands them on: this settings INI, and firm and
		/// customer year files that don't exist yet.
		/// </summary>
		public static string[] Files(params string[] settings)
		{
			string folder = Path(Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			string ini = System.IO.Path.Combine(folder, "settings.ini");
			System.IO.File.WriteAllLines(ini, settings);
			return new[] { ini, System.IO.Path.Combine(folder, "firm.txt"), System.IO.Path.Combine(folder, "customer.txt") };
		}

		/// <summary>
		/// A year file as the host program writes it: one line a year, "YYYY:" then two
		/// characters a day (quantity letter, then article letter or firm mark) for 366 days.
		/// </summary>
		public static void YearFile(string path, int first, int last, Func<DateTime, string> code)
		{
			var lines = new List<string>();
			for (int year = first; year <= last; year++)
			{
				var line = new System.Text.StringBuilder(year + ":");
				for (int i = 0; i < 366; i++)
				{
					line.Append(code(new DateTime(year, 1, 1).AddDays(i)));
				}
				lines.Add(line.ToString());
			}
			System.IO.File.WriteAllLines(path, lines);
		}

		public static bool IsWeekend(DateTime date)
		{
			return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
		}

		/// <summary>
		/// The first Monday to Friday from that date on.
		/// </summary>
		public static int Weekday(int year, int month, int day)
		{
			while (IsWeekend(new DateTime(year, month, day)))
			{
				day++;
			}
			return day;
		}

		public static string AgendaIni
		{
			get { return File.Path("agenda.ini"); }
		}

		/// <summary>
		/// Runs Program.Main with these arguments; inside gets the open window, which is closed
		/// afterwards without saving. A dialog left open is closed and fails the test. Unless
		/// keepSettings, the run starts without an earlier agenda.ini.
		/// </summary>
		public static void Run(string[] args, Action<MainWindow> inside, bool keepSettings = false)
		{
			if (!keepSettings)
			{
				System.IO.File.Delete(AgendaIni);
				MainWindow.settingsMainWindowBounds.Clear();
				MainWindow.settingsMainParam.Clear();
				MainWindow.settingsMainPalette.Clear();
			}
			// As in a new process, no settings are left from an earlier run.
			File.SettingsRead(Write("empty.ini"));
			failure = null;

			Timer start = new Timer { Interval = 10 };
			start.Tick += (s, e) =>
			{
				start.Stop();
				MainWindow window = Application.OpenForms.OfType<MainWindow>().Single();
				try
				{
					inside(window);
				}
				catch (Exception ex)
				{
					failure = failure ?? ex;
				}
				if (!window.IsDisposed)
				{
					Find<Year>(window, "year").IsDirty = false;
					window.Close();
				}
			};
			Timer guard = new Timer { Interval = 3000 };
			guard.Tick += (s, e) =>
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is MainWindow)).ToList())
				{
					failure = failure ?? new Exception("A dialog was left open: " + dialog.Text);
					dialog.DialogResult = DialogResult.No;
				}
			};
			start.Start();
			guard.Start();
			try
			{
				Unwrap(() => typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args }));
			}
			finally
			{
				start.Dispose();
				guard.Dispose();
			}
			if (failure != null)
			{
				ExceptionDispatchInfo.Capture(failure).Throw();
			}
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static string Text(MainWindow window, string name)
		{
			return Find<Control>(window, name).Text;
		}

		/// <summary>
		/// A click on a control, as the mouse gives it.
		/// </summary>
		public static void Click(Control control)
		{
			Mouse(control, "Click", EventArgs.Empty);
		}

		public static void Click(Year year, int day)
		{
			Drag(year, day, day);
		}

		/// <summary>
		/// Presses on one day, moves to the other and releases there.
		/// </summary>
		public static void Drag(Year year, int from, int to)
		{
			Press(year, from);
			Hover(year, to);
			Release(year, to);
		}

		public static void Press(Year year, int day)
		{
			Mouse(year, "MouseDown", Args(Place(year, day)));
		}

		public static void Release(Year year, int day)
		{
			Mouse(year, "MouseUp", Args(Place(year, day)));
		}

		public static void Hover(Year year, int day)
		{
			Mouse(year, "MouseMove", Args(Place(year, day)));
		}

		/// <summary>
		/// Moves the mouse to that point and gives the day hovered there, or -1.
		/// </summary>
		public static int Hover(Year year, Point point)
		{
			Mouse(year, "MouseMove", Args(point));
			return year.Days.FindIndex(d => d.IsMouseHovered);
		}

		/// <summary>
		/// Index of a date of the shown year in Year.Days.
		/// </summary>
		public static int Day(Year year, int day, int month)
		{
			return year.Days.FindIndex(d => d.Date.Day == day && d.Date.Month == month && d.Date.Year == year.FirstDay.Year);
		}

		/// <summary>
		/// Where a day lies on the widget, found by moving the mouse over it.
		/// </summary>
		public static Point Place(Year year, int day)
		{
			string key = year.Size + "/" + year.FirstDay.Year;
			Dictionary<int, Point> found;
			if (!places.TryGetValue(key, out found))
			{
				found = new Dictionary<int, Point>();
				var all = new Dictionary<int, List<Point>>();
				for (int y = 0; y < year.Height; y += 5)
				{
					for (int x = 0; x < year.Width; x += 5)
					{
						int hovered = Hover(year, new Point(x, y));
						if (hovered >= 0)
						{
							if (!all.ContainsKey(hovered))
							{
								all[hovered] = new List<Point>();
							}
							all[hovered].Add(new Point(x, y));
						}
					}
				}
				foreach (var kv in all)
				{
					found[kv.Key] = new Point((int)kv.Value.Average(p => p.X), (int)kv.Value.Average(p => p.Y));
				}
				Mouse(year, "MouseLeave", EventArgs.Empty);
				places[key] = found;
			}
			return found[day];
		}

		static MouseEventArgs Args(Point p)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
		}

		static void Mouse(Control control, string what, EventArgs e)
		{
			MethodInfo method = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic);
			Unwrap(() => method.Invoke(control, new object[] { e }));
		}

		static void Unwrap(Action action)
		{
			try
			{
				action();
			}
			catch (TargetInvocationException ex)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}
	}
}
