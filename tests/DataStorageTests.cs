using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ClassLibrary;
using Grade_Calculator;
using PhoneDevice;
using Xunit;

namespace Tests
{
    public class DataStorageTests
    {
        /// <summary>A fresh app with the year 2024 and its semester Fall.</summary>
        private static Device Start()
        {
            Device device = Phone.Start();
            App.Data.AddYear("2024", -1, -1);
            App.Data.AddSemester(0, "Fall", -1, -1);
            return device;
        }

        /// <summary>Adds a class to the first semester, as the pages add it; the categories are
        /// name and weight pairs, Tests 60 and Homework 40 when none are given.</summary>
        private static ClassItem AddClass(bool isGradesAverage = false, bool isRoundGradesUp = false,
            List<GradeScale> scales = null, string name = "Math", float credits = 3, int semester = 0,
            params (string Name, float Weight)[] categories)
        {
            if (categories.Length == 0) categories = new[] { ("Tests", 60f), ("Homework", 40f) };
            List<WeightCategory> weights = categories
                .Select(c => new WeightCategory { Name = c.Name, WeightPercent = c.Weight, Grades = new List<Grade>() }).ToList();
            App.Data.AddClass(0, semester, name, credits, scales ?? new List<GradeScale>(), scales != null, isGradesAverage,
                isRoundGradesUp, weights);
            return App.Data.Years[0].Semesters[semester].Classes.Last();
        }

        /// <summary>A custom scale ordered highest first, as AddClass stores it.</summary>
        private static List<GradeScale> Scale()
        {
            return new List<GradeScale>
            {
                new GradeScale { LetterGrade = "A", StartGrade = 90, EndGrade = 100, GPA = 4 },
                new GradeScale { LetterGrade = "B", StartGrade = 80, EndGrade = 89, GPA = 3 },
                new GradeScale { LetterGrade = "C", StartGrade = 70, EndGrade = 79, GPA = 2 }
            };
        }

        private static Grade Drop(int classIndex, int category, int grade)
        {
            Grade item = App.Data.Years[0].Semesters[0].Classes[classIndex].WeightCategories[category].Grades[grade];
            App.Data.ChangeDropGrade(0, 0, classIndex, item, true);
            return item;
        }

        [Fact]
        public void TwoWeightedGradesGiveTheClassLetterAndGpaAndRollUp()
        {
            Start();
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

        /// <summary>Tests 50 (18/20, 30/50, a dropped 0/100, a blank of 100), Homework 30 (8/10) and
        /// Labs 20 (only a dropped grade): Labs' weight is left out. Points: 48/70 * 50 + 0.8 * 30 =
        /// 58.29 of 80. Averaged: (0.9 + 0.6) / 2 * 50 + 24 = 61.5 of 80.</summary>
        [Theory]
        [InlineData(false, (48.0 / 70 * 50 + 24) / 80, "C")]
        [InlineData(true, 61.5 / 80, "C+")]
        public void PointsOrAveragesLeaveOutDroppedAndBlankGradesAndEmptyCategories(bool isGradesAverage, double expected, string letter)
        {
            Start();
            AddClass(isGradesAverage, categories: new[] { ("Tests", 50f), ("Homework", 30f), ("Labs", 20f) });
            App.Data.AddGrade(0, 0, 0, 0, "Quiz", "", 18, 20);
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 30, 50);
            App.Data.AddGrade(0, 0, 0, 0, "Pop quiz", "", 0, 100);
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", -1, 100);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 8, 10);
            App.Data.AddGrade(0, 0, 0, 2, "Lab1", "", 0, 10);
            Drop(0, 0, 2);
            Drop(0, 2, 0);

            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(expected, math.Grade, 9);
            Assert.Equal(letter, math.GradeLetter);
            Assert.Equal(2, math.GPA);
        }

        /// <summary>The built-in scale rounds to a whole percent: the lowest tenth that reaches each
        /// letter, and 89.4 just under the 4.0 band.</summary>
        [Theory]
        [InlineData(966, "A+", 4)]
        [InlineData(926, "A", 4)]
        [InlineData(895, "A-", 4)]
        [InlineData(894, "B+", 3)]
        [InlineData(866, "B+", 3)]
        [InlineData(826, "B", 3)]
        [InlineData(795, "B-", 3)]
        [InlineData(766, "C+", 2)]
        [InlineData(726, "C", 2)]
        [InlineData(695, "C-", 2)]
        [InlineData(666, "D+", 1)]
        [InlineData(626, "D", 1)]
        [InlineData(595, "D-", 1)]
        [InlineData(594, "F", 0)]
        public void BuiltInScaleGivesLetterAndGpaAtItsBorders(float perMille, string letter, double gpa)
        {
            Start();
            AddClass(categories: ("All Grades", 100f));
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", perMille, 1000);

            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(letter, math.GradeLetter);
            Assert.Equal(gpa, math.GPA);
        }

