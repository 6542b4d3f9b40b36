/*
 * Keeps the agenda's settings and year data as static state. SettingsRead loads an INI-style text
 * file and builds two lists from its SELECTION and QUANTITY sections: articles (letter,
 * description, color, and possibly a combination of other articles) and quantities. Year data is
 * held in two line arrays, one for the firm and one for the customer, where each line is a
 * four-digit year, a colon and two characters per day. YearCustomerRead and YearFirmRead load or
 * build these arrays, YearGetDays decodes one year into merged Day objects, YearPutDays encodes
 * days back into the arrays, and the Write methods save them. Customer days are encoded and
 * decoded through the article and quantity lists, so SettingsRead must run before the year
 * methods.
 */
using Quanotra.Agenda.Structs;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Quanotra.Agenda
{
	public static class File
	{
		/// <summary>
		/// Loads the settings and rebuilds articles and quantities. With a null or empty filename,
		/// the lines already loaded are kept and only the lists are rebuilt. A failed read clears
		/// the lines and returns false without rebuilding, so the previous lists stay in place.
		/// </summary>
		public static bool SettingsRead(string filename)
		{
			if ( !string.IsNullOrEmpty(filename) )
			{
				try
				{
					File.settingsLines = System.IO.File.ReadAllLines(filename, Encoding.Default);
				}
				catch
				{
					File.settingsLines = null;
					return false;
				}
			}

			File.SettingsInitializeArticles();
			File.SettingsInitializeQuantities();

			return true;
		}

		/// <summary>
		/// rank is a position in the article list, the same value as a customer command minus
		/// CustomerCommandFirst. Any rank outside the list gives null.
		/// </summary>
		public static string GetArticleDescription(int rank)
		{
			if ( rank >= 0 && rank < File.settingsArticles.Count )
			{
				return File.settingsArticles[rank].NiceDescription;
			}

			return null;
		}

		/// <summary>
		/// A combined article gives one color per part, so a day can show all of them. Non-article
		/// commands, or a rank beyond the list, give a single white.
		/// </summary>
		public static List<Color> GetArticleColors(Day.Command command)
		{
			List<Color> colors = new List<Color>();

			if ( command >= Day.Command.CustomerCommandFirst && command <= Day.Command.CustomerCommandLast )
			{
				int rank = command - Day.Command.CustomerCommandFirst;
				if ( rank >= 0 && rank < File.settingsArticles.Count )
				{
					Article article = File.settingsArticles[rank];
					if ( article.Articles.Count == 0 )
					{
						colors.Add(article.Color);
					}
					else
					{
						foreach ( Article subarticle in article.Articles )
						{
							colors.Add(subarticle.Color);
						}
					}
				}
			}

			if ( colors.Count == 0 )
			{
				colors.Add(Quanotra.Agenda.Misc.RealColor(Quanotra.Agenda.Misc.ColorType.White));
			}

			return colors;
		}

		/// <summary>
		/// Returns the index of the first article whose letter matches exactly, case-sensitive, or
		/// -1. The index counts configured articles only: if just B and D are configured, D has
		/// rank 1.
		/// </summary>
		public static int SettingsArticleLetterToRank(string letter)
		{
			if ( !string.IsNullOrEmpty(letter) )
			{
				for ( int i = 0; i < File.settingsArticles.Count; i++ )
				{
					Article article = File.settingsArticles[i];
					if ( article.Letter == letter )
					{
						return i;
					}
				}
			}

			return -1;
		}

		public static List<Article> SettingsArticles
		{
			get
			{
				return File.settingsArticles;
			}
		}

		/// <summary>
		/// The first pass looks up each of the 62 EnumCharacters, in order, as a key in SELECTION,
		/// with the value "description;color". The second pass links combined articles to their
		/// parts.
		/// </summary>
		private static void SettingsInitializeArticles()
		{
			File.settingsArticles = new List<Article>();

			int j = 0;
			foreach ( string letter in File.EnumCharacters )
			{
				string line = File.SettingsGet("SELECTION", letter);

				if ( !string.IsNullOrEmpty(line) )
				{
					string[] words = line.Split(';');
					Color color;

					// Without a color part, the next default color is taken. j advances only here,
					// so articles with their own color use up no default color, and after ten it
					// wraps back to the first.
					if ( words.Length >= 2 )
					{
						color = Quanotra.Agenda.Misc.ColorFromName(words[1]);
					}
					else
					{
						color = File.defaultColors[j];
						j = (j+1)%File.defaultColors.Length;
					}

					Article article = new Article();
					article.Letter = letter;
					article.Description = words[0];
					article.Color = color;
					File.settingsArticles.Add(article);
				}
			}
			
			foreach ( Article article in File.settingsArticles )
			{
				if ( File.SettingsArticleIsEquation(article.Description) )
				{
					// A description such as "C+A" is rebuilt as "A+C", so parts are added in
					// sorted letter order. Letters that match no article are skipped.
					string[] letters = article.Description.Split('+');
					List<string> list = new List<string>(letters);
					string newDesc = File.SettingsArticleEquation(list);

					string[] words = newDesc.Split('+');
					foreach ( string srcLetter in words )
					{
						int sub = File.SettingsArticleLetterToRank(srcLetter);
						if ( sub != -1 )
						{
							Article dstArticle = File.settingsArticles[sub];
							// Only an article with no parts of its own is added as a part, so
							// combinations are not nested.
							if ( dstArticle.Articles.Count == 0 )
							{
								article.Articles.Add(dstArticle);
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// "A+B" and "A+B+C+D" qualify; "A", "A+BC", "A++B" (which has an empty part) and five
		/// parts do not.
		/// </summary>
		private static bool SettingsArticleIsEquation(string description)
		{
			//	L'article est une équation s'il contient un signe "+" fonction des lettres.
			string[] words = description.Split('+');
			if ( words.Length >= 2 && words.Length <= 4 )
			{
				for ( int i = 0; i < words.Length; i++ )
				{
					if ( words[i].Length != 1 )  // pas une lettre ?
					{
						return false;
					}
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// The caller's list is sorted in place with the default string comparer, then joined with
		/// "+". An empty list gives an empty string.
		/// </summary>
		public static string SettingsArticleEquation(List<string> letters)
		{
			//	Donne la description complète d'une équation à partir des
			//	lettres indiquées.
			letters.Sort();
			StringBuilder builder = new StringBuilder();
			for ( int i = 0; i < letters.Count; i++ )
			{
				if ( i > 0 )
				{
					builder.Append("+");
				}
				builder.Append(letters[i]);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Maps a quantity's number text to its one-character code in the year files. The first
		/// match wins, and null means none.
		/// </summary>
		private static string SettingsQuantityToLetter(string number)
		{
			foreach ( Quantity quantity in File.settingsQuantities )
			{
				if ( quantity.Number == number )
				{
					return quantity.Letter;
				}
			}
			return null;
		}

		/// <summary>
		/// The reverse lookup, from code to number text. The first match wins, or null.
		/// </summary>
		private static string SettingsLetterToQuantity(string letter)
		{
			foreach ( Quantity quantity in File.settingsQuantities )
			{
				if ( quantity.Letter == letter )
				{
					return quantity.Number;
				}
			}
			return null;
		}

		public static List<Quantity> SettingsQuantities
		{
			get
			{
				return File.settingsQuantities;
			}
		}

		private static void SettingsInitializeQuantities()
		{
			File.settingsQuantities = new List<Quantity>();

			// QuantityRangeMax is capped at 10. When it is zero or missing, quantities come from
			// the QUANTITY section letters; otherwise they are "1" to max, with the letters "1" to
			// "9" and "A" for 10, so each stays one character in the year files.
			int max = System.Math.Min(Quanotra.Agenda.Misc.GetInt(File.SettingsGet("QUANTITY", "QuantityRangeMax")), 10);
			if ( max == 0 )
			{
				// In letter mode, each of the 62 characters that has a non-empty value in QUANTITY
				// becomes a quantity, and the whole value is its number.
				foreach ( string letter in File.EnumCharacters )
				{
					string line = File.SettingsGet("QUANTITY", letter);
					if ( !string.IsNullOrEmpty(line) )
					{
						Quantity quantity = new Quantity();
						quantity.Letter = letter;
						quantity.Number = line;
						File.settingsQuantities.Add(quantity);
					}
				}
			}
			else
			{
				// A negative setting passes through Min unchanged, so this loop runs zero times
				// and there are no quantities.
				for ( int i = 1 ; i <= max ; i++ )
				{
					Quantity quantity = new Quantity();
					quantity.Letter = i.ToString( "X", System.Globalization.CultureInfo.InvariantCulture );
					quantity.Number = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
					File.settingsQuantities.Add(quantity);
				}
			}
		}

		/// <summary>
		/// Only the first section with the given title is searched, and the search stops at the
		/// next header. Keys are compared exactly, without trimming, so "Key = v" does not match
		/// "Key". The value is everything after the first "=", and the first matching key wins. An
		/// empty value, an absent key or no loaded lines all give null.
		/// </summary>
		public static string SettingsGet(string title, string subtitle)
		{
			//	Donne la valeur du paramétre "xx=xxx" dans la section "[xx]" du fichier INI.
			bool inBlock = false;
			if ( File.settingsLines != null )
			{
				foreach ( string line in File.settingsLines )
				{
					if ( line.StartsWith("[") && line.EndsWith("]") )
					{
						if ( inBlock )
						{
							break;
						}

						string section = line.Substring(1, line.Length-2);
						if ( section == title )
						{
							inBlock = true;
						}
						continue;
					}

					if ( !inBlock )
					{
						continue;
					}

					int rank = line.IndexOf("=");
					if ( rank == -1 )
					{
						continue;
					}

					string key = line.Substring(0, rank);
					if ( key == subtitle )
					{
						string value = line.Substring(rank+1);
						if ( string.IsNullOrEmpty(value) )
						{
							return null;
						}
						return value;
					}
				}
			}

			return null;
		}


		/// <summary>
		/// Any exception, including lines never loaded, becomes false.
		/// </summary>
		public static bool YearCustomerWrite(string filename)
		{
			//	Ecrit le fichier des années pour le client.
			try
			{
				System.IO.File.WriteAllLines(filename, File.yearCustomerLines, Encoding.Default);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool YearFirmWrite(string filename)
		{
			//	Ecrit le fichier des années pour le cabinet.
			try
			{
				System.IO.File.WriteAllLines(filename, File.yearFirmLines, Encoding.Default);
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Always returns true. An unreadable file is treated as an empty one.
		/// </summary>
		public static bool YearCustomerRead(string filename)
		{
			//	Lit le fichier des années pour le client.
			Date now = Date.Now;

			try
			{
				File.yearCustomerLines = System.IO.File.ReadAllLines(filename, Encoding.Default);
			}
			catch
			{
				File.yearCustomerLines = new string[0];
			}

			if ( File.yearCustomerLines.Length == 0 )
			{
				// Without a readable file, or with an empty one, six years are built: from two
				// years back to three years ahead of the current year.
				File.yearCustomerLines = new string[6];
				for ( int i = 0 ; i < File.yearCustomerLines.Length ; i++ )
				{
					int year = now.Year-2+i;
					File.yearCustomerLines[i] = File.YearCreateLine(year, false);
				}
			}

			//	Ajoute d'éventuelles années si besoin.
			int lastYear = Quanotra.Agenda.Misc.GetInt(File.yearCustomerLines[File.yearCustomerLines.Length-1].Substring(0,4));
			while ( lastYear < now.Year+3 )
			{
				for ( int i = 0 ; i < File.yearCustomerLines.Length-1 ; i++ )
				{
					File.yearCustomerLines[i] = File.yearCustomerLines[i+1];
				}
				File.yearCustomerLines[File.yearCustomerLines.Length-1] = File.YearCreateLine(++lastYear, false);
			}

			return true;
		}

		public static bool YearFirmRead(string filename)
		{
			//	Lit le fichier des années pour le cabinet.
			try
			{
				File.yearFirmLines = System.IO.File.ReadAllLines(filename, Encoding.Default);
			}
			catch
			{
				File.yearFirmLines = new string[0];
			}

			if ( File.yearFirmLines.Length == 0 )
			{
				// Without a readable file, or with an empty one, one line per year from 2000 to
				// 2099 is built.
				File.yearFirmLines = new string[100];
				for ( int i = 0 ; i < File.yearFirmLines.Length ; i++ )
				{
					int year = 2000+i;
					File.yearFirmLines[i] = File.YearCreateLine(year, true);
				}
			}

			// Unlike the customer data, no years are added or dropped here.
			return true;
		}

		/// <summary>
		/// Builds "YYYY:" followed by 366 two-character codes, 737 characters whatever the year's
		/// length. For the firm, days whose week rank from DayOfWeekRank is 5 or 6 are coded "0Y"
		/// (closed); every other day is "00".
		/// </summary>
		private static string YearCreateLine(int year, bool isFirm)
		{
			StringBuilder line = new StringBuilder();

			line.Append(year.ToString(System.Globalization.CultureInfo.InvariantCulture));
			line.Append(":");

			Date date = new Date(1, 1, year);

			int dayOfWeekRank = date.DayOfWeekRank;
			for ( int i = 0 ; i < 366 ; i++ )
			{
				if ( isFirm && ((((dayOfWeekRank+i)%7) == 5) || (((dayOfWeekRank+i)%7) == 6)) )
				{
					line.Append("0Y");
				}
				else
				{
					line.Append("00");
				}
			}

			return line.ToString();
		}

		/// <summary>
		/// Only lines that YearSearch accepts as well-formed count.
		/// </summary>
		public static bool YearCustomerIsExist(int year)
		{
			string line = File.YearSearch(File.yearCustomerLines, year);
			return ( line != null );
		}




		/// <summary>
		/// Takes the year from the first day, so the list must be non-empty, hold days of that one
		/// year, and start from the first day, one code pair per day. If an array has no line for
		/// that year, nothing is added to it.
		/// </summary>
		public static void YearPutDays(List<Day> days)
		{
			int year = days[0].Date.Year;

			StringBuilder firm = new StringBuilder();
			StringBuilder customer = new StringBuilder();

			firm.Append(year.ToString(System.Globalization.CultureInfo.InvariantCulture));
			firm.Append(":");

			customer.Append(year.ToString(System.Globalization.CultureInfo.InvariantCulture));
			customer.Append(":");

			foreach ( Day day in days )
			{
				firm.Append(File.YearPutDay(day, true));
				customer.Append(File.YearPutDay(day, false));
			}

			// A line of at least 365 day codes can be found again by YearSearch. A shorter one is
			// stored but later read as absent.
			File.YearPutLine(File.yearFirmLines, firm.ToString());
			File.YearPutLine(File.yearCustomerLines, customer.ToString());
		}

		/// <summary>
		/// Returns the quantity code followed by the article code. For the firm: "0X" closed and
		/// holiday, "0Y" closed, "0Z" holiday, "00" otherwise. For the customer: holiday is "0Z";
		/// an article command gives its letter with the quantity's letter, or "0" if the quantity
		/// is unknown; any other command is "00".
		/// </summary>
		private static string YearPutDay(Day day, bool isFirm)
		{
			string nb = "0";
			string article = "0";

			if ( isFirm )
			{
				if ( day.IsFirmClosed && day.IsFirmHoliday )
				{
					article = "X";
				}
				else if ( day.IsFirmClosed )
				{
					article = "Y";
				}
				else if ( day.IsFirmHoliday )
				{
					article = "Z";
				}
			}
			else
			{
				if ( day.CustomerCommand == Day.Command.CustomerHoliday )
				{
					nb = "0";
					article = "Z";
				}
				else
				{
					int rank = day.CustomerCommand-Day.Command.CustomerCommandFirst;
					if ( rank >= 0 && rank < File.settingsArticles.Count )
					{
						article = File.settingsArticles[rank].Letter;
					
						nb = File.SettingsQuantityToLetter(day.CustomerQuantity);
						if ( string.IsNullOrEmpty(nb) )
						{
							nb = "0";
						}
					}
				}
			}

			return nb+article;
		}

		/// <summary>
		/// Replaces the first line starting with the same "YYYY:" prefix, changing the array in
		/// place.
		/// </summary>
		private static void YearPutLine(string[] lines, string line)
		{
			string year = line.Substring(0, 5);

			for ( int i = 0 ; i < lines.Length ; i++ )
			{
				if ( lines[i].StartsWith(year) )
				{
					lines[i] = line;
					break;
				}
			}
		}



		/// <summary>
		/// Always returns 366 days. A year missing from either array gives default Day objects for
		/// that side, which are still dated, and the two sides are merged with new Day(f, c).
		/// </summary>
		public static List<Day> YearGetDays(int year)
		{
			string firm = File.YearSearch(File.yearFirmLines, year);
			string customer = File.YearSearch(File.yearCustomerLines, year);

			List<Day> result = new List<Day>();

			Date date = new Date(1, 1, year);

			for ( int i = 0 ; i < 366 ; i++ )
			{
				Day f = ( firm == null) ? new Day() : File.YearGetDay(firm, i, true);
				Day c = (customer == null) ? new Day() : File.YearGetDay(customer, i, false);

				Date d = date.Add(i);
				f.Date = d;
				c.Date = d;

				result.Add(new Day(f, c));
			}

			return result;
		}

		private static string YearSearch(string[] lines, int year)
		{
			string yearString = year.ToString(System.Globalization.CultureInfo.InvariantCulture);
			System.Diagnostics.Debug.Assert(yearString.Length == 4);
			if ( lines != null )
			{
				foreach ( string line in lines )
				{
					// 733+2 = 735 = 5 + 2×365, so a line needs the prefix and at least 365 day
					// codes to be found. The first matching line wins.
					if ( line.Length >= 733+2 && line[4] == ':' && line.Substring(0, 4) == yearString )
					{
						return line;
					}
				}
			}

			return null;
		}

		private static Day YearGetDay(string line, int dayRank, bool isFirm)
		{
			string twoChars;
			// Day rank n sits at 5+2n. If fewer than two characters remain, "00" is used: for
			// example, rank 365 in a line of 735 characters.
			int rank = 5+dayRank*2;
			if ( rank < line.Length-1 )
			{
				twoChars = line.Substring(rank, 2);
			}
			else
			{
				twoChars = "00";
			}

			return File.YearGetDay(twoChars, isFirm);
		}

		private static Day YearGetDay(string twoChars, bool isFirm)
		{
			System.Diagnostics.Debug.Assert(twoChars.Length == 2);
			string nb = twoChars.Substring(0, 1);
			string article = twoChars.Substring(1, 1);

			Day day = new Day();
			if ( isFirm )
			{
				switch ( article )
				{
					case "X":
						day.IsFirmClosed = true;
						day.IsFirmHoliday = true;
						break;

					case "Y":
						day.IsFirmClosed = true;
						break;

					case "Z":
						day.IsFirmHoliday = true;
						break;
				}
			}
			else
			{
				// "0" and "Z" are tested before the article lookup, so articles configured with
				// the letter "0" or "Z" read back as a free day and a holiday. An unknown letter
				// leaves the command as new Day() set it, and an unknown quantity code gives a
				// null quantity.
				if ( article == "0" )
				{
					day.CustomerCommand = Day.Command.CustomerFree;
				}
				else if ( article == "Z" )
				{
					day.CustomerCommand = Day.Command.CustomerHoliday;
				}
				else
				{
					int rank = File.SettingsArticleLetterToRank(article);
					if ( rank >= 0 && rank < File.settingsArticles.Count )
					{
						day.CustomerCommand = Day.Command.CustomerCommandFirst + rank;
					}
				}

				day.CustomerQuantity = File.SettingsLetterToQuantity(nb);
			}

			return day;
		}

		/// <summary>
		/// Yields 62 one-character strings: digits, then uppercase, then lowercase. This order sets
		/// the order of articles and quantities, and so the article ranks.
		/// </summary>
		private static IEnumerable<string> EnumCharacters
		{
			get
			{
				for ( int i = '0' ; i <= '9' ; i++ )
				{
					yield return string.Format("{0}", (char)i);
				}
				for ( int i = 'A' ; i <= 'Z' ; i++ )
				{
					yield return string.Format("{0}", (char)i);
				}
				for ( int i = 'a' ; i <= 'z' ; i++ )
				{
					yield return string.Format("{0}", (char)i);
				}
			}
		}

		/// <summary>
		/// Compares the lowercased extension. An unknown or missing extension falls back to BMP.
		/// </summary>
		public static ImageFormat BitmapType(string filename)
		{
			string ext = System.IO.Path.GetExtension(filename).ToLower();
			if ( !string.IsNullOrEmpty(ext) )
			{
				switch ( ext )
				{
					case ".bmp":
						return ImageFormat.Bmp;

					case ".tif":
					case ".tiff":
						return ImageFormat.Tiff;

					case ".png":
						return ImageFormat.Png;

					case ".jpg":
					case ".jpeg":
						return ImageFormat.Jpeg;

					case ".gif":
						return ImageFormat.Gif;
				}
			}

			return ImageFormat.Bmp;
		}

		/// <summary>
		/// Asks for the folder on every call; CreateDirectory does nothing if it already exists.
		/// </summary>
		public static string Path(string filename)
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			path = System.IO.Path.Combine(path, "Quanotra");
			path = System.IO.Path.Combine(path, "Agenda");
			System.IO.Directory.CreateDirectory(path);
			return System.IO.Path.Combine(path, filename);
		}

		/// <summary>
		/// A plain article, or a combined one whose Articles holds parts linked by
		/// SettingsInitializeArticles. A combined article's Description keeps its letter formula as
		/// written, such as "C+A".
		/// </summary>
		public class Article
		{
			public Article()
			{
				this.articles = new List<Article>();
			}

			public string Letter
			{
				get
				{
					return this.letter;
				}
				set
				{
					this.letter = value;
				}
			}

			public string NiceDescription
			{
				get
				{
					if ( this.articles.Count == 0 )
					{
						return this.Description;
					}
					else
					{
						StringBuilder builder = new StringBuilder();
						for ( int i = 0; i < this.articles.Count; i++ )
						{
							// The last part is joined with " et " and earlier ones with ", "; e.g.
							// parts A, B, C give "A, B et C", and a single part stands alone.
							if ( i == this.articles.Count-1 && i > 0 )
							{
								builder.Append(" et ");
							}
							else
							{
								if ( i > 0 )
								{
									builder.Append(", ");
								}
							}
							builder.Append(this.articles[i].Description);
						}
						return builder.ToString();
					}
				}
			}

			public string Description
			{
				get
				{
					return this.description;
				}
				set
				{
					this.description = value;
				}
			}

			public Color Color
			{
				get
				{
					return this.color;
				}
				set
				{
					this.color = value;
				}
			}

			/// <summary>
			/// Returns the live list, which SettingsInitializeArticles fills directly.
			/// </summary>
			public List<Article> Articles
			{
				get
				{
					return this.articles;
				}
			}


			private List<Article>	articles;
			private string			letter;
			private string			description;
			private Color			color;
		}

		/// <summary>
		/// Letter is the one-character code in the year files; Number is the text kept in
		/// Day.CustomerQuantity.
		/// </summary>
		public class Quantity
		{
			public string Letter
			{
				get
				{
					return this.letter;
				}
				set
				{
					this.letter = value;
				}
			}

			public string Number
			{
				get
				{
					return this.number;
				}
				set
				{
					this.number = value;
				}
			}

			private string letter;
			private string number;
		}


		/// <summary>
		/// Ten light colors with hues stepping around the wheel at the same saturation and value,
		/// handed out in order to articles without their own color.
		/// </summary>
		private static Color[] defaultColors = new Color[]
		{
			Quanotra.Agenda.Misc.ColorFromHSV(  0, 45, 100),  // rouge
			Quanotra.Agenda.Misc.ColorFromHSV( 30, 45, 100),  // orange
			Quanotra.Agenda.Misc.ColorFromHSV( 55, 45, 100),  // jaune
			Quanotra.Agenda.Misc.ColorFromHSV( 80, 45, 100),  // jaune-vert
			Quanotra.Agenda.Misc.ColorFromHSV(120, 45, 100),  // vert
			Quanotra.Agenda.Misc.ColorFromHSV(165, 45, 100),  // bleu-vert
			Quanotra.Agenda.Misc.ColorFromHSV(200, 45, 100),  // cyan
			Quanotra.Agenda.Misc.ColorFromHSV(230, 45, 100),  // bleu
			Quanotra.Agenda.Misc.ColorFromHSV(255, 45, 100),  // bleu-violet
			Quanotra.Agenda.Misc.ColorFromHSV(280, 45, 100),  // violet
		};

		/// <summary>
		/// Null until SettingsRead loads a file, and after a failed read; SettingsGet then returns
		/// null for every key.
		/// </summary>
		private static string[] settingsLines;
		/// <summary>
		/// Null until SettingsRead succeeds. The public article methods use it directly, so they
		/// need SettingsRead first.
		/// </summary>
		private static List<Article> settingsArticles;
		private static List<Quantity> settingsQuantities;

		/// <summary>
		/// Lines of "YYYY:" followed by day codes. Null until the matching Read method runs;
		/// YearGetDays copes with that, but YearPutDays and the Write methods need the lines
		/// loaded.
		/// </summary>
		private static string[] yearCustomerLines;
		private static string[] yearFirmLines;
	}
}
