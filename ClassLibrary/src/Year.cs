using System.Collections.Generic;

namespace ClassLibrary
{
    /// <summary>
    /// A school year holds its semesters; GPA and Credits are stored totals that nothing here
    /// recomputes when Semesters changes, so whoever edits the list must update them.
    /// </summary>
    public class Year
    {
        private string name;//the name of this year in the form YY-YY
        private List<Semester> semesters;//all the current semesters in this year (does not have to be a fall and winter)
        private double gpa;//the current gpa for all semesters combined
        private float credits;//how many credits for all semesters combined

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// The list is handed out by reference and may be null until it is assigned.
        /// </summary>
        public List<Semester> Semesters
        {
            get { return semesters; }
            set { semesters = value; }
        }
        public double GPA
        {
            get { return gpa; }
            set { gpa = value; }
        }
        public float Credits
        {
            get { return credits; }
            set { credits = value; }
        }
    }
}