        /// <summary>A custom scale is read highest first; with rounding 89.6 reaches the A band at
        /// 90, without it does not; below every band the letter is null and the GPA -1.</summary>
        [Theory]
        [InlineData(false, 896, "B", 3)]
        [InlineData(true, 896, "A", 4)]
        [InlineData(false, 900, "A", 4)]
        [InlineData(false, 700, "C", 2)]
        [InlineData(false, 699, null, -1)]
        [InlineData(true, 694, null, -1)]
        public void CustomScaleGivesTheFirstBandReachedWithOrWithoutRounding(bool round, float perMille, string letter, double gpa)
        {
            Start();
            AddClass(isRoundGradesUp: round, scales: Scale(), categories: ("All Grades", 100f));
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", perMille, 1000);

            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(perMille / 1000.0, math.Grade, 6);
            Assert.Equal(letter, math.GradeLetter);
            Assert.Equal(gpa, math.GPA);
        }

        /// <summary>Fall: 4.0 at 3 credits, 3.0 at 1 credit, 1.0 without credits (left out, as
        /// another class has credits) and an ungraded class: 15/4. Spring has no credits: the mean
        /// of 2.0 and 3.0. The year takes only Fall, which has credits, until Fall loses them.</summary>
        [Fact]
        public void SemesterAndYearRollUpWeighByCreditsOrAverage()
        {
            Start();
            App.Data.AddSemester(0, "Spring", -1, -1);
            (string Name, float Credits, int Semester, float Score)[] classes =
            {
                ("Math", 3, 0, 95), ("Art", 1, 0, 85), ("Gym", -1, 0, 65), ("Music", 2, 0, -1),
                ("History", -1, 1, 75), ("Latin", -1, 1, 85)
            };
            foreach (var c in classes)
            {
                AddClass(name: c.Name, credits: c.Credits, semester: c.Semester, categories: ("All Grades", 100f));
                int index = App.Data.Years[0].Semesters[c.Semester].Classes.Count - 1;
                if (c.Score != -1)
                    App.Data.AddGrade(0, c.Semester, index, 0, "Final", "", c.Score, 100);
            }
            Year year = App.Data.Years[0];
            Assert.Equal(3.75, year.Semesters[0].GPA, 9);
            Assert.Equal(4, year.Semesters[0].Credits);
            Assert.Equal(2.5, year.Semesters[1].GPA, 9);
            Assert.Equal(-1, year.Semesters[1].Credits);
            Assert.Equal(3.75, year.GPA, 9);
            Assert.Equal(4, year.Credits);

            // Without Math and Art, Fall is Gym alone (no credits), so the year averages 1.0 and 2.5.
            App.Data.DeleteClass(0, 0, 0);
            App.Data.DeleteClass(0, 0, 0);
            Assert.Equal(1, year.Semesters[0].GPA, 9);
            Assert.Equal(-1, year.Semesters[0].Credits);
            Assert.Equal(1.75, year.GPA, 9);
            Assert.Equal(-1, year.Credits);

            // With no graded class left, Fall has no GPA and the year is Spring's.
            App.Data.DeleteClass(0, 0, 0);
            Assert.Equal(-1, year.Semesters[0].GPA);
            Assert.Equal(2.5, year.GPA, 9);

            // Entered semester values feed the year straight away: (3.0 * 12 + 2.0 * 4) / 16.
            App.Data.AddYear("2023", -1, -1);
            App.Data.AddSemester(1, "Old", 3, 12);
            App.Data.AddSemester(1, "Older", 2, 4);
            Assert.Equal(2.75, App.Data.Years[1].GPA, 9);
            Assert.Equal(16, App.Data.Years[1].Credits);
        }

