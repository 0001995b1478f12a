/*
 * Holds a tree of years, semesters, classes, weight categories and grades. It reads the tree from
 * ClassData.xml in isolated storage and writes it back, keeps a settings object in Storage.xml,
 * and recomputes grades and GPAs. Most methods find items by list indexes, which shift after any
 * delete. Grade changes run SolveGradeAndGradeLetter, which calls solveGPAForSemester and then
 * solveGPAForYear, so a class change reaches its year. Dream mode copies the tree on entry, lets
 * placeholder grades be solved toward a target, and restores the copy on exit or save. Add, edit
 * and delete methods set App flags that tell pages what to reload.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using ClassLibrary;
using System.Windows;
using Microsoft.Phone.Tasks;
using System.Xml;

namespace Grade_Calculator
{
    //Class is responsibile for all the saving, saving, deletion, and processing for the year-semester-class structure.
    //Although this class keeps track of what year, semester, or class is current, the pages are responsible to updating that in the App.
    public class DataStorage
    {
        /// <summary>
        /// The live tree that every method reads and changes. It is filled by the parameterless
        /// constructor or by Load, and it is replaced wholesale by ExitDreamMode and Restore.
        /// </summary>
        private List<Year> years;
        /// <summary>
        /// Snapshot made by LoadDreamMode. ExitDreamMode makes it the live tree again, which throws
        /// away whatever was changed in years while dream mode was on.
        /// </summary>
        private List<Year> dreamModeYears;
        /// <summary>
        /// Settings object written to Storage.xml by Save. RestoreSettings replaces it, and
        /// EditGrade writes the edited grade into its StoredGrade.
        /// </summary>
        private Storage storage;

        public event EventHandler HomeworkLoaded;
        public event EventHandler ExamsLoaded;
        public event EventHandler GPALoaded;
        public event EventHandler ClassesUpdated;
        /// <summary>
        /// Raised by Load, with a null sender, once years has been set. Handlers run synchronously
        /// on the thread that ran Load.
        /// </summary>
        public event EventHandler JustMainLoaded;

        //Function is for background threading and loading all the data
        public void Load(object stateInfo)
        {
            // The single object parameter matches WaitCallback, so this can be queued on the
            // thread pool. A missing file gives an empty list. A deserialization error is not
            // caught here and ends the call before the event is raised.
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                if (isf.FileExists("ClassData.xml"))
                {
                    using (IsolatedStorageFileStream isfs = isf.OpenFile("ClassData.xml", FileMode.Open))
                    {
                        XmlSerializer xml = new XmlSerializer(typeof(List<Year>));
                        years = (List<Year>)xml.Deserialize(isfs);
                    }
                }
                else
                    years = new List<Year>();

            // The null check covers the case where no handler is attached, since invoking a null
            // delegate would throw.
            if (JustMainLoaded != null)
                JustMainLoaded.Invoke(null, new EventArgs());
        }

        //Load and save functions for dream mode
        //these functions create a copy of the data so that it can be reverted if desired
        public void LoadDreamMode()
        {
            // A second call while already in dream mode returns at once. Without this, the
            // snapshot would be overwritten by data that has already been changed in dream mode.
            if (App.IsDreamMode)
                return;

            App.IsDreamMode = true;

            // The copy is built level by level with new objects and new lists at each level.
            // Adding, removing or editing items in years during dream mode therefore leaves the
            // snapshot as it was on entry.
            dreamModeYears = new List<Year>();
            for (int i = 0; i < years.Count; i++)
            {
                dreamModeYears.Add(new Year()
                {
                    Credits = years[i].Credits,
                    GPA = years[i].GPA,
                    Name = years[i].Name,
                    Semesters = new List<Semester>()
                });

                for (int j = 0; j < years[i].Semesters.Count; j++)
                {
                    dreamModeYears[i].Semesters.Add(new Semester()
                    {
                        Credits = years[i].Semesters[j].Credits,
                        Classes = new List<ClassItem>(),
                        GPA = years[i].Semesters[j].GPA,
                        Name = years[i].Semesters[j].Name
                    });

                    for (int k = 0; k < years[i].Semesters[j].Classes.Count; k++)
                    {
                        dreamModeYears[i].Semesters[j].Classes.Add(new ClassItem()
                        {
                            Credits = years[i].Semesters[j].Classes[k].Credits,
                            GPA = years[i].Semesters[j].Classes[k].GPA,
                            Grade = years[i].Semesters[j].Classes[k].Grade,
                            GradeLetter = years[i].Semesters[j].Classes[k].GradeLetter,
                            GradeScales = new List<GradeScale>(),
                            IsCustomGrades = years[i].Semesters[j].Classes[k].IsCustomGrades,
                            IsGradesAverage = years[i].Semesters[j].Classes[k].IsGradesAverage,
                            IsRoundGradesUp = years[i].Semesters[j].Classes[k].IsRoundGradesUp,
                            Name = years[i].Semesters[j].Classes[k].Name,
                            Notes = years[i].Semesters[j].Classes[k].Notes,
                            SubTitle = years[i].Semesters[j].Classes[k].SubTitle,
                            WeightCategories = new List<WeightCategory>(),
                        });

                        for (int o = 0; o < years[i].Semesters[j].Classes[k].GradeScales.Count; o++)
                        {
                            dreamModeYears[i].Semesters[j].Classes[k].GradeScales.Add(new GradeScale()
                            {
                                EndGrade = years[i].Semesters[j].Classes[k].GradeScales[o].EndGrade,
                                GPA = years[i].Semesters[j].Classes[k].GradeScales[o].GPA,
                                IgnoreGrade = years[i].Semesters[j].Classes[k].GradeScales[o].IgnoreGrade,
                                LetterGrade = years[i].Semesters[j].Classes[k].GradeScales[o].LetterGrade,
                                StartGrade = years[i].Semesters[j].Classes[k].GradeScales[o].StartGrade,
                            });
                        }

                        for (int l = 0; l < years[i].Semesters[j].Classes[k].WeightCategories.Count; l++)
                        {
                            dreamModeYears[i].Semesters[j].Classes[k].WeightCategories.Add(new WeightCategory()
                            {
                                Grades = new List<Grade>(),
                                Name = years[i].Semesters[j].Classes[k].WeightCategories[l].Name,
                                WeightPercent = years[i].Semesters[j].Classes[k].WeightCategories[l].WeightPercent
                            });

                            for (int m = 0; m < years[i].Semesters[j].Classes[k].WeightCategories[l].Grades.Count; m++)
                            {
                                // Each snapshot grade keeps its DreamMode flag, so restored
                                // placeholders can still be solved later. WasChanged is reset to
                                // false.
                                dreamModeYears[i].Semesters[j].Classes[k].WeightCategories[l].Grades.Add(new Grade()
                                {
                                    Details = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].Details,
                                    DreamMode = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].DreamMode,
                                    GradePercent = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].GradePercent,
                                    GradeReceived = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].GradeReceived,
                                    GradeTotal = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].GradeTotal,
                                    IsDropGrade = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].IsDropGrade,
                                    Name = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].Name,
                                    SubTitle = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].SubTitle,
                                    WasChanged = false,
                                    WeightCategory = years[i].Semesters[j].Classes[k].WeightCategories[l].Grades[m].WeightCategory
                                });
                            }
                        }
                    }
                }
            }
        }

        public void CalculateDreamsForClass(int year, int semester, int index, double desiredGrade, double desiredGPA)
        {
            // A desiredGrade of -1 asks for the target to be derived from desiredGPA. Every target
            // is on a 0–100 scale, because it is divided by 100 further down.
            if (desiredGrade == -1)
            {
                // With a custom scale, the target is the start grade of the first band whose GPA
                // the requested GPA reaches. If no band is reached, desiredGrade stays -1 and no
                // dream grade is written.
                if (years[year].Semesters[semester].Classes[index].IsCustomGrades)
                {
                    // The scan assumes GradeScales is ordered from highest to lowest, as the
                    // letter lookup in SolveGradeAndGradeLetter also assumes.
                    for (int i = 0; i < years[year].Semesters[semester].Classes[index].GradeScales.Count; i++)
                    {
                        if (desiredGPA >= years[year].Semesters[semester].Classes[index].GradeScales[i].GPA)
                        {
                            // From the first scale the target reaches, step on while the next
                            // has the same GPA: the last of them has the lowest start grade.
                            while (i + 1 < years[year].Semesters[semester].Classes[index].GradeScales.Count && years[year].Semesters[semester].Classes[index].GradeScales[i + 1].GPA == years[year].Semesters[semester].Classes[index].GradeScales[i].GPA)
                                i++;

                            // SolveGradeAndGradeLetter rounds to a whole percent in round-up mode,
                            // so a grade a little below StartGrade still lands in the band. This
                            // branch looks for that lower value.
                            if (years[year].Semesters[semester].Classes[index].IsRoundGradesUp)
                            {
                                desiredGrade = years[year].Semesters[semester].Classes[index].GradeScales[i].StartGrade;
                                // Steps down in tenths while one more step would still round to
                                // the same whole number as StartGrade. For a StartGrade of 90 it
                                // stops just above 89.5. The exact stop depends on floating-point
                                // steps and on Math.Round rounding halves to even.
                                while (Math.Round(desiredGrade - 0.1) == Math.Round(years[year].Semesters[semester].Classes[index].GradeScales[i].StartGrade))
                                    desiredGrade -= 0.1;
                            }
                            else
                                desiredGrade = years[year].Semesters[semester].Classes[index].GradeScales[i].StartGrade;

                            break;
                        }
                    }
                }
                else if (years[year].Semesters[semester].Classes[index].IsRoundGradesUp)
                {
                    // These thresholds sit half a point under the 90/80/70/60 cut-offs in
                    // SolveGradeAndGradeLetter, because its built-in table always rounds to a
                    // whole percent. For example, a desiredGPA of 3.5 gives 79.5, which rounds to
                    // 80 and maps to GPA 3.
                    if (desiredGPA >= 4) desiredGrade = 89.5;
                    else if (desiredGPA >= 3) desiredGrade = 79.5;
                    else if (desiredGPA >= 2) desiredGrade = 69.5;
                    else if (desiredGPA >= 1) desiredGrade = 59.5;
                    else desiredGrade = 0;
                }
                else
                {
                    // Without rounding, the target is the exact cut-off. Any desiredGPA below 1
                    // gives 0.
                    if (desiredGPA >= 4) desiredGrade = 90;
                    else if (desiredGPA >= 3) desiredGrade = 80;
                    else if (desiredGPA >= 2) desiredGrade = 70;
                    else if (desiredGPA >= 1) desiredGrade = 60;
                    else desiredGrade = 0;
                }
            }

            // Holds one inner list per weight category, in the same order as WeightCategories.
            // Each inner list holds the positions of that category's non-dropped dream grades, so
            // they can be written once the needed percent is known.
            List<List<int>> dreamIndexes = new List<List<int>>();
            int neededDreamGrades = 0;
            double newGradePercent = 0;
            double leftGrade = 0;
            double leftPercent = 0;
            bool doesContainData = false;
            // In average mode, each grade counts equally through its GradePercent. Otherwise,
            // grades are pooled by points received over points possible.
            bool isAverage = years[year].Semesters[semester].Classes[index].IsGradesAverage;
            for (int i = 0; i < years[year].Semesters[semester].Classes[index].WeightCategories.Count; i++)
            {
                // This flag is per category here. A category whose grades are all dropped, or
                // which has no grades, adds nothing to the target or to leftPercent.
                doesContainData = false;
                double count = 0;
                double total = 0;
                double missingTotal = 0;

                dreamIndexes.Add(new List<int>());

                for (int j = 0; j < years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades.Count; j++)
                {
                    //first calculate all the grades we do have
                    if (!years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].IsDropGrade)
                    {
                        doesContainData = true;

                        // DreamMode grades are placeholders added or edited with a received value
                        // of -1. They keep the flag after being filled in, so calling this again
                        // recomputes them rather than treating them as real scores.
                        if (!years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].DreamMode)
                        {
                            if (isAverage)
                            {
                                count += years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].GradePercent;
                                total++;
                            }
                            else
                            {
                                count += years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].GradeReceived;
                                total += years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].GradeTotal;
                            }
                        }
                        else
                        {
                            dreamIndexes[i].Add(j);
                            neededDreamGrades++;

                            if (isAverage)
                                missingTotal++;
                            else
                                missingTotal += years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[j].GradeTotal;
                        }
                    }
                }

                // leftGrade collects, per category, the share of the target the category must
                // supply minus what its real grades already supply. leftPercent collects the share
                // of weight carried by the dream grades. Their ratio is the percent every dream
                // grade needs.
                if (doesContainData)
                {
                    // Worked example in points mode: one category of weight 100 has a graded 40/50
                    // and a 50-point dream grade, with a target of 90. leftGrade = 0.9·100 −
                    // 40·100/100 = 50. leftPercent = 50·100/100 = 50. The result is 1.0, so the
                    // dream grade becomes 50/50 and the total is 90/100.
                    leftGrade += desiredGrade / 100 * years[year].Semesters[semester].Classes[index].WeightCategories[i].WeightPercent;
                    if (total != 0 || missingTotal != 0)
                    {
                        leftGrade -= count * years[year].Semesters[semester].Classes[index].WeightCategories[i].WeightPercent / (total + missingTotal);
                        leftPercent += missingTotal * years[year].Semesters[semester].Classes[index].WeightCategories[i].WeightPercent / (total + missingTotal);
                    }
                }
            }

            // When there are no dream grades, leftPercent is 0 and this division gives NaN or
            // infinity. In that case dreamIndexes holds no positions, so nothing is written.
            newGradePercent = leftGrade / leftPercent;

            // If a custom scale never matched, desiredGrade is still -1 here, so no dream grade is
            // changed. The class grade is still recomputed below.
            if (desiredGrade != -1)
                for (int i = 0; i < dreamIndexes.Count; i++)
                    for (int j = 0; j < dreamIndexes[i].Count; j++)
                    {
                        years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[dreamIndexes[i][j]].GradePercent = newGradePercent;
                        // GradeReceived is set in both modes. This makes the filled placeholder
                        // pass the GradeReceived != -1 test in SolveGradeAndGradeLetter and
                        // GetGradeForWeightCategory, so it counts in the class grade.
                        years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[dreamIndexes[i][j]].GradeReceived = newGradePercent * years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades[dreamIndexes[i][j]].GradeTotal;
                    }

            // Recomputes the class grade and letter, which then flows up to the semester GPA and
            // the year GPA.
            SolveGradeAndGradeLetter(year, semester, index);
        }

        public void ExitDreamMode()
        {
            if (App.IsDreamMode)
            {
                // A new list holding the snapshot's Year objects replaces the live one. Everything
                // done in dream mode, including solved placeholders, is dropped.
                years = new List<Year>();
                years.AddRange(dreamModeYears);

                App.IsDreamMode = false;
            }
        }

        /// <summary>
        /// Returns the snapshot, which is null until LoadDreamMode has run once.
        /// </summary>
        public List<Year> DreamModeYears
        {
            get { return dreamModeYears; }
        }

        public bool CheckUpdate()
        {
            // Compares the version stored in App.Data.StorageItems against 1.0f. On a mismatch it
            // sets the version and returns true. The new value reaches disk only when Save writes
            // Storage.xml.
            if (App.Data.StorageItems.Version != 1.0f)
            {
                // MessageBox has to run on the UI thread. BeginInvoke queues the message there, so
                // this method can be called from a background thread.
                Deployment.Current.Dispatcher.BeginInvoke(showUpdateMessage);

                App.Data.StorageItems.Version = 1.0f;
                return true;
            }

            return false;
        }

        private void showUpdateMessage()
        {
            MessageBox.Show("Grade Calculator was just updated to v 1.1\n\nNew features include:\n - blah blah blah\n\nEnjoy!", "New Update", MessageBoxButton.OK);
        }

        //Save year info and class info here
        public void Save(object stateInfo)
        {
            // Leaving dream mode first means the snapshot taken on entry is what gets written,
            // never the dream values.
            if (App.IsDreamMode)
                ExitDreamMode();

            XmlWriterSettings xws = new XmlWriterSettings { Indent = true };

            // FileMode.Create truncates any existing ClassData.xml, so the file always holds
            // exactly the current tree.
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream isfs = isf.OpenFile("ClassData.xml", System.IO.FileMode.Create))
            {
                XmlSerializer Xml = new XmlSerializer(typeof(List<Year>));

                using (XmlWriter xmlWriter = XmlWriter.Create(isfs, xws))
                {
                    Xml.Serialize(xmlWriter, years);
                }
            }

            //Storage items are only saved if they were loaded
            if (App.IsStorageLoaded)
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isfs = isf.OpenFile("Storage.xml", System.IO.FileMode.Create))
                {
                    XmlSerializer Xml = new XmlSerializer(typeof(Storage));

                    using (XmlWriter xmlWriter = XmlWriter.Create(isfs, xws))
                    {
                        Xml.Serialize(xmlWriter, storage);
                    }
                }

            // Cleared only after both writes finish. An exception during serialization skips this
            // line and leaves the flag as it was.
            App.DoNotExit = false;
        }

        //import backup info for year info and class info
        public bool Restore(Stream stream)
        {
            try
            {
                XmlSerializer Xml = new XmlSerializer(typeof(List<Year>));

                // years is assigned only after deserialization succeeds. A bad stream is caught
                // below and leaves the current tree in place.
                years = (List<Year>)Xml.Deserialize(stream);

                // No GPA is recomputed. The restored values are used as they were saved, and these
                // flags make the pages reload them.
                App.IsClassUpdated = true;
                App.IsGradeUpdated = true;

                return true;
            }
            catch
            {
                return false;
            }
        }

        //Import backup info for settings
        public bool RestoreSettings(Stream stream)
        {
            try
            {
                //The selected date and stored grade are kept when importing settings
                float oldVersion = storage.Version;
                DateTime oldDate = storage.SelectedDate;
                Grade oldGrade = storage.StoredGrade;

                XmlSerializer Xml = new XmlSerializer(typeof(Storage));

                // The new object arrives with whatever version and settings the backup holds. Only
                // the two fields below are copied back from the object being replaced.
                storage = (Storage)Xml.Deserialize(stream);

                storage.SelectedDate = oldDate;
                storage.StoredGrade = oldGrade;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the live list itself. Changes made through it bypass the App flags and the GPA
        /// recomputation done by the methods here.
        /// </summary>
        public List<Year> Years
        {
            get { return years; }
        }

        public void AddYear(string year, double gpa, float credits)
        {
            years.Add(new Year()
            {
                GPA = gpa,
                Semesters = new List<Semester>(),
                Name = year,
                Credits = credits
            });

            // Nothing is recomputed. The year keeps the GPA and credits passed in until a semester
            // change under it calls solveGPAForYear, which overwrites both.
            App.IsYearUpdated = true;
        }

        public void EditYear(int oldYearIndex, string newYearName, double gpa, float credits)
        {
            // A value of -1 for gpa or credits means "leave unchanged".
            years[oldYearIndex].Name = newYearName;

            if (gpa != -1)
                years[oldYearIndex].GPA = gpa;

            if (credits != -1)
                years[oldYearIndex].Credits = credits;

            // Only when both are -1 are the year's values recomputed from its semesters. Giving
            // either one keeps the hand-entered values.
            if (gpa == -1 && credits == -1)
                solveGPAForYear(oldYearIndex);

            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;
        }

        public void AddSemester(int year, string semester, double gpa, float credits)
        {
            years[year].Semesters.Add(new ClassLibrary.Semester()
            {
                Classes = new List<ClassItem>(),
                GPA = gpa,
                Name = semester,
                Credits = credits
            });

            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;

            //If a semester should have a credit or gpa value, update the year value...
            if (gpa != -1 || credits != -1)
                solveGPAForYear(year);
        }

        public void EditSemester(int year, int semester, string name, double gpa, float credits)
        {
            years[year].Semesters[semester].Name = name;

            if (gpa != -1)
                years[year].Semesters[semester].GPA = gpa;

            if (credits != -1)
                years[year].Semesters[semester].Credits = credits;

            // With both values at -1, the semester is rebuilt from its classes, which also updates
            // the year. Otherwise the hand-entered semester values are kept and only the year is
            // recomputed from them.
            if (gpa == -1 && credits == -1)
                solveGPAForSemester(year, semester);
            else
                solveGPAForYear(year);

            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;
            App.IsClassUpdated = true;
        }

        //Add class
        public void AddClass(int year, int semester, string name, float credits, List<GradeScale> gradeScale, bool isCustomGrades, bool isGradesAverage, bool isRoundGradesUp, List<WeightCategory> weightCategories)
        {
            // A Grade and GPA of -1 mark the class as ungraded, so solveGPAForSemester leaves it
            // out. The grade scale and weight category lists passed in are stored as given, not
            // copied.
            years[year].Semesters[semester].Classes.Add(new ClassItem()
            {
                Name = name,
                Credits = credits,
                GPA = -1,
                Grade = -1,
                GradeLetter = "" ,
                GradeScales = gradeScale,
                IsCustomGrades = isCustomGrades,
                IsGradesAverage = isGradesAverage,
                IsRoundGradesUp = isRoundGradesUp,
                Notes = "",
                SubTitle = "",
                WeightCategories = weightCategories
            });

            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;
            App.IsClassUpdated = true;
        }

        public void EditClass(int year, int semester, int index, ClassItem classItem)
        {
            // The passed object becomes the stored class. Its own category and grade lists are
            // then recomputed by SolveGradeAndGradeLetter, which also updates the semester and the
            // year.
            years[year].Semesters[semester].Classes[index] = classItem;

            App.IsClassUpdated = true;
            App.IsGradeUpdated = true;
            App.IsGradeInClassUpdated = true;
            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;

            SolveGradeAndGradeLetter(year, semester, index);
        }

        public void DeleteClass(int year, int semester, int index)
        {
            // Later classes move down one index. Callers that hold class indexes must account for
            // the shift.
            years[year].Semesters[semester].Classes.RemoveAt(index);

            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;
            App.IsClassUpdated = true;

            // Recomputing the semester also recomputes its year, so the removed class no longer
            // counts in either.
            solveGPAForSemester(year, semester);
        }

        public void DeleteSemester(int year, int semester)
        {
            years[year].Semesters.RemoveAt(semester);
            App.IsYearUpdated = true;
            App.IsSemesterUpdated = true;
            // Only the year GPA needs rebuilding, because each semester's GPA depends only on its
            // own classes.
            solveGPAForYear(year);
        }

        public void DeleteYear(int year)
        {
            // Other years keep their GPAs, because each year is computed from its own semesters
            // only.
            years.RemoveAt(year);
            App.IsYearUpdated = true;
        }

        public List<Grade> GetGradesForClass(int year, int semester, int classIndex)
        {
            // Builds a new list that holds the same Grade objects, category by category in order.
            // Changes made to those grades affect the tree.
            List<Grade> grades = new List<Grade>();

            for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; i++)
                grades.AddRange(years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades);

            return grades;
        }

        public string GetGradeForWeightCategory(int year, int semester, int classIndex, int weightIndex)
        {
            double grade = 0;
            double total = 0;

            // Both modes skip dropped grades and placeholders with a received value of -1. Average
            // mode takes the mean of GradePercent. Points mode divides total points received by
            // total points possible.
            if (years[year].Semesters[semester].Classes[classIndex].IsGradesAverage)
            {
                for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades.Count; i++)
                {
                    if (!years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].IsDropGrade &&
                        years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].GradeReceived != -1)
                    {
                        grade += years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].GradePercent;
                        total++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades.Count; i++)
                {
                    if (!years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].IsDropGrade &&
                        years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].GradeReceived != -1)
                    {
                        grade += years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].GradeReceived;
                        total += years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[i].GradeTotal;
                    }
                }
            }

            // For example, 45/50 and 18/20 pool to 63/70 = 0.9, shown as "90%". The "0.##%" format
            // multiplies by 100 and keeps up to two decimals, so 0.8734 shows as "87.34%". With
            // nothing counted it returns "---".
            if (grade != 0 || total != 0)
                return (grade / total).ToString("0.##%");
            else
                return "---";
        }

        //add grade to class
        public void AddGrade(int year, int semester, int index, int weightIndex, string name, string details, float gradeReceived, float gradeTotal)
        {
            // A received value of -1 makes the grade a dream placeholder with a percent of -1 and
            // "----" in its SubTitle. Otherwise the percent is received divided by total, and the
            // SubTitle shows it in "P" format followed by the details.
            years[year].Semesters[semester].Classes[index].WeightCategories[weightIndex].Grades.Add(new Grade()
            {
                Name = name,
                Details = details,
                GradeReceived = gradeReceived,
                GradeTotal = gradeTotal,
                GradePercent = gradeReceived == -1 ? -1 : (double)gradeReceived / gradeTotal,
                WeightCategory = years[year].Semesters[semester].Classes[index].WeightCategories[weightIndex].Name,
                SubTitle = (gradeReceived == -1 ? "----" : ((double)gradeReceived / gradeTotal).ToString("P")) + "  " + details,
                DreamMode = (gradeReceived == -1),
                WasChanged = App.IsDreamMode
            });

            App.IsGradeInClassUpdated = true;
            App.IsGradeUpdated = true;
            App.IsClassUpdated = true;
            App.IsSemesterUpdated = true;
            App.IsYearUpdated = true;

            // Remembers the category the grade went into.
            App.selectedWeightIndex = weightIndex;
            
            // Adding even an ungraded placeholder triggers the full recomputation: class, then
            // semester, then year.
            SolveGradeAndGradeLetter(year, semester, index);
        }

        public int LocateGradeWeightCategory(int year, int semester, int index, Grade item)
        {
            for (int i = 0; i < years[year].Semesters[semester].Classes[index].WeightCategories.Count; i++)
            {
                // Returns the first category whose list Contains the item, matched by Equals, or
                // -1 if no category holds it.
                if (years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades.Contains(item))
                    return i;
            }

            return -1;
        }

        public void EditGrade(int year, int semester, int index, int weightIndex, Grade oldGrade, string name, string details, double gradeReceived, double gradeTotal)
        {
            // If the grade stays in its category, it is edited in place, so references to it held
            // elsewhere still see the new values.
            if (weightIndex == LocateGradeWeightCategory(year, semester, index, oldGrade))
            {
                oldGrade.Name = name;
                oldGrade.Details = details;
                oldGrade.GradeReceived = gradeReceived;
                oldGrade.GradeTotal = gradeTotal;
                oldGrade.GradePercent = gradeReceived == -1 ? -1 : gradeReceived / gradeTotal;
                // The "DROPPED - " prefix is put back when the grade is dropped, because
                // ChangeDropGrade strips exactly ten characters when it undrops a grade.
                oldGrade.SubTitle = (oldGrade.IsDropGrade ? "DROPPED - " : "") + (gradeReceived == -1 ? "----" : (gradeReceived / gradeTotal).ToString("P")) + "  " + details;
                oldGrade.DreamMode = (gradeReceived == -1);
                oldGrade.WasChanged = App.IsDreamMode;

                // The edited grade is remembered in the settings object, and Save writes it to
                // Storage.xml when storage is loaded.
                storage.StoredGrade = oldGrade;
            }
            else
            {
                // Moving to another category removes the grade from the first list that holds it.
                // If none holds it, the new grade is still added below.
                for (int i = 0; i < years[year].Semesters[semester].Classes[index].WeightCategories.Count; i++)
                {
                    if (years[year].Semesters[semester].Classes[index].WeightCategories[i].Grades.Remove(oldGrade))
                        break;
                }

                // WeightCategory is updated to the new category's name. The SubTitle is built
                // anew, with the dropped prefix that ChangeDropGrade removes on undrop.
                years[year].Semesters[semester].Classes[index].WeightCategories[weightIndex].Grades.Add(new Grade()
                {
                    Name = name,
                    Details = details,
                    SubTitle = (oldGrade.IsDropGrade ? "DROPPED - " : "") + (gradeReceived == -1 ? "----" : (gradeReceived / gradeTotal).ToString("P")) + "  " + details,
                    WeightCategory = years[year].Semesters[semester].Classes[index].WeightCategories[weightIndex].Name,
                    GradePercent = gradeReceived == -1 ? -1 : gradeReceived / gradeTotal,
                    GradeReceived = gradeReceived,
                    GradeTotal = gradeTotal,
                    IsDropGrade = oldGrade.IsDropGrade,
                    DreamMode = (gradeReceived == -1),
                    WasChanged = App.IsDreamMode
                });

                // The grade just added is the last item in the target list. That new object, not
                // oldGrade, becomes the stored grade.
                storage.StoredGrade = years[year].Semesters[semester].Classes[index].WeightCategories[weightIndex].Grades.Last();
            }

            App.IsGradeUpdated = true;
            App.IsGradeInClassUpdated = true;

            App.selectedWeightIndex = weightIndex;

            SolveGradeAndGradeLetter(year, semester, index);
        }

        public void DeleteGrade(int year, int semester, int index, Grade item)
        {
            // The grade must be in one of this class's categories. Otherwise the -1 from
            // LocateGradeWeightCategory is used as an index, and the list access throws.
            years[year].Semesters[semester].Classes[index].WeightCategories[LocateGradeWeightCategory(year, semester, index, item)].Grades.Remove(item);

            App.IsGradeInClassUpdated = true;
            App.IsGradeUpdated = true;

            SolveGradeAndGradeLetter(year, semester, index);
        }

        public void ChangeDropGrade(int year, int semester, int index, Grade item, bool isDrop)
        {
            int weightCounter = 0;
            int gradeIndex = -1;
            // Only the first category containing the item is changed. If none contains it, nothing
            // is changed and nothing is recomputed.
            while(weightCounter < years[year].Semesters[semester].Classes[index].WeightCategories.Count)
            {
                gradeIndex = years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades.IndexOf(item);
                if (gradeIndex >= 0)
                {
                    years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades[gradeIndex].IsDropGrade = isDrop;

                    // "DROPPED - " is ten characters long, and undropping strips the first ten
                    // characters of SubTitle. Calls must therefore alternate drop and undrop.
                    // Dropping twice doubles the prefix, and undropping a grade without the prefix
                    // cuts real text or throws on a short SubTitle.
                    if (isDrop)
                        years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades[gradeIndex].SubTitle = "DROPPED - " + years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades[gradeIndex].SubTitle;
                    else
                        years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades[gradeIndex].SubTitle = years[year].Semesters[semester].Classes[index].WeightCategories[weightCounter].Grades[gradeIndex].SubTitle.Substring(10);
                    
                    App.IsGradeInClassUpdated = true;
                    App.IsGradeUpdated = true;

                    SolveGradeAndGradeLetter(year, semester, index);
                    break;
                }
                weightCounter++;
            }
        }

        /// <summary>
        /// Read and replaced by callers, and written to Storage.xml by Save.
        /// </summary>
        public Storage StorageItems
        {
            get { return storage; }
            set { storage = value; }
        }

        public DataStorage()
        {
            // Loads synchronously on the constructing thread. A missing file yields an empty tree
            // or default settings, and a deserialization error propagates out of the constructor.
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists("ClassData.xml"))
                {
                    using (IsolatedStorageFileStream isfs = isf.OpenFile("ClassData.xml", System.IO.FileMode.Open))
                    {
                        XmlSerializer xml = new XmlSerializer(typeof(List<Year>));
                        years = (List<Year>)xml.Deserialize(isfs);
                    }
                }
                else 
                    years = new List<Year>();

                if (isf.FileExists("Storage.xml"))
                {
                    using (IsolatedStorageFileStream isfs = isf.OpenFile("Storage.xml", FileMode.Open))
                    {
                        XmlSerializer xml = new XmlSerializer(typeof(Storage));
                        storage = (Storage)xml.Deserialize(isfs);
                        // Set in both branches, so Save always writes Storage.xml for an instance
                        // built this way.
                        App.IsStorageLoaded = true;
                    }
                }
                else
                {
                    storage = new Storage();
                    App.IsStorageLoaded = true;
                }
            }

            // The saved date is always replaced with today's date on load. RestoreSettings, by
            // contrast, keeps whatever date is current.
            storage.SelectedDate = DateTime.Today;
        }

        /// <summary>
        /// Reads no files and sets no fields. years stays null until Load runs, storage stays null
        /// until StorageItems is assigned, and App.IsStorageLoaded is left as it was.
        /// </summary>
        public DataStorage(object loadFast)
        {
        }

        /// <summary>
        /// Computes the class grade as a fraction from 0 to 1, then its letter and GPA from a
        /// custom or built-in scale. It then updates the semester and the year.
        /// </summary>
        public void SolveGradeAndGradeLetter(int year, int semester, int classIndex)
        {
            double grade = 0;
            double totalPercent = 0;
            List<double> totalWeightPercent = new List<double>();
            List<double> totalWeightGrade = new List<double>();
            bool doesContainData = false;
            string gradeLetter = null;
            float gpa = -1;

            if (years[year].Semesters[semester].Classes[classIndex].IsGradesAverage)
            {
                for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; i++)
                {
                    totalWeightPercent.Add(0);
                    totalWeightGrade.Add(0);

                    for (int j = 0; j < years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades.Count; j++)
                    {
                        // Dropped grades and unfilled placeholders, whose received value is -1,
                        // are skipped. Placeholders filled by CalculateDreamsForClass do count.
                        if (!years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].IsDropGrade && years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].GradeReceived != -1)
                        {
                            doesContainData = true;
                            totalWeightPercent[i] += years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].GradePercent;
                            totalWeightGrade[i]++;
                        }
                    }
                }

                if (doesContainData)
                {
                    for (int i = 0; i < totalWeightPercent.Count; i++)
                        if(totalWeightGrade[i] != 0)
                        {
                            // Only categories with counted grades take part, and the result is
                            // divided by their combined weight. For example, homework at weight 40
                            // averaging 0.9 and exams at weight 60 averaging 0.8 give (36 + 48) /
                            // 100 = 0.84. With no exam grades the result is 36 / 40 = 0.9.
                            grade += (totalWeightPercent[i] / totalWeightGrade[i]) * years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].WeightPercent;
                            totalPercent += years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].WeightPercent;
                        }
                    // When every counted category has a weight of 0, the grade becomes -1. The
                    // letter step below still runs on that value, but Grade is stored as -1, so
                    // the semester leaves the class out.
                    grade = totalPercent != 0 ? grade / totalPercent : -1;
                }
            }
            else
            {
                for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; i++)
                {
                    totalWeightPercent.Add(0);
                    totalWeightGrade.Add(0);

                    for (int j = 0; j < years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades.Count; j++)
                    {
                        if (!years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].IsDropGrade && years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].GradeReceived != -1)
                        {
                            doesContainData = true;
                            // Points mode sums points per category. A category whose counted
                            // grades total zero possible points is skipped by the check below.
                            totalWeightPercent[i] += years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].GradeReceived;
                            totalWeightGrade[i] += years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Grades[j].GradeTotal;
                        }
                    }
                }

                if (doesContainData)
                {
                    for (int i = 0; i < totalWeightPercent.Count; i++)
                        if (totalWeightGrade[i] != 0)
                        {
                            grade += (totalWeightPercent[i] / totalWeightGrade[i]) * years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].WeightPercent;
                            totalPercent += years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].WeightPercent;
                        }
                    grade = totalPercent != 0 ? (grade) / totalPercent : -1;
                }
            }

            //now calculate letter grade
            if (doesContainData)
            {
                // Custom scales are read from the first band whose StartGrade the percent reaches.
                // Bands must be ordered from highest to lowest StartGrade. If no band matches, the
                // letter stays null and the GPA stays -1.
                if(years[year].Semesters[semester].Classes[classIndex].IsCustomGrades)
                {
                    if (years[year].Semesters[semester].Classes[classIndex].IsRoundGradesUp)
                    {
                        // In round-up mode the percent is rounded to a whole number before
                        // comparing, using Math.Round's to-even rule. For example, 89.6 becomes 90
                        // and reaches a band starting at 90.
                        int localGrade = (int)Math.Round(grade * 100);
                        for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].GradeScales.Count; i++)
                        {
                            if (localGrade >= years[year].Semesters[semester].Classes[classIndex].GradeScales[i].StartGrade)
                            {
                                gradeLetter = years[year].Semesters[semester].Classes[classIndex].GradeScales[i].LetterGrade;
                                gpa = years[year].Semesters[semester].Classes[classIndex].GradeScales[i].GPA;
                                break;
                            }
                        }
                    }
                    else
                        for (int i = 0; i < years[year].Semesters[semester].Classes[classIndex].GradeScales.Count; i++)
                        {
                            // Without rounding, the unrounded percent is compared, so 89.9 does
                            // not reach a band starting at 90.
                            if ((grade * 100) >= years[year].Semesters[semester].Classes[classIndex].GradeScales[i].StartGrade)
                            {
                                gradeLetter = years[year].Semesters[semester].Classes[classIndex].GradeScales[i].LetterGrade;
                                gpa = years[year].Semesters[semester].Classes[classIndex].GradeScales[i].GPA;
                                break;
                            }
                        }
                }
                else
                {
                    // The built-in table always rounds to a whole percent, whatever
                    // IsRoundGradesUp says. CalculateDreamsForClass relies on this when it aims at
                    // values like 89.5.
                    int localGrade = (int)Math.Round(grade * 100);
                    if (localGrade >= 97) 
                        gradeLetter = "A+";
                    else if (localGrade >= 93) 
                        gradeLetter = "A";
                    else if (localGrade >= 90)
                        gradeLetter = "A-";
                    else if (localGrade >= 87)
                        gradeLetter = "B+";
                    else if (localGrade >= 83)
                        gradeLetter = "B";
                    else if (localGrade >= 80)
                        gradeLetter = "B-";
                    else if (localGrade >= 77)
                        gradeLetter = "C+";
                    else if (localGrade >= 73)
                        gradeLetter = "C";
                    else if (localGrade >= 70)
                        gradeLetter = "C-";
                    else if (localGrade >= 67)
                        gradeLetter = "D+";
                    else if (localGrade >= 63)
                        gradeLetter = "D";
                    else if (localGrade >= 60)
                        gradeLetter = "D-";
                    else
                        gradeLetter = "F";

                    // GPA uses only whole-letter cut-offs. For example, 91 (A-) and 99 (A+) both
                    // give 4.
                    if (localGrade >= 90)
                        gpa = 4;
                    else if (localGrade >= 80)
                        gpa = 3;
                    else if (localGrade >= 70)
                        gpa = 2;
                    else if (localGrade >= 60)
                        gpa = 1;
                    else
                        gpa = 0;
                }

            }

            // Grade and GPA are -1 when nothing was counted. The letter is left null in that case.
            years[year].Semesters[semester].Classes[classIndex].Grade = doesContainData ? grade : -1;
            years[year].Semesters[semester].Classes[classIndex].GradeLetter = gradeLetter;
            years[year].Semesters[semester].Classes[classIndex].GPA = doesContainData ? gpa : -1;
            solveGPAForSemester(year, semester);
        }

        /// <summary>
        /// Recomputes a semester from its classes. Only classes with both a grade and a GPA count.
        /// If any counted class has credits, the result is a credit-weighted mean. Otherwise it is
        /// a plain mean. This overwrites any hand-entered semester values, and the method finishes
        /// by updating the year.
        /// </summary>
        private void solveGPAForSemester(int year, int semester)
        {
            double gpa;
            double credits = 0;
            float classCredits = 0;
            double gpaCompleteCount = 0;
            int i = 0;
            int classNotCountedCounter = 0;
            bool gradeComplete = false;
            bool isComplete = false;

            // Example: GPA 4 with 3 credits and GPA 3 with 1 credit give (12 + 3) / 4 = 3.75. Two
            // classes without credits, at 4 and 3, give 3.5.
            for (i = 0; i < years[year].Semesters[semester].Classes.Count; i++)
            {
                // A graded class can still have a GPA of -1 when a custom scale matched no band;
                // it is then not counted, like an ungraded class.
                if (years[year].Semesters[semester].Classes[i].Grade != -1 && years[year].Semesters[semester].Classes[i].GPA != -1)
                {
                    isComplete = true;
                    if (years[year].Semesters[semester].Classes[i].Credits != -1)
                    {
                        classCredits += years[year].Semesters[semester].Classes[i].Credits;
                        credits += years[year].Semesters[semester].Classes[i].GPA * years[year].Semesters[semester].Classes[i].Credits;
                        gradeComplete = true;
                    }
                    else if (years[year].Semesters[semester].Classes[i].GPA != -1)
                        gpaCompleteCount += years[year].Semesters[semester].Classes[i].GPA;
                    else
                        classNotCountedCounter++;
                }
                else
                    classNotCountedCounter++;
            }

            // Once any class has credits, classes without credits are left out of the mean. After
            // the loop, i is the class count, so i minus the uncounted classes is the number of
            // counted classes.
            gpa = gradeComplete ? (credits / classCredits) : (gpaCompleteCount / (i - classNotCountedCounter));

            // A semester with no counted class gets -1 for its GPA. This also hides the 0/0 from
            // the plain mean. Credits are -1 unless some counted class had credits.
            years[year].Semesters[semester].GPA = isComplete ? gpa : -1;
            years[year].Semesters[semester].Credits = gradeComplete ? classCredits : -1;

            solveGPAForYear(year);
        }

        /// <summary>
        /// Recomputes a year from its semesters with the same rules. Any semester with a GPA other
        /// than -1 counts, and the credit-weighted mean wins over the plain mean. The year's
        /// hand-entered values are overwritten.
        /// </summary>
        private void solveGPAForYear(int year)
        {
            float semesterCredits = 0;
            double gpa = 0;
            double gpaCompleteCount = 0;
            int i = 0;
            int notCountedCounter = 0;
            bool gradeComplete = false;
            bool isComplete = false;

            for (i = 0; i < years[year].Semesters.Count; i++)
            {
                // Semesters count here only by their GPA. This includes hand-entered ones whose
                // classes have no grades.
                if (years[year].Semesters[i].GPA != -1)
                {
                    isComplete = true;

                    if (years[year].Semesters[i].Credits != -1)
                    {
                        semesterCredits += years[year].Semesters[i].Credits;
                        gpa += (years[year].Semesters[i].GPA * years[year].Semesters[i].Credits);
                        gradeComplete = true;
                    }
                    else if (years[year].Semesters[i].GPA != -1)
                        gpaCompleteCount += years[year].Semesters[i].GPA;
                    else
                        notCountedCounter++;
                }
                else
                    notCountedCounter++;
            }

            // Example: a semester at 3.5 over 12 credits and one at 3.0 over 6 give (42 + 18) / 18
            // ≈ 3.33.
            double newGPA = gradeComplete ? (gpa / semesterCredits) : (gpaCompleteCount / (i - notCountedCounter));

            // With no counted semester, the year's GPA becomes -1. Its credits stay -1 unless some
            // counted semester had credits.
            years[year].GPA = isComplete ? newGPA : -1;
            years[year].Credits = gradeComplete ? semesterCredits : -1;

        }

    }
}
