namespace ClassLibrary
{
    /// <summary>
    /// One row of a custom scale mapping a percent range to a letter and GPA value.
    /// </summary>
    public class GradeScale
    {
        private string letterGrade;//the letter grade ie A+
        private float startGrade;//the start of the range of percent grades that result in this letter grade ie 94
        private float endGrade;//the end of the range of percent grades that result in this letter grade ie 100
        private float gpa;//the GPA value for this letter grade ie 4.0
        private bool ignoreGrade;//if this is an F/WF/EOC for a class

        public string LetterGrade
        {
            get
            {
                return letterGrade;
            }
            set
            {
                this.letterGrade = value;
            }
        }

        /// <summary>
        /// Inclusive bounds as used elsewhere; nothing here checks StartGrade &lt;= EndGrade or
        /// that rows of a scale do not overlap.
        /// </summary>
        public float StartGrade
        {
            get
            {
                return startGrade;
            }
            set
            {
                this.startGrade = value;
            }
        }

        public float EndGrade
        {
            get
            {
                return endGrade;
            }
            set
            {
                this.endGrade = value;
            }
        }

        public float GPA
        {
            get
            {
                return gpa;
            }
            set
            {
                this.gpa = value;
            }
        }

        /// <summary>
        /// When true the grade is meant to be left out of GPA totals, as for a withdrawal.
        /// </summary>
        public bool IgnoreGrade
        {
            get
            {
                return ignoreGrade;
            }
            set
            {
                this.ignoreGrade = value;
            }
        }
    }
}
