using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

namespace Quanotra.Agenda
{
	public static class Misc
	{
		public static Color ColorFromHSV(int h, int s, int v)
		{
			//	Retourne la couleur correspondante à une teinte "h", saturation "s" en %,
			//	valeur (en %).
			double r;
			double g;
			double b;
			// Saturation and value arrive as percentages and are scaled to 0..1; hue stays in
			// degrees, e.g. (120, 50, 100) gives s=0.5, v=1.0.
			ConvertHsvToRgb(h, s / 100.0, v / 100.0, out r, out g, out b);
			// Each channel is truncated, not rounded, so 0.999 maps to 254 rather than 255.
			return Color.FromArgb((int) (r*255), (int) (g*255), (int) (b*255));
		}

		public static Color ColorFromName(string name)
		{
			//	Retourne une couleur depuis son nom.
			if ( string.IsNullOrEmpty(name) )
			{
				return Color.White;
			}
			else if ( name.StartsWith("#") && name.Length == 7 )
			{
				// Only the exact form "#RRGGBB" takes this path; a three-digit or alpha form falls
				// through to Color.FromName.
				return HexStringToColor(name);
			}
			else
			{
				// Color.FromName does not throw on an unknown name; the caller gets a colour that
				// is not a known colour.
				return Color.FromName(name);
			}
		}

		private static Color HexStringToColor(string hex)
		{
			// The caller guarantees seven characters: a '#' then three two-digit hex pairs.
			Debug.Assert(hex.Length == 7);
			string r = hex.Substring(1, 2);
			string g = hex.Substring(3, 2);
			string b = hex.Substring(5, 2);
			return Color.FromArgb(HexStringToBase10Int(r), HexStringToBase10Int(g), HexStringToBase10Int(b));
		}

		/// <summary>
		/// Any pair that does not parse as hex, e.g. "zz", yields 0 instead of an exception, so a
		/// bad channel silently becomes 0.
		/// </summary>
		private static int HexStringToBase10Int(string hex)
		{
			int value = 0;
			try
			{
				value = Convert.ToInt32(hex, 16);
			}
			catch
			{
				value = 0;
			}
			return value;
		}

		/// <summary>
		/// Keeps only the hue of the input; saturation and brightness are replaced, both expected
		/// in 0..1.
		/// </summary>
		public static Color PastelColor(Color color, double saturation, double brightness)
		{
			// Returns a pastel version of the specified color.
			double h, s, v;
			double r = color.R/255.0;
			double g = color.G/255.0;
			double b = color.B/255.0;
			ConvertRgbToHsv(r, g, b, out h, out s, out v);

			// A gray input has no hue, so it stays gray at the requested brightness instead of
			// being tinted red by the h=0 default.
			if (s == 0)
			{
				// Gray scale.
				r = brightness;
				g = brightness;
				b = brightness;
			}
			else
			{
				s = saturation;
				v = brightness;
				ConvertHsvToRgb(h, s, v, out r, out g, out b);
			}
			return Color.FromArgb((int) (r*255), (int) (g*255), (int) (b*255));
		}

		/// <summary>
		/// Inputs are 0..1; outputs are h in degrees 0..360, s and v in 0..1.
		/// </summary>
		private static void ConvertRgbToHsv(double r, double g, double b, out double h, out double s, out double v)
		{
			double min_value = Math.Min(r, Math.Min(g, b));
			v = Math.Max(r, Math.Max(g, b));
			double C = v - min_value;
			if (v == 0)
				s = 0;
			else
				s = C/v;

			// With s zero, C is zero too, so the hue branch below would divide by zero; hue is set
			// to 0 instead.
			if (s == 0)
			{
				h = 0;
			}
			else
			{
				if (r == v)
					h = 60*(g - b)/C;
				else if (g == v)
					h = 120 + 60*(b - r)/C;
				else
					h = 240 + 60*(r - g)/C;
				// The red sector can give a negative angle, e.g. g<b gives -30, stored as 330.
				if (h < 0)
					h += 360;
			}
		}

		private static void ConvertHsvToRgb(double h, double s, double v, out double r, out double g, out double b)
		{
			if (s == 0)
			{
				// Gray scale.
				r = v;
				g = v;
				b = v;
			}
			else
			{
				while (h < 0) h += 360;
				while (h >= 360) h -= 360;
				// Splits the circle into six 60-degree sectors; e.g. h=150 gives sector 2 with
				// f=0.5.
				h /= 60;

				double f = h - Math.Floor(h);
				double p = v*(1 - s);
				double q = v*(1 - s*f);
				double t = v*(1 - s*(1 - f));
				switch ((int) h)
				{
					case 0:
						r = v;
						g = t;
						b = p;
						break;
					case 1:
						r = q;
						g = v;
						b = p;
						break;
					case 2:
						r = p;
						g = v;
						b = t;
						break;
					case 3:
						r = p;
						g = q;
						b = v;
						break;
					case 4:
						r = t;
						g = p;
						b = v;
						break;
					case 5:
						r = v;
						g = p;
						b = q;
						break;
					// The normalised hue keeps the sector in 0..5, so this branch is not reached
					// in practice.
					default:
						r = v;
						g = v;
						b = v;
						break;
				}
			}
		}

