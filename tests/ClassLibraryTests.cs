/*
 * Checks that Hyperlinks.AddText turns web addresses, mail addresses, @handles and phone numbers
 * into links and leaves other words as text. It also checks that Animate.SlideClosed shrinks a row
 * and raises CloseCompleted once, after the dispatcher has run.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ClassLibrary;
using Xunit;

namespace Tests
{
    public class ClassLibraryTests
    {
        /// <summary>The paragraph as text, each link as &lt;shown text|address or number&gt;.</summary>
        private static string Render(Paragraph paragraph)
        {
            // Links without a NavigateUri fall back to TargetName; the phone cases expect only
            // digits there, as in "(555) 123-4567" becoming 5551234567.
            return string.Concat(paragraph.Inlines.Select(i => i is Hyperlink link
                ? "<" + link.Shown + "|" + (link.NavigateUri?.OriginalString ?? link.TargetName) + ">"
                : i.Shown));
        }

        [Theory]
        [InlineData("Notes at www.example.com.", "Notes at <www.example.com.|http://www.example.com> ")]
        [InlineData("see\nhttps://example.com/a", "see <\nhttps://example.com/a|https://example.com/a> ")]
        [InlineData("mail jo@example.com, now", "mail <jo@example.com,|mailto:jo@example.com> now ")]
        [InlineData("ask @gradecalc!", "ask <@gradecalc!|http://twitter.com/#!/gradecalc> ")]
        [InlineData("call 555 123 4567 today", "call <555 123 4567|5551234567> today ")]
        [InlineData("call (555) 123-4567", "call <(555) 123-4567|5551234567> ")]
        [InlineData("desk 123-4567", "desk <123-4567|1234567> ")]
        [InlineData("room 555 or 1.5 e.g", "room 555 or 1.5 e.g ")]
        [InlineData("pages 555 123", "pages 555 123 ")]
        [InlineData("call 555 jo@example.com", "call 555 <jo@example.com|mailto:jo@example.com> ")]
        [InlineData("room 555 www.example.com", "room 555 <www.example.com|http://www.example.com> ")]
        public void AddTextLinksAddressesMailHandlesAndPhoneNumbers(string text, string expected)
        {
            Paragraph paragraph = new Paragraph();
            // None of the expected strings contain this text, so AddText must replace what the
            // paragraph already held.
            paragraph.Inlines.Add("old text");
            Hyperlinks.AddText(paragraph, text, new SolidColorBrush(Colors.Red));
            Assert.Equal(expected, Render(paragraph));
        }

        [Fact]
        public void SlideClosedCollapsesTheRowAndReportsOnceWhenTheDispatcherRuns()
        {
            Phone.Start();
            StackPanel list = new StackPanel(), row = new StackPanel { Height = 80 };
            list.Children.Add(row);
            int completed = 0;
            Animate animate = new Animate();
            animate.SlideClosed(row, 200);
            // The handler is attached after SlideClosed starts, yet still counts once, because
            // completion waits for the dispatcher run below.
            animate.CloseCompleted += (s, e) =>
            {
                completed++;
                list.Children.Remove(row);
            };

            Dispatcher.Current.RunUntilIdle(100);
            Assert.Equal(1, completed);
            Assert.Equal(Visibility.Collapsed, row.Visibility);
            // Height ends at 0 as well as collapsed, after starting at 80.
            Assert.Equal(0, row.Height);
            Assert.Empty(list.Children);
        }
    }
}
