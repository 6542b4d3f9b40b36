/*
 * Represents a calendar day as an immutable day/month/year triple and converts it to and from
 * French-style text. An all-zero value means invalid. Arithmetic, weekday and week-number members
 * build a System.DateTime from the three fields, so they rely on those fields forming a real date.
 * Ordering compares year, then month, then day, and every equality and relational operator goes
 * through CompareTo. FromUI parses partial user input by filling the missing parts from today,
 * then shifting month or year so the result lands on the requested side of today. ToUI produces
 * the matching dd.mm.yyyy text.
 */
using System;
using System.Globalization;

namespace Quanotra.Agenda.Structs
{
    /// <summary>
    /// As a struct, default(Date) has all three fields at zero and is therefore invalid; FromUI
    /// returns that value to signal a failed parse.
    /// </summary>
    public struct Date : IComparable<Date>, IEquatable <Date>
    {
        /// <summary>
        /// No range check is made here; a later DateTime construction throws if the triple is not a
        /// real day, such as 31.2.2010.
        /// </summary>
        public Date(int day, int month, int year)
        {
            this.day   = day;
            this.month = month;
            this.year  = year;
        }

        public override string ToString()
        {
            if (this.IsValid)
            {
                return this.ToUI();
            }
            else
            {
                return "Invalid";
            }
        }

        public bool IsValid
        {
            get
            {
                // Only checks that each field is non-zero, so a triple like 30.2.2010 still counts
                // as valid here.
                return this.day != 0 && this.month != 0 && this.year != 0;
            }
        }

        public static Date Now
        {
            get
            {
                // Uses local time, so the result follows the machine's time zone.
                System.DateTime now = System.DateTime.Now;
                return new Date(now.Day, now.Month, now.Year);
            }
        }

        public Date Add(int days)  // 11.1.2010 -> 5.2.2010 (added 25 days)
        {
            // Going through DateTime lets AddDays carry days into the next month or year, and
            // negative counts move backwards.
            System.DateTime time = new System.DateTime(this.year, this.month, this.day);
            time = time.AddDays(days);
            return new Date(time.Day, time.Month, time.Year);
        }

        public static int Days(Date d1, Date d2)  // number of days between the two dates (21.10.2010 -> 15.10.2010 = 6)
        {
            if (d1 > d2)  // d1 = 21.10.2010, d2 = 15.10.2010 ?
            {
                Date dx = d1;
                d1 = d2;
                d2 = dx;  // d1 = 15.10.2010, d2 = 21.10.2010
            }

            // Seconds since 1.1.0001 divided by 86400 gives a whole day number; each Date sits at
            // midnight, so the difference is exact. For 15.10.2010 and 21.10.2010 the day numbers
            // differ by 6.
            int s1 = (int) (d1.Seconds/(24*60*60));
            int s2 = (int) (d2.Seconds/(24*60*60));
            return s2-s1;
        }

        public static int OpeningDays(Date d1, Date d2)  // number of days between the two dates (21.10.2010 = thu -> 25.10.2010 = mon = 2, rien le samedi et le dimanche)
        {
            if (d1 > d2)  // d1 = 25.10.2010, d2 = 21.10.2010 ?
            {
                Date dx = d1;
                d1 = d2;
                d2 = dx;  // d1 = 21.10.2010, d2 = 25.10.2010
            }

            int s1 = (int) (d1.Seconds/(24*60*60));
            int s2 = (int) (d2.Seconds/(24*60*60));
            int r1 = d1.DayOfWeekRank;  // 3 = thursday
            int n = 0;

            // Walks day by day from d1 up to but not including d2, keeping the weekday rank in
            // step modulo 7. From Thu 21.10.2010, Thu and Fri count, Sat and Sun are skipped, and
            // the loop stops on Mon 25.10: result 2. Equal dates give 0.
            while (s1 < s2)
            {
                if (r1 < 5)  /*opening day*/
                {
                    n++;
                }

                s1++;
                r1 = (r1+1)%7;
            }

            return n;
        }

        public int Day
        {
            get
            {
                return this.day;
            }
        }

        public int Month
        {
            get
            {
                return this.month;
            }
        }

        public int Year
        {
            get
            {
                return this.year;
            }
        }

