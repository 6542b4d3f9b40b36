/*
 * Holds the state of one calendar day: its date, the customer's command and quantity, the firm's
 * closed and holiday flags, and display flags for marking, today, past, expired and mouse hover or
 * highlight. Each property only reads or writes its backing field, with no checks and no change
 * notification.
 */
namespace Quanotra.Agenda.Structs
{
    public class Day
    {
        /// <summary>
        /// Only the range bounds are named: values 1 to 51 stand for articles, and
        /// Painting.ToolColors casts tool values into this range, while 0 and 100 lie outside it.
        /// </summary>
        public enum Command
        {
            CustomerFree = 0,
            CustomerCommandFirst = 1,
            CustomerCommandLast = 51,
            CustomerHoliday = 100
        }

        public Day()
        {
        }

        /// <summary>
        /// Merges two records of the same date: the firm flags come from firmDay, and the command
        /// and quantity come from customerDay. The mark, today, past, expired and mouse flags stay
        /// false.
        /// </summary>
        public Day(Day firmDay, Day customerDay)
        {
            // The date check exists only in debug builds; release builds copy firmDay's date
            // without comparing the two.
            System.Diagnostics.Debug.Assert(firmDay.Date == customerDay.Date);

            this.Date = firmDay.Date;
            this.IsFirmClosed = firmDay.IsFirmClosed;
            this.IsFirmHoliday = firmDay.IsFirmHoliday;

            this.CustomerCommand = customerDay.CustomerCommand;
            this.CustomerQuantity = customerDay.CustomerQuantity;
        }

        public Date Date
        {
            get
            {
                return this.date;
            }

            set
            {
                this.date = value;
            }
        }


        public Command CustomerCommand
        {
            get
            {
                return this.command;
            }

            set
            {
                this.command = value;
            }
        }

        /// <summary>
        /// Kept as text with no parsing or validation; null until set.
        /// </summary>
        public string CustomerQuantity
        {
            get
            {
                return this.quantity;
            }

            set
            {
                this.quantity = value;
            }
        }

        public bool IsMark
        {
            get
            {
                return this.isMark;
            }

            set
            {
                this.isMark = value;
            }
        }

        public bool IsToday
        {
            get
            {
                return this.isToday;
            }

            set
            {
                this.isToday = value;
            }
        }

        public bool IsPast
        {
            get
            {
                return this.isPast;
            }

            set
            {
                this.isPast = value;
            }
        }

        public bool IsExpired
        {
            get
            {
                return this.isExpired;
            }

            set
            {
                this.isExpired = value;
            }
        }

        public bool IsFirmClosed
        {
            get
            {
                return this.isFirmClosed;
            }

            set
            {
                this.isFirmClosed = value;
            }
        }

        public bool IsFirmHoliday
        {
            get
            {
                return this.isFirmHoliday;
            }

            set
            {
                this.isFirmHoliday = value;
            }
        }

        public bool IsMouseHovered
        {
            get
            {
                return this.isMouseHovered;
            }

            set
            {
                this.isMouseHovered = value;
            }
        }

        public bool IsMouseHilited
        {
            get
            {
                return this.isMouseHilited;
            }

            set
            {
                this.isMouseHilited = value;
            }
        }


        private Date date;
        private Command command;
        private string quantity;
        private bool isMark;
        private bool isToday;
        private bool isPast;
        private bool isExpired;
        private bool isFirmClosed;
        private bool isFirmHoliday;
        private bool isMouseHovered;
        private bool isMouseHilited;
    }
}
