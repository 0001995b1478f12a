/*
 * Holds app-wide settings and state: one Grade reference, a selected date, four flags that start
 * true, and a data version that starts at 1.0. None of the setters validate or convert their
 * values.
 */
using System;

namespace ClassLibrary
{
    /// <summary>
    /// A storage class for storing persistent information for this app
    /// </summary>
    public class Storage
    {
        private Grade storedGrade;

        private DateTime selectedDate;

        //properties and backing variables for various settings and storage reasons
        private bool firstClass = true;
        /// <summary>
        /// The first-use flags and NotRated start true on each new instance and change only through
        /// their setters.
        /// </summary>
        private bool firstRun = true;
        private bool firstViewClass = true;
        private bool notRated = true;

        public Grade StoredGrade
        {
            get
            {
                return storedGrade;
            }
            set
            {
                storedGrade = value;
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                // An unset field holds DateTime.MinValue, so the getter returns today's date,
                // recomputed on each read. Setting MinValue explicitly also reads back as today.
                if (selectedDate == DateTime.MinValue)
                    return DateTime.Today;
                else
                    return selectedDate;
            }
            set
            {
                selectedDate = value;
            }
        }

        public bool FirstClass
        {
            get
            {
                return firstClass;
            }
            set
            {
                this.firstClass = value;
            }
        }

        public bool FirstRun
        {
            get
            {
                return firstRun;
            }
            set
            {
                this.firstRun = value;
            }
        }

        public bool FirstViewClass
        {
            get
            {
                return firstViewClass;
            }
            set
            {
                this.firstViewClass = value;
            }
        }

        public bool NotRated
        {
            get
            {
                return notRated;
            }
            set
            {
                this.notRated = value;
            }
        }

        //holds the version of the stored data, defaults to 1.0
        private float version = 1.0F;
        /// <summary>
        /// Stays 1.0 until a caller assigns another value; nothing here compares against it or acts
        /// on it.
        /// </summary>
        public float Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
    }
}
