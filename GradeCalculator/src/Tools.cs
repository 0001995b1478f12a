/*
 * Builds the list entries the app shows for each level of the shared App.Data tree: year,
 * semester, class and single grade. It also builds two kinds of header TextBlock. Each item
 * builder reads its record straight from App.Data by index, so the indices must be valid when it
 * is called, and each returns a new StackPanel holding a large title line and a smaller detail
 * line. A value of -1 in GPA, Credits or GradeReceived is treated as unset and shown as
 * placeholder text. GradeItem also reads App.IsDreamMode and per-grade flags to choose how
 * strongly each entry is emphasized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Grade_Calculator
{
    public static class Tools
    {
        /// <summary>
        /// Returns a new panel for the year at index year, with its name and GPA on top and its
        /// credits and semester names below; the vertical margins of 6 space consecutive items in a
        /// list.
        /// </summary>
        public static StackPanel YearItem(int year)
        {
            StackPanel yearPanel = new StackPanel();
            yearPanel.Margin = new Thickness(0, 6, 0, 6);

            TextBlock yearTitle = new TextBlock();
            // GPA -1 means no GPA yet. Otherwise "0.0##" keeps one to three decimals, so a year
            // named Junior with 3 shows "Junior - 3.0 GPA" and 3.12345 shows "Junior - 3.123 GPA".
            yearTitle.Text = (App.Data.Years[year].GPA == -1) ? App.Data.Years[year].Name + " - no GPA" : App.Data.Years[year].Name + " - " + App.Data.Years[year].GPA.ToString("0.0##") + " GPA";
            yearTitle.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
            yearTitle.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
            yearTitle.FontSize = 38;
            yearPanel.Children.Add(yearTitle);

            // Each name is followed by a comma and two spaces, so ["Fall", "Spring"] first becomes
            // "Fall,  Spring,  ".
            string semesterNames = "";
            for (int i = 0; i < App.Data.Years[year].Semesters.Count; i++)
            {
                semesterNames += App.Data.Years[year].Semesters[i].Name + ",  ";
            }
            // Strips every trailing space and comma, giving "Fall,  Spring". A last name that
            // itself ends in spaces or commas loses those too.
            semesterNames = semesterNames.TrimEnd(' ', ',');

            // The string is empty when there are no semesters, or when every name trims away to
            // nothing; then only the credits part is shown. With 30 credits the full line reads
            // "Credits: 30 - Fall,  Spring", and with Credits -1 it reads "Credits: NONE - Fall,
            // Spring".
            if (semesterNames != "")
            {
                semesterNames = (App.Data.Years[year].Credits != -1) ? "Credits: " + App.Data.Years[year].Credits + " - " + semesterNames : "Credits: NONE - " + semesterNames;
            }
            else
            {
                semesterNames = (App.Data.Years[year].Credits != -1) ? "Credits: " + App.Data.Years[year].Credits : "Credits: NONE";
            }

            TextBlock yearDescription = new TextBlock();
            yearDescription.Text = semesterNames;
            yearDescription.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
            // The fixed height of 28 keeps the detail to a single line, so a long list of names is
            // clipped rather than wrapped.
            yearDescription.Height = 28;
            // The negative top margin pulls the detail line up under the large title, and the left
            // inset of 12 lines it up with the title style's own indent.
            yearDescription.Margin = new Thickness(12, -4, 0, 0);
            yearPanel.Children.Add(yearDescription);

            return yearPanel;
        }

        /// <summary>
        /// Same layout as YearItem, one level down: the semester's name and GPA on top, and its
        /// credits and class names below.
        /// </summary>
        public static StackPanel SemesterItem(int year, int semester)
        {
            StackPanel semesterPanel = new StackPanel();
            semesterPanel.Margin = new Thickness(0, 6, 0, 6);

            TextBlock semesterTitle = new TextBlock();
            semesterTitle.Text = (App.Data.Years[year].Semesters[semester].GPA == -1) ? App.Data.Years[year].Semesters[semester].Name + " - no GPA" : App.Data.Years[year].Semesters[semester].Name + " - " + App.Data.Years[year].Semesters[semester].GPA.ToString("0.0##") + " GPA";
            semesterTitle.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
            semesterTitle.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
            semesterTitle.FontSize = 38;
            semesterPanel.Children.Add(semesterTitle);

            string classNames = "";
            for (int i = 0; i < App.Data.Years[year].Semesters[semester].Classes.Count; i++)
            {
                classNames += App.Data.Years[year].Semesters[semester].Classes[i].Name + ",  ";
            }
            // Same join and trim as in YearItem. For classes Math and Art the result is "Math,
            // Art".
            classNames = classNames.TrimEnd(' ', ',');


            // An empty string means the semester has no classes, so only "Credits: n" or "Credits:
            // NONE" is shown.
            if (!classNames.Equals(""))
            {
                classNames = (App.Data.Years[year].Semesters[semester].Credits != -1) ? "Credits: " + App.Data.Years[year].Semesters[semester].Credits + " - " + classNames : "Credits: NONE - " + classNames;
            }
            else
            {
                classNames = (App.Data.Years[year].Semesters[semester].Credits != -1) ? "Credits: " + App.Data.Years[year].Semesters[semester].Credits : "Credits: NONE";
            }

            TextBlock semesterDescription = new TextBlock();
            semesterDescription.Text = classNames;
            semesterDescription.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
            semesterDescription.Height = 28;
            semesterDescription.Margin = new Thickness(12, -4, 0, 0);
            semesterPanel.Children.Add(semesterDescription);

            return semesterPanel;
        }

        /// <summary>
        /// Builds a class entry with the name alone as the title; the grade summary goes in the
        /// detail line.
        /// </summary>
        public static StackPanel ClassItem(int year, int semester, int classIndex)
        {
            StackPanel classPanel = new StackPanel();
            classPanel.Margin = new Thickness(0, 6, 0, 6);

            TextBlock className = new TextBlock();
            className.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].Name;
            className.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
            className.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
            className.FontSize = 38;
            classPanel.Children.Add(className);

            TextBlock grade = new TextBlock();
            // Only GPA is checked for -1. When it is set, Grade is multiplied by 100 and shown
            // with up to two decimals, so a letter of B+, a Grade of 0.875 and a GPA of 3.3 give
            // "B+  87.5%  3.3 GPA". When GPA is -1 the line reads "no grade" whatever Grade holds.
            grade.Text = (App.Data.Years[year].Semesters[semester].Classes[classIndex].GPA != -1) ? App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeLetter + "  " + (App.Data.Years[year].Semesters[semester].Classes[classIndex].Grade * 100).ToString("0.##") + "%  " + App.Data.Years[year].Semesters[semester].Classes[classIndex].GPA.ToString("0.0##") + " GPA" : "no grade";
            grade.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
            grade.Height = 28;
            grade.Margin = new Thickness(12, -4, 0, 0);
            classPanel.Children.Add(grade);

            return classPanel;
        }

        /// <summary>
        /// Builds one grade entry. The title is the grade's name and the detail shows the score,
        /// then a details line is added if there is text. Styling depends on whether
        /// App.IsDreamMode is on and on the grade's DreamMode and WasChanged flags.
        /// </summary>
        public static StackPanel GradeItem(int year, int semester, int classIndex, int weightIndex, int gradeIndex)
        {
            StackPanel gradePanel = new StackPanel();
            gradePanel.Margin = new Thickness(0, 6, 0, 6);

            // Dropped grades keep their normal score text, with this prefix added to the front.
            string dropGrade = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].IsDropGrade) ? "DROPPED - " : "";

            // In dream mode, three styles separate grades by their flags. DreamMode grades get an
            // extra-bold title and accent-colored score, WasChanged grades get a bold title, and
            // all others are dimmed.
            if (App.IsDreamMode)
            {
                if (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].DreamMode)
                {
                    TextBlock gradeName = new TextBlock();
                    gradeName.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Name;
                    gradeName.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
                    gradeName.FontSize = 38;
                    gradeName.FontWeight = FontWeights.ExtraBold;
                    gradePanel.Children.Add(gradeName);

                    TextBlock grade = new TextBlock();
                    // GradeReceived -1 means no score yet, so dashes stand in for the percent and
                    // points, giving "----   -  --/20". Otherwise the "%" format multiplies
                    // GradePercent by 100, so 0.9 with 18 of 20 shows "90%  -  18/20".
                    grade.Text = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived == -1) ? dropGrade + "----   -  --/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##") : dropGrade + (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradePercent).ToString("0.##%") + "  -  " + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived.ToString("0.##") + "/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##");
                    grade.Style = (Style)(Application.Current.Resources["PhoneTextAccentStyle"]);
                    grade.Margin = new Thickness(12, -4, 0, 0);
                    grade.FontWeight = FontWeights.ExtraBold;
                    gradePanel.Children.Add(grade);
                }
                else if (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].WasChanged)
                {
                    // Changed grades that are not DreamMode grades get a bold title with the
                    // default font and a subtle score line, with no bold.
                    TextBlock gradeName = new TextBlock();
                    gradeName.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Name;
                    gradeName.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
                    gradeName.FontSize = 38;
                    gradeName.FontWeight = FontWeights.Bold;
                    gradePanel.Children.Add(gradeName);

                    TextBlock grade = new TextBlock();
                    grade.Text = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived == -1) ? dropGrade + "----   -  --/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##") : dropGrade + (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradePercent).ToString("0.##%") + "  -  " + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived.ToString("0.##") + "/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##");
                    grade.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
                    grade.Margin = new Thickness(12, -4, 0, 0);
                    gradePanel.Children.Add(grade);
                }
                else
                {
                    // Grades that are neither DreamMode nor changed keep the light font at 0.8
                    // opacity, so the flagged grades stand out next to them.
                    TextBlock gradeName = new TextBlock();
                    gradeName.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Name;
                    gradeName.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
                    gradeName.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
                    gradeName.FontSize = 38;
                    gradeName.Opacity = .8;
                    gradePanel.Children.Add(gradeName);

                    TextBlock grade = new TextBlock();
                    grade.Text = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived == -1) ? dropGrade + "----   -  --/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##") : dropGrade + (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradePercent).ToString("0.##%") + "  -  " + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived.ToString("0.##") + "/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##");
                    grade.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
                    grade.Margin = new Thickness(12, -4, 0, 0);
                    gradePanel.Children.Add(grade);
                }
            }
            else
            {
                // Outside dream mode every grade is drawn alike: light title and accent-colored
                // score, with the same score text as the dream branches.
                TextBlock gradeName = new TextBlock();
                gradeName.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Name;
                gradeName.Style = (Style)(Application.Current.Resources["PhoneTextExtraLargeStyle"]);
                gradeName.FontFamily = new System.Windows.Media.FontFamily("Segoe WP Light");
                gradeName.FontSize = 38;
                gradePanel.Children.Add(gradeName);

                TextBlock grade = new TextBlock();
                grade.Text = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived == -1) ? dropGrade + "----   -  --/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##") : dropGrade + (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradePercent).ToString("0.##%") + "  -  " + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeReceived.ToString("0.##") + "/" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].GradeTotal.ToString("0.##");
                grade.Style = (Style)(Application.Current.Resources["PhoneTextAccentStyle"]);
                grade.Margin = new Thickness(12, -4, 0, 0);
                gradePanel.Children.Add(grade);
            }
            
            // A third, subtle line is added only when Details is non-empty, so grades without
            // notes stay two lines tall.
            if (!App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Details.Equals(""))
            {
                TextBlock details = new TextBlock();
                details.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Grades[gradeIndex].Details;
                details.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
                details.Margin = new Thickness(12, -4, 0, 0);
                gradePanel.Children.Add(details);
            }

            return gradePanel;
        }

        /// <summary>
        /// Section header colored with App.HeaderColor. The top margin of 56 leaves a gap between
        /// it and the section above.
        /// </summary>
        public static TextBlock Header(string text)
        {
            return new TextBlock
            {
                Text = text,
                Margin = new Thickness(12, 56, 0, 6),
                Foreground = App.HeaderColor,
                FontFamily = new System.Windows.Media.FontFamily("Segoe WP Semibold")
            };
        }

        /// <summary>
        /// Page title whose color follows the phone theme. It is white when the
        /// PhoneDarkThemeVisibility resource is Visible, and a fixed opaque RGB(56, 64, 93) color
        /// otherwise. The bottom margin of -12 pulls the next element up toward it.
        /// </summary>
        public static TextBlock TopHeader(string text)
        {
            return new TextBlock
            {
                Text = text,
                Style = (Style)(Application.Current.Resources["PhoneTextTitle1Style"]),
                Margin = new Thickness(12, 0, 0, -12),
                Foreground = ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible) ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Color.FromArgb(255, 56, 64, 93))
            };
        }
    }
}
