/*
 * Stores window and panel layout settings in a text file. Name/value dictionaries held on
 * MainWindow are flattened into "name=value;name=value" strings by the three properties, so that
 * SettingsSerializer can write them in Save and rebuild them in Load. The typed Set/Get helpers
 * fill and read those dictionaries. Points and sizes are split across two keys, and string values
 * are escaped so the flattened form can be split back apart.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Globalization;

namespace Quanotra.Agenda
{
	class AppSettings
	{
		public AppSettings()
		{
		}

		/// <summary>
		/// Position et dimensions de la fenêtre principale.
		/// </summary>
		public string MainWindowBounds
		{
			get
			{
				// Rebuilds the string from the current dictionary on every read, so the saved text
				// always reflects the live settings.
				return ConvertSettingsDico(MainWindow.settingsMainWindowBounds);
			}

			set
			{
				// Replaces the MainWindow dictionary with a freshly parsed one rather than merging
				// into it.
				MainWindow.settingsMainWindowBounds = ConvertSettingsDico(value);
			}
		}

		/// <summary>
		/// Position du panel de paramètres.
		/// </summary>
		public string MainParam
		{
			get
			{
				return ConvertSettingsDico(MainWindow.settingsMainParam);
			}

			set
			{
				MainWindow.settingsMainParam = ConvertSettingsDico(value);
			}
		}

		/// <summary>
		/// Position du panel de la palette.
		/// </summary>
		public string MainPalette
		{
			get
			{
				return ConvertSettingsDico(MainWindow.settingsMainPalette);
			}

			set
			{
				MainWindow.settingsMainPalette = ConvertSettingsDico(value);
			}
		}

		public void Save()
		{
			//	Sérialise l'objet.
			SettingsSerializer.Serialize(File.Path("agenda.ini"), this);
		}

		public static AppSettings Load()
		{
			//	Charge les paramètres depuis le fichier.
			return SettingsSerializer.Deserialize<AppSettings>(File.Path("agenda.ini"));
		}

		public static void SetStringSettings(Dictionary<string, string> dico, string name, string value)
		{
			// A null or empty value removes the key, so GetStringSettings later returns false
			// instead of an empty string.
			if ( string.IsNullOrEmpty(value) )  // donnée nulle ?
			{
				if ( dico.ContainsKey(name) )  // existe pour l'instant ?
				{
					dico.Remove(name);
				}
			}
			else  // donnée non nulle ?
			{
				// Escapes the two separators of the flattened format, for example "a=b;c" is
				// stored as "a$EQ$b$PV$c"; GetStringSettings reverses it.
				dico[name] = value.Replace("=", "$EQ$").Replace(";", "$PV$");
			}
		}

		public static bool GetStringSettings(Dictionary<string, string> dico, string name, out string value)
		{
			if ( dico.ContainsKey(name) )
			{
				value = dico[name].Replace("$EQ$", "=").Replace("$PV$", ";");
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		public static void SetBoolSettings(Dictionary<string, string> dico, string name, bool value)
		{
			dico[name] = value?"true":"false";
		}

		public static bool GetBoolSettings(Dictionary<string, string> dico, string name, out bool value)
		{
			if ( dico.ContainsKey(name) )
			{
				// Any stored text other than exactly "true" reads back as false, yet the method
				// still returns true because the key exists.
				value = dico[name] == "true";
				return true;
			}
			else
			{
				value = false;
				return false;
			}
		}

		public static void SetPointSettings(Dictionary<string, string> dico, string name, Point value)
		{
			// One point takes two keys, for example name "Pos" with Point(10, -5) gives
			// "Pos.X"="10" and "Pos.Y"="-5".
			dico[name+".X"] = value.X.ToString(CultureInfo.InvariantCulture);
			dico[name+".Y"] = value.Y.ToString(CultureInfo.InvariantCulture);
		}

		public static bool GetPointSettings(Dictionary<string, string> dico, string name, out Point value)
		{
			// Both keys must be present; if only one is, the default point is returned with false.
			if ( dico.ContainsKey(name+".X") &&
				 dico.ContainsKey(name+".Y") )
			{
				string sx = dico[name+".X"];
				string sy = dico[name+".Y"];
				int x = int.Parse(sx);
				int y = int.Parse(sy);
				value = new Point(x, y);
				return true;
			}
			else
			{
				value = new Point();
				return false;
			}
		}
		
		public static void SetSizeSettings(Dictionary<string, string> dico, string name, Size value)
		{
			dico[name+".Width" ] = value.Width.ToString(CultureInfo.InvariantCulture);
			dico[name+".Height"] = value.Height.ToString(CultureInfo.InvariantCulture);
		}

		public static bool GetSizeSettings(Dictionary<string, string> dico, string name, out Size value)
		{
			if ( dico.ContainsKey(name+".Width") &&
				 dico.ContainsKey(name+".Height") )
			{
				string sw = dico[name+".Width"];
				string sh = dico[name+".Height"];
				int width  = int.Parse(sw);
				int height = int.Parse(sh);
				value = new Size(width, height);
				return true;
			}
			else
			{
				value = new Size();
				return false;
			}
		}

		public static void SetIntSettings(Dictionary<string, string> dico, string name, int value)
		{
			dico[name] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static bool GetIntSettings(Dictionary<string, string> dico, string name, out int value)
		{
			if ( dico.ContainsKey(name) )
			{
				string s = dico[name];
				value = int.Parse(s);
				return true;
			}
			else
			{
				value = 0;
				return false;
			}
		}

		public static string ConvertSettingsDico(Dictionary<string, string> dico)
		{
			//	Convertit un dictionnaire nom/valeurs en une chaîne tout entière.
			StringBuilder b = new StringBuilder();
			// The flag puts ";" only between pairs, so {X=10, Y=20} becomes "X=10;Y=20" with no
			// leading separator.
			bool first = true;
			foreach ( KeyValuePair<string, string> kv in dico )
			{
				if ( !first )
				{
					b.Append(";");
				}
				b.Append(kv.Key);
				b.Append("=");
				b.Append(kv.Value);
				first = false;
			}
			return b.ToString();
		}

		public static Dictionary<string, string> ConvertSettingsDico(string text)
		{
			//	Convertit une chaîne entière en un dictionnaire nom/valeurs.
			Dictionary<string, string> dico = new Dictionary<string, string>();

			// Null or empty text yields an empty dictionary.
			if ( !string.IsNullOrEmpty(text) )
			{
				string[] keyValuePair = text.Split(';');
				foreach ( string kv in keyValuePair )
				{
					string[] s = kv.Split('=');
					// Add throws if the same name appears twice in the text.
					dico.Add(s[0], s[1]);
				}
			}

			return dico;
		}
	}
}