		/// <summary>
		/// Retourne la couleur du texte en fonction de la couleur du fond.
		/// </summary>
		/// <param name="backColor"></param>
		/// <param name="isDayNumber">Couleur pour les numéros de jour (plus gris) et pas pour le texte des appointements.</param>
		/// <returns></returns>
		public static Color ForeColor(Color backColor, bool isDayNumber)
		{
			// GetBrightness is the HSL lightness (0..1); below the midpoint white text is used on
			// any background.
			if ( backColor.GetBrightness() < 0.5 )  // fond sombre ?
			{
				return RealColor(ColorType.White);
			}
			else
			{
				if ( isDayNumber )
				{
					return RealColor(ColorType.DayText);
				}
				else
				{
					return RealColor(ColorType.Black);
				}
			}
		}

		public enum ColorType
		{
			Black,
			White,
			CursorShadow,	// ombrage du curseur (zone dénaturée)
			CustomerMode,	// couleur d'un appointement en mode client
			FirmMode,		// couleur d'un appointement en mode firme
			PaletteBack,	// couleur du fond de la palette
			PaletteFrame,	// couleur d'un cadre de palette
			DayText,
			DayHilited,
			DayFree,
			DayPast,
			DayPastClosed,
			DayExpired,
			DayExpiredClosed,
			DayFirmClosed,
			DayTextClosed,
			DayFirmHolidaySlash,
			DayCustomerHolidaySlash,
			ButtonSelected,		// texte d'un bouton d'outil sélectionné
			ButtonNormalBack,	// texte d'un bouton d'outil non sélectionné
			Green,			// mode de sélection choisi
			WheelB,			// mode de sélection non choisi
		}

		public static Color RealColor(ColorType color)
		{
			// Every entry is opaque except CursorShadow, which is drawn translucent over the
			// cells.
			int al = 255;  // opaque
			int r;
			int g;
			int b;

			switch ( color )
			{
				case ColorType.Black:
					r = 0; g = 0; b = 0;
					break;

				case ColorType.White:
					r = 255; g = 255; b = 255;
					break;

				case ColorType.CursorShadow:
					al = 75;
					r = 0; g = 0; b = 0;
					break;

				case ColorType.CustomerMode:  // gris
					r = 80; g = 80; b = 80;
					break;

				case ColorType.FirmMode:  // bleu
					r = 34; g = 54; b = 69;
					break;

				case ColorType.PaletteBack:
					r = 210; g = 210; b = 210;
					break;

				case ColorType.PaletteFrame:
					r = 240; g = 240; b = 240;
					break;

				case ColorType.DayText:  // texte des cellules
					r = 105; g = 105; b = 105;
					break;

				case ColorType.DayHilited:  // jour sélectionné
					r = 192; g = 232; b = 255;
					break;

				case ColorType.DayFree:  // couleur d'un jour libre
					r = 255; g = 255; b = 255;
					break;

				case ColorType.DayPast:  // couleur d'un jour du passé
					r = 235; g = 235; b = 245;
					break;

				case ColorType.DayExpired:  // couleur d'un jour du passé, fermé
					r = 245; g = 235; b = 235;
					break;

				case ColorType.DayFirmClosed:  // couleur d'un jour fermé par la firme
					r = 160; g = 160; b = 160;
					break;

				case ColorType.DayTextClosed:  // texte des cellules fermées
					r = 255; g = 255; b = 255;
					break;

				case ColorType.DayPastClosed:  // couleur d'un jour du passé fermé par la firme
					r = 160; g = 160; b = 180;
					break;

				case ColorType.DayExpiredClosed:  // couleur d'un jour du passé, fermé par client
					r = 180; g = 160; b = 160;
					break;

				case ColorType.DayFirmHolidaySlash:  // symbole d'un jour férié de la firme
					r = 80; g = 80; b = 80;
					break;

				case ColorType.DayCustomerHolidaySlash:  // symbole d'un jour férié du client
					r = 255; g = 0; b = 0;
					break;

				case ColorType.ButtonSelected:  // jaune
					r = 255; g = 220; b = 130;
					break;

				case ColorType.ButtonNormalBack:  // gris clair
					r = 235; g = 235; b = 235;
					break;

				case ColorType.Green:  // vert
					r = 140; g = 210; b = 120;
					break;

				case ColorType.WheelB:  // bleu gris
					r = 200; g = 210; b = 225;
					break;

				// Bright green makes an enum value without a case visible on screen.
				default:
					r = 0; g = 255; b = 0;
					break;
			}

			return Color.FromArgb(al, r, g, b);
		}

		/// <summary>
		/// Null, empty, or non-integer text, including overflow, yields 0; parsing is
		/// culture-independent.
		/// </summary>
		public static int GetInt(string n)
		{
			if ( string.IsNullOrEmpty(n) )
			{
				return 0;
			}
			else
			{
				int result;
				if ( int.TryParse(n, System.Globalization.NumberStyles.Integer, 
					System.Globalization.CultureInfo.InvariantCulture, out result) )
				{
					return result;
				}
				else return 0;
			}
		}

		/// <summary>
		///  Retourne un texte avec la première lettre en capitale.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string ToCapital(string text)
		{
			// Only the first character changes case, using the current culture; null and empty are
			// returned as they are.
			if ( !string.IsNullOrEmpty(text) && text.Length > 1 )
			{
				// bonjour => Bonjour
				return text.Substring(0, 1).ToUpper()+text.Substring(1);
			}
			else if ( !string.IsNullOrEmpty(text) && text.Length == 1 )
			{
				return text.ToUpper();
			}
			else
			{
				return text;
			}
		}
	}
}
