/*
 * Pairs a numeric grade with a letter grade as two independent read-write values, and nothing
 * keeps the two consistent.
 */
using System;

namespace ClassLibrary
{
    public class GradeInfo
    {
        private double grade;
        private String gradeLetter;
        

        public double Grade
        {
            get { return grade; }
            set { grade = value; }
        }

        public String GradeLetter
        {
            get { return gradeLetter; }
            set { gradeLetter = value; }
        }

    }
}