        /// <summary>Tests 50 (40/50, a blank of 50, a dropped 0/50), Homework 30 (9/10, a blank of 20)
        /// and Labs 20 (empty) aiming at 90%. Points: (45 - 20 + 27 - 9) / (25 + 20) = 43/45 of each
        /// blank's total. Averaged: (45 - 20 + 27 - 13.5) / (25 + 15) = 0.9625. Leaving dream mode
        /// brings back the blanks, the subtitles and 67/80.</summary>
        [Theory]
        [InlineData(false, 43.0 / 45)]
        [InlineData(true, 0.9625)]
        public void DreamTargetPercentFillsTheBlankGradesAndLeavingReverts(bool isGradesAverage, double needed)
        {
            Start();
            AddClass(isGradesAverage, categories: new[] { ("Tests", 50f), ("Homework", 30f), ("Labs", 20f) });
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 40, 50);
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", -1, 50);
            App.Data.AddGrade(0, 0, 0, 0, "Quiz", "", 0, 50);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 9, 10);
            App.Data.AddGrade(0, 0, 0, 1, "HW2", "", -1, 20);
            Grade quiz = Drop(0, 0, 2);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            math.SubTitle = "Room 101";

            App.Data.LoadDreamMode();
            App.Data.CalculateDreamsForClass(0, 0, 0, 90, 0);
            Grade final = math.WeightCategories[0].Grades[1], hw2 = math.WeightCategories[1].Grades[1];
            Assert.Equal(needed, final.GradePercent, 9);
            Assert.Equal(needed * 50, final.GradeReceived, 9);
            Assert.Equal(needed, hw2.GradePercent, 9);
            Assert.Equal(needed * 20, hw2.GradeReceived, 9);
            Assert.Equal(0.9, math.Grade, 9);
            Assert.Equal(0, math.WeightCategories[0].Grades[2].GradeReceived);

