using System.Collections.Generic;

namespace ClassLibrary
{
    /// <summary>
    /// One semester's classes with stored GPA and credit totals; nothing here recomputes them when
    /// Classes changes, so whoever edits the list must update them.
    /// </summary>
    public class Semester
    {
        private string name;//the name of this semester in the form 'Fall' or 'Winter'
        private List<ClassItem> classes;//all the current classes in this semester
        private double gpa;//the current gpa for this semester
        private float credits;//the credits of the current classes of this semester

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// May be null until assigned; callers add to this same list instance.
        /// </summary>
        public List<ClassItem> Classes
        {
            get { return classes; }
            set { classes = value; }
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