        #region Comparators
        public bool Equals(Date other)
        {
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Compares fields lexicographically, so ordering matches calendar order without building a
        /// DateTime and also works on invalid or default values.
        /// </summary>
        public int CompareTo(Date other)
        {
            int result;
            
            result = this.year.CompareTo(other.year);
            if (result != 0)
            {
                return result;
            }
            
            result = this.month.CompareTo(other.month);
            if (result != 0)
            {
                return result;
            }
           
            result = this.day.CompareTo(other.day);
            if (result != 0)
            {
                return result;
            }
            
            return 0;
        }

        public override bool Equals(object obj)
        {
            return (obj is Date) && (this == (Date)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator == (Date a, Date b)
        {
            return a.CompareTo(b) == 0;
        }
        
        public static bool operator != (Date a, Date b)
        {
            return a.CompareTo(b) != 0;
        }

        public static bool operator < (Date a, Date b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator > (Date a, Date b)
        {
            return a.CompareTo(b) > 0;
        }

        public static bool operator <= (Date a, Date b)
        {
            return a.CompareTo(b) <= 0;
        }

        public static bool operator >= (Date a, Date b)
        {
            return a.CompareTo(b) >= 0;
        }
        #endregion

        public long Seconds
        {
            get
            {
                if (this.IsValid)
                {
                    System.DateTime time = new System.DateTime(this.year, this.month, this.day);
                    // A tick is 100 ns, so dividing by 10,000,000 gives whole seconds since
                    // 1.1.0001 at midnight; Days and OpeningDays turn this into day numbers.
                    return time.Ticks/10000000;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int WeekOfYear
        {
            get
            {
                if (!this.IsValid)
                {
                    return -1;
                }
                System.DateTime time = new System.DateTime(this.year, this.month, this.day);

                // Weeks start on Monday, and week 1 is the first week with at least four days in
                // the new year.
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo ("fr-CH");
                return ci.Calendar.GetWeekOfYear(time, System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
            }
        }

        public int DayOfWeekRank
        {
            get
            {
                if (!this.IsValid)
                {
                    return -1;
                }

                System.DateTime time = new System.DateTime(this.year, this.month, this.day);
                // Ranks run from Monday 0 to Sunday 6, unlike DayOfWeek, which starts at Sunday 0;
                // OpeningDays relies on ranks 0 to 4 being the weekdays.
                switch (time.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        return 0;

                    case DayOfWeek.Tuesday:
                        return 1;

                    case DayOfWeek.Wednesday:
                        return 2;

                    case DayOfWeek.Thursday:
                        return 3;

                    case DayOfWeek.Friday:
                        return 4;

                    case DayOfWeek.Saturday:
                        return 5;

                    case DayOfWeek.Sunday:
                        return 6;
                }

                return -1;
            }
        }

        public string DayOfWeekName
        {
            get
            {
                if (!this.IsValid)
                {
                    return null;
                }

                System.DateTime time;
                // A non-existent day such as 30.2 passes IsValid but makes the DateTime
                // constructor throw; the catch turns that into null.
                try
                {
                    time = new System.DateTime(this.year, this.month, this.day);
                }
                catch
                {
                    return null;
                }

                switch (time.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        return "lundi";

                    case DayOfWeek.Tuesday:
                        return "mardi";

                    case DayOfWeek.Wednesday:
                        return "mercredi";

                    case DayOfWeek.Thursday:
                        return "jeudi";

                    case DayOfWeek.Friday:
                        return "vendredi";

                    case DayOfWeek.Saturday:
                        return "samedi";

                    case DayOfWeek.Sunday:
                        return "dimanche";
                }

                return null;
            }
        }

        public int DaysPerMonth
        {
            get
            {
                if (this.IsValid)
                {
                    int mm = this.month;
                    int yy = this.year;

                    // The month's length is the gap from its first day to the first of the next
                    // month; for 2.2012 that is 29 days. December rolls over to January of the
                    // following year.
                    System.DateTime time1 = new System.DateTime(yy, mm, 1);
                    
                    mm++;
                    if (mm > 12)
                    {
                        mm = 1;
                        yy++;
                    }
                   
                    System.DateTime time2 = new System.DateTime(yy, mm, 1);
                    return time2.Subtract(time1).Days;
                }
                
                return 0;
            }
        }

        public static Date FromUI(string text, bool future)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Date();
            }

            // Dots, commas, colons, slashes and dashes all act as separators, so 5.3.10, 5/3/10
            // and 5-3-10 all split into day, month and year.
            text = text.Replace(".", " ");
            text = text.Replace(",", " ");
            text = text.Replace(":", " ");
            text = text.Replace("/", " ");
            text = text.Replace("-", " ");

            string[] args = text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // More than three parts is rejected; fewer parts leave the month and year taken from
            // today.
            if (args.Length > 3)
            {
                return new Date();
            }

            // Parsing starts from today, and each entered part overrides one value after possibly
            // shifting the larger units.
            System.DateTime time = System.DateTime.Now;
            int day   = time.Day;
            int month = time.Month;
            int year  = time.Year;
            
            if (args.Length >= 1)  // day entered?
            {
                int d = Misc.GetInt(args[0]);

                if (future)  // date must be fully in the future?
                {
                    if (d < day)  // "1." alors qu'on est le 13 ?
                    {
                        month++;
                        if (month > 12)
                        {
                            month = 1; year++;
                        }
                    }
                }
                else  // date not necessarily in the future?
                {
                    // Only a day at least two beyond today moves to last month. With today the
                    // 13th, 14 stays in this month while 15 goes back one.
                    if (d-1 > day)  // "20." alors qu'on est le 13 ?
                    {
                        month--;
                        if (month == 0)
                        {
                            month = 12; year--;
                        }
                    }
                }

                day = d;
            }

            if (args.Length >= 2)  // month entered?
            {
                int m = Misc.GetInt(args[1]);

                // Compared against the month after any shift made for the day. In March, "5.11"
                // gives 5.11 of last year, or of this year when the date must be in the future,
                // where "5.2" gives 5.2 of next year.
                if (!future && m > month)  // month later than our month?
                {
                    year--;  // previous year
                }
                else if (future && m < month)  // month earlier than our month?
                {
                    year++;  // next year
                }

                month = m;
            }

            if (args.Length >= 3)  // year entered?
            {
                year = Misc.GetInt(args[2]);

                // Two-digit years are read as 20xx, so 10 becomes 2010.
                if (year < 100)
                {
                    year += 2000;
                }
            }

            // Any failed check returns the default, invalid Date, which callers can detect through
            // IsValid.
            if (day < 1 || day > 31)
            {
                return new Date();
            }

            if (month < 1 || month > 12)
            {
                return new Date();
            }

            if (year < 100)
            {
                year += 2000;
            }

            // Accepted years run from 2000 to 2100 inclusive.
            if (year < 2000 || year > 2100)
            {
                return new Date();
            }

            return new Date(day, month, year);
        }

        public string ToNiceUI()
        {
            if (!this.IsValid)
            {
                return null;
            }

            // Produces text like "jeudi 21 octobre 2010"; the day is not zero-padded here.
            return this.DayOfWeekName + " " + this.day.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + this.MonthName + " " + this.year.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public string ToUI()
        {
            if (!this.IsValid)
            {
                return null;
            }

            // Pads to dd.mm.yyyy, so 5.3.2010 becomes 05.03.2010, which is a form FromUI can read
            // back.
            string y = Date.FormatDigits(this.year.ToString  (System.Globalization.CultureInfo.InvariantCulture)  , 4);
            string m = Date.FormatDigits(this.month.ToString (System.Globalization.CultureInfo.InvariantCulture) , 2);
            string d = Date.FormatDigits(this.day.ToString   (System.Globalization.CultureInfo.InvariantCulture)   , 2);

            return d + "." + m + "." + y;
        }

        public string MonthName
        {
            get
            {
                // Returns null for any month outside 1 to 12, including the zero month of an
                // invalid Date.
                switch (this.month)
                {
                    case 1:
                        return "janvier";

                    case 2:
                        return "février";

                    case 3:
                        return "mars";

                    case 4:
                        return "avril";

                    case 5:
                        return "mai";

                    case 6:
                        return "juin";

                    case 7:
                        return "juillet";

                    case 8:
                        return "août";

                    case 9:
                        return "septembre";

                    case 10:
                        return "octobre";

                    case 11:
                        return "novembre";

                    case 12:
                        return "décembre";

                    default:
                        return null;
                }
            }
        }

        private static string FormatDigits(string number, int digits)
        {
            // Left-pads with zeros to the requested width; a longer string, such as a five-digit
            // year, comes back unchanged.
            int num = digits-number.Length;

            if (num > 0)
            {
                return (new string('0', num)) + number;
            }
            else
            {
                return number;
            }
        }


        /// <summary>
        /// The fields are readonly, so a Date never changes after construction; Add returns a new
        /// value instead.
        /// </summary>
        private readonly int day;
        private readonly int month;
        private readonly int year;
    }
}
