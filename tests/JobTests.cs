/*
 * Runs the app's jobs end to end on a scripted Device. Start builds a fresh device, optionally on
 * the storage the last run left, and Run feeds it command lines (tap, type, hold, back, and
 * answers to message boxes), returning what it printed. Tests then check that text, device.Screen
 * or App.Data. The helpers share one output writer and the current device, so Start must come
 * before any Run, and each helper expects the page the previous step left open. App.Data and
 * LicenseInformation.TestBought are static, which is why Phone.cs turns off test parallelization.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using ClassLibrary;
using Grade_Calculator;
using Microsoft.Phone.Marketplace;
using PhoneDevice;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of the app, driven through the device as a person uses it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Collects everything the device prints for the whole test. Run clears it per batch, but
        /// Start does not, so right after Start it still holds the start-up output that tests read
        /// directly.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Replaced by each Start; every helper acts on the latest one.
        /// </summary>
        private Device device;

        /// <summary>Starts the app on the device, the answer ready for a message box on the way;
        /// storage begins empty unless keepStorage is set.</summary>
        private void Start(bool light = false, bool keepStorage = false, string answer = "ok")
        {
            // ClearStorage deletes each file in the isolated store, so the app starts as on a
            // first run. keepStorage lets a test restart on what the earlier run saved.
            if (!keepStorage) Phone.ClearStorage();
            // Passing the shared writer routes the device's printing into output. light selects
            // the light theme.
            device = new Device(typeof(App).Assembly, light, output);
            // A null answer gives the device no answers at all, for restarts where no box is
            // expected. Otherwise the one answer is kept for a box shown while starting.
            device.Start(answer == null ? new string[0] : new[] { answer });
        }

        /// <summary>Takes the lines and returns what the device printed meanwhile: screens,
        /// message boxes and the tasks it opened.</summary>
        private string Run(params string[] lines)
        {
            // Clearing first makes the returned text cover only these lines; anything printed
            // earlier, such as the start-up boxes, is dropped.
            output.GetStringBuilder().Clear();
            device.Run(lines);
            return output.ToString();
        }

        /// <summary>Starts the app, adds the year 2024 (declining the rating it then asks for) with
        /// the semester Fall and opens Fall's classes.</summary>
        private void StartOnClasses(bool light = false)
        {
            Start(light);
            Run("tap add", "type 1 2024", "tap save", "cancel", "tap 1", "tap add", "type 1 Fall", "tap save", "tap 1");
        }

        /// <summary>On the classes page with no class yet: adds one, past the notices on adding the
        /// first class and on viewing the first, and opens it.</summary>
        private void AddClassAndOpen(params string[] lines)
        {
            // The first "ok" closes the first-class notice before the given lines fill the form.
            // After saving, "tap 1" opens the first row and "ok" closes the first-view notice, so
            // this only fits a classes page that had no class.
            Run(new[] { "tap add", "ok" }.Concat(lines).Concat(new[] { "tap save", "tap 1", "ok" }).ToArray());
        }

        /// <summary>The class Math weighted Tests 60% and Homework 40%, opened.</summary>
        private void AddWeightedClassAndOpen()
        {
            // The two weights sum to exactly 100, which save requires. The second category's
            // fields come after those of the first row and its Add button.
            AddClassAndOpen("type 1 Math", "tap Weighted Grades?", "type 6 Tests", "type 7 60", "tap Add Weight Category", "type 9 Homework", "type 10 40");
        }

        /// <summary>On a class page: adds a grade; a blank score is left blank.</summary>
        private void AddGrade(string title, string score, string total, string category = null)
        {
            // A blank score or total ends the line at "type 3 " or "type 4 ", leaving that field
            // empty. The later test reads such a score back as -1.
            Run("tap add grade", "type 1 " + title, "type 3 " + score, "type 4 " + total);
            // Opens the category picker only when a category is named; otherwise the grade keeps
            // the default the page picks.
            if (category != null) Run("tap 5", "tap " + category);
            Run("tap save");
        }

        /// <summary>Taps the delete icons of the page's last two rows in the list named at once,
        /// before either row has slid closed, as two quick taps do.</summary>
        private void DeleteLastTwoRowsAtOnce(string icons)
        {
            // Reads a private instance field of the current page by name through reflection. A
            // wrong name makes GetField return null and the chained GetValue throw; a field of
            // another type fails the cast.
            List<Image> list = (List<Image>)device.Page.GetType().GetField(icons, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device.Page);
            // ToList fixes the two icons before the first tap can change the list.
            foreach (Image icon in list.Skip(list.Count - 2).ToList())
                icon.RaiseTap(new GestureEventArgs());
            // Both taps are raised before the dispatcher runs at all, so neither row has finished
            // sliding closed when the second tap lands; then the queued work is run through.
            Dispatcher.Current.RunUntilIdle(100);
        }

        /// <summary>The screen shows the texts, one after the other.</summary>
        private static void InOrder(string screen, params string[] texts)
        {
            // at moves past each match, so the texts must appear in the given order and without
            // overlapping. For example, "A" then "B" fails on the screen "BA".
            int at = 0;
            foreach (string text in texts)
            {
                int found = screen.IndexOf(text, at, System.StringComparison.Ordinal);
                // The failure message names the text, the position searched from and the whole
                // screen.
                Assert.True(found >= 0, "\"" + text + "\" missing after position " + at + " in:\n" + screen);
                at = found + text.Length;
            }
        }

        [Fact]
        public void YearsListGreetsOnFirstRunAsksOnceForARatingAndWeighsTotalsByCredits()
        {
            // Makes the app behave as bought, so adding a second year is not stopped by the trial.
            // The finally block puts it back, because the trial test expects the default.
            LicenseInformation.TestBought = true;
            try
            {
                Start();
                Assert.Contains("== message box: Welcome ==", output.ToString());
                // Saving the first year asks for a rating; "ok" accepts it, which opens the review
                // task.
                string shown = Run("tap add", "type 1 2024", "type 2 3.0", "type 3 30", "tap save", "ok");
                Assert.Contains("== message box: Rate Us ==", shown);
                Assert.Contains("[Marketplace: review of this app]", shown);

                // The second save prints no rating box, so the app asks only once.
                shown = Run("tap add", "type 1 2025", "type 2 4", "type 3 10", "tap save");
                Assert.DoesNotContain("Rate Us", shown);
                // Totals are weighted by credits: (3.0 × 30 + 4.0 × 10) / 40 = 130 / 40 = 3.25.
                InOrder(device.Screen, "Total Credits: 40", "Total GPA: 3.25", "2024 - 3.0 GPA", "Credits: 30", "2025 - 4.0 GPA", "Credits: 10");

                // Credits without a GPA in one year and a GPA without credits in the other: the
                // total GPA is the one entered.
                Run("hold 1", "tap delete", "hold 1", "tap delete", "tap add", "type 1 2026", "type 3 30", "tap save",
                    "tap add", "type 1 2027", "type 2 4", "tap save");
                // Both earlier years were deleted first, so only 2026 and 2027 count here.
                InOrder(device.Screen, "Total Credits: 30", "Total GPA: 4.0");
            }
            finally
            {
                LicenseInformation.TestBought = false;
            }
        }

        [Fact]
        public void YearIsAddedEditedAndDeletedAndTheTrialOffersTheMarketplaceForASecond()
        {
            Start();
            Run("tap add", "type 1 2024", "tap save", "cancel");
            Assert.Contains("2024 - no GPA", device.Screen);

            // Without the bought flag a second add offers the app's details instead of a new year.
            // The page stays MainPage and still holds one year.
            string shown = Run("tap add", "ok");
            Assert.Contains("== message box: Trial Version ==", shown);
            Assert.Contains("[Marketplace: details of this app]", shown);
            Assert.Equal("MainPage", device.Page.GetType().Name);
            Assert.Single(App.Data.Years);

            Run("hold 1", "tap edit", "type 1 Senior", "type 2 3.5", "type 3 30", "tap save");
            Assert.Contains("Senior - 3.5 GPA | Credits: 30", device.Screen);
            // Editing replaces the title rather than adding a row.
            Assert.DoesNotContain("2024", device.Screen);

            Run("hold 1", "tap delete");
            Assert.DoesNotContain("Senior", device.Screen);
            Assert.Empty(App.Data.Years);
        }

        [Fact]
        public void SemesterIsAddedEditedAndDeleted()
        {
            Start();
            // "cancel" declines the rating box that follows the first year.
            Run("tap add", "type 1 2024", "tap save", "cancel", "tap 1", "tap add", "type 1 Fall", "type 2 3.2", "type 3 15", "tap save");
            InOrder(device.Screen, "2024", "Total Credits: 15", "Total GPA: 3.2", "Fall - 3.2 GPA | Credits: 15");

            Run("hold 1", "tap edit", "type 1 Autumn", "type 2 3.6", "type 3 15", "tap save");
            InOrder(device.Screen, "Total GPA: 3.6", "Autumn - 3.6 GPA");
            Assert.DoesNotContain("Fall", device.Screen);

            // Deleting from the semester's own page asks first; "ok" confirms and goes back to the
            // Semesters list.
            string shown = Run("tap 1", "tap delete", "ok");
            Assert.Contains("== message box: Delete Semester ==", shown);
            Assert.Equal("Semesters", device.Page.GetType().Name);
            Assert.DoesNotContain("Autumn", device.Screen);
            Assert.Empty(App.Data.Years[0].Semesters);
        }

        [Fact]
        public void AddClassKeepsTitleCreditsTogglesAndTheWeightRowsLeftAfterAddingAndDeleting()
        {
            StartOnClasses();
            // Junk is deleted by "tap 11" after Homework is added. X and Y are removed below by
            // the two quick taps, so only Tests and Homework should be saved.
            Run("tap add", "ok", "type 1 Math", "type 2 4", "tap 3", "tap 4", "tap Weighted Grades?", "type 6 Tests", "type 7 60",
                "tap Add Weight Category", "type 9 Junk", "type 10 10", "tap Add Weight Category", "type 12 Homework", "type 13 40",
                "tap 11", "tap Add Weight Category", "type 12 X", "tap Add Weight Category", "type 15 Y");
            // Checks that two deletions raised before either row closes still remove exactly those
            // two rows.
            DeleteLastTwoRowsAtOnce("weightImages");
            Run("tap save");
            InOrder(device.Screen, "Math", "no grade");

            ClassItem math = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.Equal(4, math.Credits);
            Assert.True(math.IsGradesAverage);
            Assert.False(math.IsRoundGradesUp);
            Assert.Equal(new[] { "Tests 60", "Homework 40" }, math.WeightCategories.Select(c => c.Name + " " + c.WeightPercent));

            // "ok" closes the first-view notice; the empty weight categories show "---".
            Run("tap 1", "ok");
            InOrder(device.Screen, "Math", "no grade", "Tests - ---", "Homework - ---");
            Assert.DoesNotContain("Junk", device.Screen);
        }

        [Fact]
        public void AddClassTakesACustomScaleWhoseRowsWereDeletedAndAddedAndRoundsGradesUpOnIt()
        {
            StartOnClasses();
            // Delete the first twelve of the thirteen default rows, make the one left P from 60 to
            // 100 at 4.0 and add F from 0 to 59 at 0.
            Run(new[] { "tap add", "ok", "type 1 Art", "tap Custom Grade/GPA Intervals?" }.Concat(Enumerable.Repeat("tap 11", 12)).ToArray());
            Run("type 7 P", "type 8 60", "type 9 100", "type 10 4", "tap Add Grade Category", "type 12 F", "type 13 0", "type 14 59", "type 15 0",
                "tap Add Grade Category", "tap Add Grade Category");
            // The two blank rows just added are removed at once, so only P and F are saved.
            DeleteLastTwoRowsAtOnce("gradeImages");
            Run("tap save");

            ClassItem art = App.Data.Years[0].Semesters[0].Classes[0];
            Assert.True(art.IsCustomGrades);
            Assert.Equal(new[] { "P 60-100 4", "F 0-59 0" }, art.GradeScales.Select(s => s.LetterGrade + " " + s.StartGrade + "-" + s.EndGrade + " " + s.GPA));

            Run("tap 1", "ok");
            AddGrade("Essay", "59.6", "100");
            // 59.6 lies between F's end of 59 and P's start of 60. The class shows P at 4.0 while
            // the percent stays 59.6.
            Assert.Contains("P  59.6%  4.0 GPA", device.Screen);
        }

        [Fact]
        public void AddClassShowsEachValidationMessageAndAddsNothing()
        {
            StartOnClasses();
            Run("tap add", "ok");

            // Appends "tap save" and "ok" so each rejection closes its box and stays on the form.
            // Fields are never reset between calls, so each case builds on the state the previous
            // ones left, and the order of the calls matters.
            void Rejects(string message, params string[] lines)
            {
                Assert.Contains(message, Run(lines.Concat(new[] { "tap save", "ok" }).ToArray()));
            }

            Rejects("== message box: No Title ==\nYou must enter a title!");
            Rejects("Your value for credits must be a number greater than zero", "type 1 Math", "type 2 -1");
            Rejects("Each custom grading scale must have a corresponding letter grade!", "type 2 3", "tap Custom Grade/GPA Intervals?", "type 7 ");
            Rejects("Your custom grading scale values must be valid numbers!", "type 7 A+", "type 8 x");
            // 97 starts the first row, and 99 in the next row's start is above it.
            Rejects("== message box: Grade Percents ==\nEach starting grade percent must be less than the previous grade!", "type 8 97", "type 13 99");
            Rejects("Your custom grading scale values must be valid numbers!", "type 13 93", "type 9 y");
            Rejects("GPA values in your custom grading scale must be valid numbers!", "type 9 100", "type 10 z");
            // Deleting all thirteen rows leaves a custom scale with no rows.
            Rejects("== message box: Custom Grade Scale ==", Enumerable.Repeat("tap 11", 13).ToArray());
            // Custom intervals are turned off and weights on with an empty first name. The message
            // counts spots from 0.
            Rejects("Each weight category must have a name! Check spot 0.", "tap Custom Grade/GPA Intervals?", "tap Weighted Grades?");
            Rejects("You must enter a valid number between 0 and 100 for each weight category percent!", "type 6 Tests", "type 7 abc");
            Rejects("You must enter a valid number between 0 and 100 for each weight category percent!", "type 7 150");
            // A single category at 60 sums to 60, not 100.
            Rejects("Your weight category percents must add up to 100% exactly!", "type 7 60");
            Rejects("== message box: Custom Weight Categories ==", "tap 8");

            // After every rejection the form is still open and no class was added.
            Assert.Equal("AddClass", device.Page.GetType().Name);
            Assert.Empty(App.Data.Years[0].Semesters[0].Classes);
        }

        [Fact]
        public void ClassIsEditedWithItsGradesMovedIntoTheNewCategoryAndDeleted()
        {
            StartOnClasses();
            AddClassAndOpen("type 1 Math", "type 2 3");
            AddGrade("Quiz", "45", "50");
            // Turning weights on moves the existing Quiz into the new Tests category: 45/50 = 90%,
            // shown as A-.
            Run("tap edit class", "type 1 Calculus", "type 2 4", "tap Weighted Grades?", "type 6 Tests", "type 7 100", "tap save");
            InOrder(device.Screen, "Calculus", "A-  90%  4.0 GPA", "Tests - 90%", "Quiz | 90%  -  45/50");
            Assert.Equal(4, App.Data.Years[0].Semesters[0].Classes[0].Credits);

            // The class list shows the new title too.
            Run("back");
            Assert.Contains("Calculus", device.Screen);
            Run("hold 1", "tap delete");
            Assert.DoesNotContain("Calculus", device.Screen);
            Assert.Empty(App.Data.Years[0].Semesters[0].Classes);
        }

        [Fact]
        public void ClassPageShowsGradesUnderTheirCategoriesWithCategoryPercentsAndTheClassGrade()
        {
            StartOnClasses();
            AddWeightedClassAndOpen();
            AddGrade("HW1", "8", "10", "Homework");
            AddGrade("Midterm", "45", "50", "Tests");
            // Tests 45/50 = 90% at 60, Homework 8/10 = 80% at 40: 54 + 32 = 86%, a B, 3.0.
            InOrder(device.Screen, "Math", "B  86%  3.0 GPA", "Tests - 90%", "Midterm | 90%  -  45/50", "Homework - 80%", "HW1 | 80%  -  8/10");
        }

        [Fact]
        public void AddGradeShowsTheLivePercentOffersTheCategoriesAndTakesABlankScore()
        {
            StartOnClasses();
            AddWeightedClassAndOpen();
            // With no total yet the live percent reads 45.00 %, as if out of 100. Typing the total
            // 50 makes it 90.00 %.
            Run("tap add grade", "type 1 Quiz", "type 3 45");
            Assert.Contains("45.00 %", device.Screen);
            Run("type 4 50");
            Assert.Contains("90.00 %", device.Screen);
            // The page is shown again, as when the app resumes on it: the picker lists each
            // category once.
            device.Page.NavigatedTo(new NavigationEventArgs(device.Page, null, NavigationMode.Back));
            Run("tap 5");
            InOrder(device.Screen, "SELECT WEIGHT CATEGORY", "Tests", "Homework");
            // Homework on only one line shows that showing the page again did not add the
            // categories a second time.
            Assert.Single(device.Screen.Split('\n'), line => line.Contains("Homework"));
            Run("tap Homework", "tap save");
            InOrder(device.Screen, "A-  90%  4.0 GPA", "Tests - ---", "Homework - 90%", "Quiz | 90%  -  45/50");

            AddGrade("Final", "", "");
            // The blank Final shows "--/100" and leaves the class at 90%.
            InOrder(device.Screen, "A-  90%  4.0 GPA", "Homework - 90%", "Quiz", "Final | ----   -  --/100");
            // Index 1 is Homework and its second grade is the Final; a blank score is stored as
            // -1.
            Assert.Equal(-1, App.Data.Years[0].Semesters[0].Classes[0].WeightCategories[1].Grades[1].GradeReceived);
        }

        [Fact]
        public void GradeDetailsOpenTheirLinksMailHandlesAndPhoneNumbers()
        {
            StartOnClasses();
            AddClassAndOpen("type 1 Math");
            Run("tap add grade", "type 1 Quiz", "type 2 see www.example.com or prof@example.com or @prof or 555-123-4567", "type 3 9", "type 4 10", "tap save");
            Run("tap 1");
            // Each link found in the details gets a bracketed number, which "tap n" then opens.
            InOrder(device.Screen, "Quiz", "All Grades", "90%    9/10", "see [1]<www.example.com> or [2]<prof@example.com> or [3]<@prof> or [4]<555-123-4567>");

            Assert.Contains("[opens http://www.example.com]", Run("tap 1"));
            Assert.Contains("[opens mailto:prof@example.com]", Run("tap 2"));
            Assert.Contains("[opens http://twitter.com/#!/prof]", Run("tap 3"));
            // The dashes are dropped from the number dialled.
            Assert.Contains("[phone call to 5551234567]", Run("tap 4"));
        }

        [Fact]
        public void GradeIsDroppedUndroppedAndDeletedFromItsPage()
        {
            StartOnClasses();
            AddClassAndOpen("type 1 Math");
            AddGrade("Quiz", "60", "100");
            AddGrade("Test", "100", "100");
            // (60 + 100) / 200 = 80%, a B-.
            Assert.Contains("B-  80%  3.0 GPA", device.Screen);

            Run("tap 1", "tap drop");
            Assert.Contains("DROPPED", device.Screen);
            Run("back");
            // The dropped Quiz no longer counts, so only the Test's 100% is left, but the Quiz
            // still shows its own 60%.
            InOrder(device.Screen, "A+  100%  4.0 GPA", "Quiz | DROPPED - 60%  -  60/100");

            // Tapping drop again restores the grade, and the class is back at 80%.
            Run("tap 1", "tap drop", "back");
            InOrder(device.Screen, "B-  80%  3.0 GPA", "Quiz | 60%  -  60/100");

            // Deleting a grade asks nothing and returns to the class page.
            Run("tap 1", "tap delete");
            Assert.Equal("ViewClass", device.Page.GetType().Name);
            Assert.Contains("A+  100%  4.0 GPA", device.Screen);
            Assert.DoesNotContain("Quiz", device.Screen);
        }

        [Fact]
        public void EditGradeChangesTheScoreAndMovesItToTheCategoryPicked()
        {
            StartOnClasses();
            AddWeightedClassAndOpen();
            AddGrade("Quiz", "45", "50", "Tests");
            Run("hold 1", "tap edit");
            // The edit page opens on the grade's current title, score, total, percent and
            // category.
            InOrder(device.Screen, "edit grade", "[Quiz]", "[45]", "[50]", "90.00 %", "Tests");

            Run("type 3 40");
            Assert.Contains("80.00 %", device.Screen);
            Run("tap 5");
            InOrder(device.Screen, "SELECT WEIGHT CATEGORY", "Tests", "Homework");
            // Moved to Homework, the grade leaves Tests empty ("---").
            Run("tap Homework", "tap save");
            InOrder(device.Screen, "B-  80%  3.0 GPA", "Tests - ---", "Homework - 80%", "Quiz | 80%  -  40/50");
        }

        [Fact]
        public void DreamModeFillsTheBlankGradeForATargetPercentOrGpaAndLeavingItReverts()
        {
            StartOnClasses();
            AddClassAndOpen("type 1 Math");
            AddGrade("Quiz", "80", "100");
            AddGrade("Final", "", "");
            // Field 3 takes a target percent.
            Run("tap dream mode", "type 3 90", "tap calculate");
            // 90% of 200 points needs 180: the Final needs 100 of 100.
            InOrder(device.Screen, "A-  90%  4.0 GPA", "Quiz | 80%  -  80/100", "Final | 100%  -  100/100");

            // Clearing the percent and typing a target GPA in field 4 switches the target.
            Run("type 3 ", "type 4 3", "tap calculate");
            // A 3.0 needs 80% once rounded up, so 79.5% of 200 = 159: the Final needs 79.
            InOrder(device.Screen, "B-  79.5%  3.0 GPA", "Final | 79%  -  79/100");

            // Leaving dream mode puts the Final back to blank and the class back to 80%.
            Run("back");
            Assert.Equal("ViewClass", device.Page.GetType().Name);
            InOrder(device.Screen, "B-  80%  3.0 GPA", "Final | ----   -  --/100", "app bar: [add grade] [edit class] [dream mode]");
            Assert.DoesNotContain("Target percent", device.Screen);
        }

        [Fact]
        public void ClassGradesRollUpToTheSemesterYearAndTotalByCredits()
        {
            StartOnClasses();
            AddClassAndOpen("type 1 Math", "type 2 3");
            AddGrade("Final", "95", "100");
            // No notice is answered for the second class, and "tap 2" opens it with no box.
            Run("back", "tap add", "type 1 History", "type 2 1", "tap save", "tap 2");
            AddGrade("Final", "75", "100");
            Run("back");
            // Math A 4.0 at 3 credits, History C 2.0 at 1: (12 + 2) / 4 = 3.5.
            InOrder(device.Screen, "FALL", "Total Credits: 4", "Total GPA: 3.5", "Math", "A  95%  4.0 GPA", "History", "C  75%  2.0 GPA");

            // Spring's GPA and credits are typed in by hand rather than derived from classes.
            Run("back", "tap add", "type 1 Spring", "type 2 2", "type 3 4", "tap save");
            // Fall 3.5 and Spring 2.0 at 4 credits each: 2.75 over 8 credits.
            InOrder(device.Screen, "Total Credits: 8", "Total GPA: 2.75", "Fall - 3.5 GPA | Credits: 4 - Math,  History", "Spring - 2.0 GPA");
            Run("back");
            // The year takes the same credit-weighted 2.75 as its semesters.
            InOrder(device.Screen, "Total Credits: 8", "Total GPA: 2.75", "2024 - 2.75 GPA | Credits: 8 - Fall,  Spring");
        }

        [Fact]
        public void DataIsSavedOnDeactivationAndOnCloseAndLoadedAtTheNextStart()
        {
            Start();
            // "deactivate" must save on its own, since the next Start keeps storage without any
            // explicit save.
            Run("tap add", "type 1 2024", "tap save", "cancel", "deactivate");
            // No answers are given, as the restart on kept data shows no welcome box.
            Start(keepStorage: true, answer: null);
            Assert.Contains("2024 - no GPA", device.Screen);

            // "quit" closes the app, which must save before IsRunning turns false.
            Run("tap 1", "tap add", "type 1 Fall", "tap save", "quit");
            Assert.False(device.IsRunning);
            Start(keepStorage: true, answer: null);
            Run("tap 1");
            Assert.Contains("Fall - no GPA", device.Screen);
        }

        [Fact]
        public void AnErrorOffersAnEmailToTheDeveloper()
        {
            // Writing text that is not XML into ClassData.xml makes loading it fail when the app
            // starts.
            Phone.ClearStorage();
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(isf.CreateFile("ClassData.xml")))
                writer.Write("not the saved data");
            // The default "ok" answer accepts the offer to e-mail, so the mail task is printed.
            Start(keepStorage: true);
            string shown = output.ToString();
            Assert.Contains("== message box: Unknown Error ==\nAn unknown error has occurred. Would you like to email the developer?", shown);
            Assert.Contains("[e-mail to support@developer.example: Grade Calculator: Unknown Error]\nSystem.InvalidOperationException: There is an error in XML document", shown);

            // An exception that nothing catches offers the same e-mail, with the exception in its
            // body.
            Start();
            // The queued exception runs during the next Run. "activate" lets it happen and "ok"
            // accepts the e-mail.
            Dispatcher.Current.BeginInvoke(() => throw new System.InvalidOperationException("lost"));
            Assert.Contains("Unknown Error]\nSystem.InvalidOperationException: lost", Run("activate", "ok"));
        }

        [Fact]
        public void DarkAndLightThemesRecolourThePhoneBrushesAndPickTheirIcons()
        {
            // Each pass builds a fresh device through StartOnClasses, once dark and once light.
            foreach (bool light in new[] { false, true })
            {
                StartOnClasses(light);
                Run("tap add", "ok", "tap Weighted Grades?");
                // The delete icon on the weight row is picked by theme.
                Assert.Contains(light ? "<image /Images/appbar.deletelight.rest.png>" : "<image /Images/appbar.delete.rest.png>", device.Screen);
                Color background = ((SolidColorBrush)Application.Current.Resources["PhoneBackgroundBrush"]).Color;
                // The brush is read from application resources after the app has started in the
                // chosen theme.
                Assert.Equal(light ? "#FFE6E6E6" : "#FF0C0E1D", background.ToString());
                Assert.Equal(light ? "#FF455073" : "#FFA7ADD7", App.HeaderColor.Color.ToString());
            }
        }
    }
}
