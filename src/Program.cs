/*
 * Starts the application: splits the command line into dash options and plain parameters, loads
 * settings, runs the main window and saves settings once that window closes. When a positive
 * hexadecimal handle option is given, the window is shown as a modal dialog owned by that native
 * window. Otherwise it runs as the main form of the message loop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quanotra.Agenda
{
	static class Program
	{
		public static List<string> args;
		static AppSettings settings;
		static Dictionary<string, string> options;

		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Program.args = ParseOptions(args);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			settings = AppSettings.Load();

			// ParseOptions must run first, because it creates the options dictionary that
			// FindOwnerHandle reads.
			Owner owner = FindOwnerHandle();

			if (owner == null)
			{
				Application.Run(new MainWindow());
			}
			else
			{
				Owner.Run(new MainWindow(), owner);
			}

			settings.Save();
		}


		private static Owner FindOwnerHandle()
		{
			Owner owner = null;
			string handle;

			// The value is read as hexadecimal, so -handle=1A2B gives 6699. A missing, empty,
			// non-hex or zero value leaves the result null.
			options.TryGetValue("handle", out handle);

			if (!String.IsNullOrEmpty(handle))
			{
				long lHandle;
				if (long.TryParse(handle, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out lHandle) &&
					lHandle > 0L)
				{
					return new Owner((IntPtr)lHandle);
				}
			}

			return owner;
		}

		
		private static List<string> ParseOptions(IEnumerable<string> args)
		{
			options = new Dictionary<string, string>();
			List<string> parametersOnly = new List<string>();

			foreach (var arg in args)
			{
				if (arg.StartsWith("-"))
				{
					string option;
					string value;

					// Splits at the first '=': -a=b=c gives option a with value b=c, and -flag
					// gives an empty value. A repeated option keeps its last value.
					int posEq = arg.IndexOf('=');
					if (posEq < 0)
					{
						option = arg.Substring(1);
						value = "";
					}
					else
					{
						option = arg.Substring(1, posEq - 1);
						value = arg.Substring(posEq + 1);
					}

					options[option] = value;
				}
				else
				{
					parametersOnly.Add(arg);
				}
			}

			return parametersOnly;
		}



		class Owner : IWin32Window
		{
			IntPtr handle;

			public Owner(IntPtr handle)
			{
				this.handle = handle;
			}

			public IntPtr Handle
			{
				get { return handle; }
			}

			public static void Run(Form form, Owner owner)
			{
				if (owner == null)
				{
					Application.Run(form);
				}
				else
				{
					form.ShowDialog(owner);
				}
			}

			public static DialogResult ShowDialog(Form form, Owner owner)
			{
				if (owner == null)
				{
					return form.ShowDialog();
				}
				else
				{
					return form.ShowDialog(owner);
				}
			}
		}
	}
}
