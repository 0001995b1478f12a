using System.Collections.Generic;
using ClassLibrary;
using Grade_Calculator;
using Xunit;

namespace Tests
{
    public class DataStorageTests
    {
        /// <summary>A year with a semester and a class weighted 60/40, as the pages add them.</summary>
        private static void AddClass(bool isGradesAverage = false)
        {
            App.Data.AddYear("2024", -1, -1);
            App.Data.AddSemester(0, "Fall", -1, -1);
            App.Data.AddClass(0, 0, "Math", 3, new List<GradeScale>(), false, isGradesAverage, false, new List<WeightCategory>
            {
                new WeightCategory { Name = "Tests", WeightPercent = 60, Grades = new List<Grade>() },
                new WeightCategory { Name = "Homework", WeightPercent = 40, Grades = new List<Grade>() }
            });
        }

        [Fact]
        public void TwoWeightedGradesGiveTheClassLetterAndGpaAndRollUp()
        {
            Phone.Start();
            AddClass();
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 45, 50);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 8, 10);

            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(0.86, math.Grade, 6);
            Assert.Equal("B", math.GradeLetter);
            Assert.Equal(3, math.GPA);
            Assert.Equal(3, App.Data.Years[0].Semesters[0].GPA);
            Assert.Equal(3, App.Data.Years[0].Semesters[0].Credits);
            Assert.Equal(3, App.Data.Years[0].GPA);
        }
    }
}