            App.Data.ExitDreamMode();
            math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(-1, math.WeightCategories[0].Grades[1].GradeReceived);
            Assert.Equal(-1, math.WeightCategories[1].Grades[1].GradeReceived);
            Assert.Equal(67.0 / 80, math.Grade, 9);
            Assert.Equal(("Room 101", quiz.SubTitle), (math.SubTitle, math.WeightCategories[0].Grades[2].SubTitle));
        }

        /// <summary>A target GPA on the built-in scale aims at the band's start (less half a point
        /// with rounding up, which still rounds into the band); 60/100 is in, a blank of 100 is
        /// filled.</summary>
        [Theory]
        [InlineData(false, 3.0, 80, 3)]
        [InlineData(false, 3.5, 80, 3)]
        [InlineData(true, 3.0, 79.5, 3)]
        [InlineData(true, 4.0, 89.5, 4)]
        [InlineData(false, 1.0, 60, 1)]
        public void DreamTargetGpaOnTheBuiltInScaleAimsAtTheBandStart(bool round, double gpa, double percent, double classGpa)
        {
            Start();
            AddClass(isRoundGradesUp: round, categories: ("All Grades", 100f));
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 60, 100);
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", -1, 100);

            App.Data.LoadDreamMode();
            App.Data.CalculateDreamsForClass(0, 0, 0, -1, gpa);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(2 * percent - 60, math.WeightCategories[0].Grades[1].GradeReceived, 6);
            Assert.Equal(percent / 100, math.Grade, 9);
            Assert.Equal(classGpa, math.GPA);
        }

        /// <summary>On the scale A+ 4.0 (95) / A 4.0 (90) / B 3.0 (80) / C 2.0 (70) the target
        /// aims at the start of the last band with the GPA it first reaches; with rounding up it
        /// is lowered to 89.5, which still rounds to A. A target under every band writes
        /// nothing.</summary>
        [Theory]
        [InlineData(false, 3.0, 80, "B")]
        [InlineData(false, 3.5, 80, "B")]
        [InlineData(false, 4.0, 90, "A")]
        [InlineData(true, 4.5, 89.5, "A")]
        [InlineData(false, 1.0, -1, null)]
        public void DreamTargetGpaOnACustomScaleAimsAtTheLowestBandOfThatGpa(bool round, double gpa, double percent, string letter)
        {
            Start();
            List<GradeScale> scales = Scale();
            scales.Insert(0, new GradeScale { LetterGrade = "A+", StartGrade = 95, EndGrade = 100, GPA = 4 });
            AddClass(isRoundGradesUp: round, scales: scales, categories: ("All Grades", 100f));
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 60, 100);
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", -1, 100);

            App.Data.LoadDreamMode();
            App.Data.CalculateDreamsForClass(0, 0, 0, -1, gpa);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            if (percent == -1)
            {
                Assert.Equal(-1, math.WeightCategories[0].Grades[1].GradeReceived);
                Assert.Equal(0.6, math.Grade, 9);
            }
            else
            {
                Assert.Equal(2 * percent - 60, math.WeightCategories[0].Grades[1].GradeReceived, 6);
                Assert.Equal(percent / 100, math.Grade, 6);
            }
            Assert.Equal(letter, math.GradeLetter);
        }

        /// <summary>Dropping marks the grade, prefixes its subtitle and leaves it out of the class
        /// grade; undropping restores both. Tests 45/50 and 20/50, Homework 8/10.</summary>
        [Fact]
        public void ChangeDropGradeLeavesTheGradeOutAndBackIn()
        {
            Start();
            AddClass();
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 45, 50);
            App.Data.AddGrade(0, 0, 0, 0, "Final", "", 20, 50);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 8, 10);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Grade final = math.WeightCategories[0].Grades[1];
            string subTitle = final.SubTitle;
            Assert.Equal(0.71, math.Grade, 9);

            App.Data.ChangeDropGrade(0, 0, 0, final, true);
            Assert.True(final.IsDropGrade);
            Assert.Equal("DROPPED - " + subTitle, final.SubTitle);
            Assert.Equal(0.86, math.Grade, 9);
            Assert.Equal("B", math.GradeLetter);
            Assert.Equal(3, App.Data.Years[0].GPA);

            App.Data.ChangeDropGrade(0, 0, 0, final, false);
            Assert.False(final.IsDropGrade);
            Assert.Equal(subTitle, final.SubTitle);
            Assert.Equal(0.71, math.Grade, 9);
            Assert.Equal(2, App.Data.Years[0].GPA);
        }

        /// <summary>A dropped grade that EditGrade moves to another category stays dropped and can
        /// be undropped there.</summary>
        [Fact]
        public void DroppedGradeMovedToAnotherCategoryIsUndroppedThere()
        {
            Start();
            AddClass();
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 45, 50);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 8, 10);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];

            App.Data.EditGrade(0, 0, 0, 0, Drop(0, 1, 0), "HW1", "", 6, 10);
            Grade moved = App.Data.StorageItems.StoredGrade;
            Assert.True(moved.IsDropGrade);
            Assert.Equal(0.9, math.Grade, 9);

            App.Data.ChangeDropGrade(0, 0, 0, moved, false);
            Assert.Equal((0.6).ToString("P") + "  ", moved.SubTitle);
            Assert.Equal(51.0 / 60, math.Grade, 9);
        }

        private static MemoryStream Serialized<T>(T value)
        {
            MemoryStream stream = new MemoryStream();
            new XmlSerializer(typeof(T)).Serialize(stream, value);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void RestoreTakesTheBackupOrKeepsTheDataOnABadStream()
        {
            Start();
            App.IsClassUpdated = App.IsGradeUpdated = false;
            Year backup = new Year { Name = "2019", GPA = 3.5, Credits = 30, Semesters = new List<Semester>() };
            Assert.True(App.Data.Restore(Serialized(new List<Year> { backup })));
            Assert.Equal("2019", Assert.Single(App.Data.Years).Name);
            Assert.Equal(3.5, App.Data.Years[0].GPA);
            Assert.True(App.IsClassUpdated && App.IsGradeUpdated);

            Assert.False(App.Data.Restore(new MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.Equal("2019", Assert.Single(App.Data.Years).Name);
        }

        /// <summary>Settings come from the backup, version included, but the selected date and the
        /// stored grade stay.</summary>
        [Fact]
        public void RestoreSettingsKeepsTheSelectedDateAndStoredGrade()
        {
            Start();
            Grade stored = new Grade { Name = "Midterm" };
            DateTime date = new DateTime(2024, 3, 15);
            App.Data.StorageItems.StoredGrade = stored;
            App.Data.StorageItems.SelectedDate = date;
            Storage backup = new Storage
            {
                FirstClass = false, FirstViewClass = false, NotRated = false, Version = 2,
                SelectedDate = new DateTime(2001, 1, 1), StoredGrade = new Grade { Name = "Old" }
            };

            Assert.True(App.Data.RestoreSettings(Serialized(backup)));
            Storage restored = App.Data.StorageItems;
            Assert.False(restored.FirstClass || restored.FirstViewClass || restored.NotRated);
            Assert.Equal(2, restored.Version);
            Assert.Equal(date, restored.SelectedDate);
            Assert.Same(stored, restored.StoredGrade);

            Assert.False(App.Data.RestoreSettings(new MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.Same(restored, App.Data.StorageItems);
        }

        /// <summary>Save writes the data and settings to isolated storage and a new DataStorage
        /// reads them back; a save in dream mode writes the data as it was before dream mode.</summary>
        [Fact]
        public void SaveWritesWhatANewDataStorageReadsBackWithoutDreams()
        {
            Start();
            AddClass(isGradesAverage: true, isRoundGradesUp: true, scales: Scale());
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "details", 45, 50);
            App.Data.AddGrade(0, 0, 0, 0, "Quiz", "", 2, 10);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", -1, 10);
            Grade quiz = Drop(0, 0, 1);
            App.Data.StorageItems.NotRated = false;
            App.Data.StorageItems.StoredGrade = quiz;
            App.Data.LoadDreamMode();
            App.Data.CalculateDreamsForClass(0, 0, 0, 95, 0);
            Assert.NotEqual(-1, App.Data.Years[0].Semesters[0].Classes[0].WeightCategories[1].Grades[0].GradeReceived);

            App.Data.Save(null);
            Assert.False(App.IsDreamMode);
            DataStorage loaded = new DataStorage();
            ClassItem math = Assert.Single(Assert.Single(Assert.Single(loaded.Years).Semesters).Classes);
            Assert.Equal(("Math", 3f, true, true, true),
                (math.Name, math.Credits, math.IsGradesAverage, math.IsRoundGradesUp, math.IsCustomGrades));
            Assert.Equal(new[] { "A 90 4", "B 80 3", "C 70 2" }, math.GradeScales.Select(s => s.LetterGrade + " " + s.StartGrade + " " + s.GPA));
            Assert.Equal(new[] { "Tests 60", "Homework 40" }, math.WeightCategories.Select(c => c.Name + " " + c.WeightPercent));
            Grade midterm = math.WeightCategories[0].Grades[0], hw1 = math.WeightCategories[1].Grades[0];
            Assert.Equal(("Midterm", "details", 45.0, 50.0, 0.9, "Tests"),
                (midterm.Name, midterm.Details, midterm.GradeReceived, midterm.GradeTotal, midterm.GradePercent, midterm.WeightCategory));
            Assert.True(math.WeightCategories[0].Grades[1].IsDropGrade);
            Assert.Equal((-1.0, true), (hw1.GradeReceived, hw1.DreamMode));
            Assert.Equal((0.9, "A", 4.0), (math.Grade, math.GradeLetter, math.GPA));
            Assert.Equal((4.0, 3f), (loaded.Years[0].GPA, loaded.Years[0].Credits));
            Assert.False(loaded.StorageItems.NotRated || loaded.StorageItems.FirstRun);
            Assert.Equal("Quiz", loaded.StorageItems.StoredGrade.Name);
        }

        /// <summary>Math has Tests 60 (Midterm 45/50) and Homework 40 (HW1 8/10). The edit page
        /// is opened from the class list's context menu and saved; each case gives the inputs on
        /// the page, the categories with their grades afterwards and the class grade.</summary>
        [Theory]
        [InlineData("type 9 Quizzes", "Tests: Midterm | Quizzes: HW1", 0.86)]
        [InlineData("type 6 Exams;type 9 Labs", "Exams: Midterm | Labs: HW1", 0.86)]
        [InlineData("type 9 Quizzes;type 10 20;tap 12;type 12 Labs;type 13 20",
            "Tests: Midterm | Quizzes: HW1 | Labs: ", 70.0 / 80)]
        [InlineData("tap 8;type 7 100", "Homework: HW1, Midterm", 53.0 / 60)]
        [InlineData("tap 5", "All Grades: Midterm, HW1", 53.0 / 60)]
        [InlineData("tap 8;tap 9;type 9 Quizzes;type 10 30;tap 12;type 12 Tests;type 13 30",
            "Homework: HW1 | Quizzes:  | Tests: Midterm", 59.0 / 70)]
        public void EditClassMovesGradesWithRenamedOrRemovedCategories(string inputs, string expected, double grade)
        {
            Device device = Phone.Start();
            device.Run("tap add", "type 1 2024", "tap save", "cancel");
            App.Data.AddSemester(0, "Fall", -1, -1);
            AddClass();
            App.Data.AddGrade(0, 0, 0, 0, "Midterm", "", 45, 50);
            App.Data.AddGrade(0, 0, 0, 1, "HW1", "", 8, 10);
            device.Run("tap 1", "tap 1", "hold 1", "tap edit");
            Assert.StartsWith("== EditClass ==", device.Screen);

            device.Run(inputs.Split(';'));
            device.Run("tap save");
            Assert.StartsWith("== Classes ==", device.Screen);
            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(expected, string.Join(" | ",
                math.WeightCategories.Select(c => c.Name + ": " + string.Join(", ", c.Grades.Select(g => g.Name)))));
            Assert.All(math.WeightCategories, c => Assert.All(c.Grades, g => Assert.Equal(c.Name, g.WeightCategory)));
            Assert.Equal(grade, math.Grade, 9);
        }
    }
}
