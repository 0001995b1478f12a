using System.Collections.Generic;

namespace ClassLibrary
{
    /// <summary>
    /// A single course: its weight categories, optional custom grade scales and the flags that
    /// choose how Grade, GradeLetter and GPA are worked out elsewhere.
    /// </summary>
    public class ClassItem
    {
        private string name;//the name of the class
        private string subTitle;//the subtitle of the class usually in the form of room number
        private string notes;//any notes the user has decided they want to associate with this class
        private float credits;//how many credits does this class provide
        private double grade;//the percentage grade the student currently obtains in this course
        /// <summary>
        /// The letter matching Grade; it is stored, not derived here, so it can disagree with Grade
        /// until recalculated.
        /// </summary>
        private string gradeLetter;
        private double gpa;//the current gpa for this class
        private List<WeightCategory> weightCategories;//the list of different weight types a class may have ie tests=40%,labs=20%,etc
        private List<GradeScale> gradeScales;//any user specified grade scales (non standard) for converting between grade percent and gpa
        private bool isCustomGrades;//are they using the default grade scale and gpa calcs or their own
        private bool isRoundGradesUp;//does the user want to round their grades up so 89.5 is an A
        private bool isGradesAverage;//does the user want to take drops into account and just average the rest

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string SubTitle
        {
            get { return subTitle; }
            set { subTitle = value; }
        }
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        public float Credits
        {
            get { return credits; }
            set { credits = value; }
        }
        /// <summary>
        /// Stored percentage, not computed from WeightCategories by this class.
        /// </summary>
        public double Grade
        {
            get { return grade; }
            set { grade = value; }
        }
        public string GradeLetter
        {
            get { return gradeLetter; }
            set { gradeLetter = value; }
        }
        public double GPA
        {
            get { return gpa; }
            set { gpa = value; }
        }
        public List<WeightCategory> WeightCategories
        {
            get { return weightCategories; }
            set { weightCategories = value; }
        }
        /// <summary>
        /// Only meaningful when IsCustomGrades is true; may be null or empty otherwise.
        /// </summary>
        public List<GradeScale> GradeScales
        {
            get { return gradeScales; }
            set { gradeScales = value; }
        }
        public bool IsCustomGrades
        {
            get { return isCustomGrades; }
            set { isCustomGrades = value; }
        }
        /// <summary>
        /// Example: with rounding on, 89.5 is treated as 90 and gets the letter for 90.
        /// </summary>
        public bool IsRoundGradesUp
        {
            get
            {
                return isRoundGradesUp;
            }
            set
            {
                isRoundGradesUp = value;
            }
        }
        /// <summary>
        /// When true, drop grades are left out and the remaining grades are averaged.
        /// </summary>
        public bool IsGradesAverage
        {
            get { return isGradesAverage; }
            set { isGradesAverage = value; }
        }
    }
}
