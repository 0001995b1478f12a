/*
 * Rebuilds a rich-text paragraph from plain text, turning words that look like Twitter handles,
 * email addresses, web addresses or phone numbers into Hyperlink inlines drawn in the given brush.
 * The text is split into space-separated tokens, and each token is classified in turn. A phone
 * number may span up to three tokens, so digits and shown text are buffered across iterations
 * until a full number is seen or the run breaks. Phone links carry their digits in TargetName, and
 * one shared click handler dials them.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Phone.Tasks;

namespace ClassLibrary
{
    public static class Hyperlinks
    {
        /// <summary>
        /// Each token is added followed by a single space, so runs of spaces collapse and a shown
        /// token keeps any leading line-break character. Any exception drops all links and shows
        /// the raw text instead.
        /// </summary>
        public static void AddText(System.Windows.Documents.Paragraph detailsParagraph, string text, SolidColorBrush link)
        {
            detailsParagraph.Inlines.Clear();

            try
            {

                // Empty text leaves the paragraph with no inlines.
                if (text.Length > 0)
                {
                    //scan the task.Body(detail) string for links and replace them with hyperlinks
                     string[] detailArray = ((text.Replace("\r", " \r")).Replace("\n", " \n")).Split(' ');
                     // pendingNumber is 0 when nothing is buffered, 1 after a 3-digit group and 2
                     // after six digits. detailLink gathers the buffered digits, and detailString
                     // gathers the buffered tokens as they will be shown.
                     int pendingNumber = 0;
                     string detailLink = "";
                     string detailString = "";

                     String linkName = "";
                     for (int i = 0; i < detailArray.Length; i++)
                     {
                        if (pendingNumber == 0)
                        {
                         detailLink = "";
                         detailString = "";
                        }
                        // linkName is the token used for classification. A leading \r or \n is
                        // dropped only when the token is longer than two characters, so "\nab" is
                        // tested as "ab" while "\na" keeps its break.
                        if (detailArray[i].StartsWith("\r") || detailArray[i].StartsWith("\n"))
                        {
                            if (detailArray[i].Length > 2)
                            {
                                linkName = detailArray[i].Substring(1);
                            }
                            else
                            { linkName = detailArray[i]; }

                        }
                        else
                        { linkName = detailArray[i]; }
                        if (linkName.Contains("@"))
                        {
                            // A half-read phone number is written out as plain text before the
                            // current token is handled; the same flush is done for dotted tokens.
                            if (pendingNumber != 0)
                            {
                                pendingNumber = 0;
                                detailsParagraph.Inlines.Add(detailString);
                            }
                            // A leading '(' and trailing . , ? ! ; ) are ignored when testing and
                            // building the address, while the shown text is the raw token. For
                            // example, "@bob," links to the Twitter profile path for "bob".
                            if (linkName.TrimStart('(').IndexOf('@') == 0)
                            {
                                try
                                {
                                    Hyperlink detailHyperLink = new Hyperlink() { NavigateUri = new Uri("http://twitter.com/#!/" + linkName.Substring(1).TrimEnd('.', ',', '?', '!', ';', ')')), TargetName = "_blank", Foreground = link };
                                    detailHyperLink.Inlines.Add(detailArray[i]);
                                    detailsParagraph.Inlines.Add(detailHyperLink);
                                    detailsParagraph.Inlines.Add(" ");
                                }
                                catch
                                {
                                    detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                                }
                            }
                            else if ((linkName.TrimStart('(').IndexOf('@') < (linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')').Length - 1)) && (linkName.Substring(linkName.IndexOf('@')).TrimEnd('.', ',', '?', '!', ';', ')').Contains(".") && (linkName.TrimEnd('.', ',', '?', '!', ';', ')').IndexOf('.') < (linkName.TrimEnd('.', ',', '?', '!', ';', ')').Length - 1))))
                            {
                                try
                                {
                                    Hyperlink detailHyperLink = new Hyperlink() { NavigateUri = new Uri("mailto:" + linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')')), TargetName = "_blank", Foreground = link };
                                    detailHyperLink.Inlines.Add(detailArray[i]);
                                    detailsParagraph.Inlines.Add(detailHyperLink);
                                    detailsParagraph.Inlines.Add(" ");
                                }
                                catch
                                {
                                    detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                                }
                            }
                            else
                            {
                                // An '@' token that fits neither pattern, such as "me@home", is
                                // shown as plain text.
                                detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                            }
                        }
                        else if ((linkName.TrimStart('.').TrimEnd('.').Contains(".")))
                        {
                            if (pendingNumber != 0)
                            {
                                pendingNumber = 0;
                                detailsParagraph.Inlines.Add(detailString);
                            }
                            // Dotted tokens of three characters or fewer after trimming brackets
                            // and , ? ! ; (for example "e.g" or "a.b") stay plain text.
                            if (detailArray[i].Trim('(', ',', '?', '!', ';', ')').Length <= 3)
                            {
                                detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                                continue;
                            }
                            if (linkName.TrimStart('(').IndexOf('.') > 0 && (linkName.TrimEnd(',', '?', '!', ';', ')').IndexOf('.') < linkName.Length - 1))//a hyperlink
                            {
                                try
                                {
                                    Hyperlink detailHyperLink = new Hyperlink();

                                    detailHyperLink.TargetName = "_blank";
                                    detailHyperLink.Foreground = link;

                                    if (!linkName.TrimStart('(').StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) && !linkName.TrimStart('(').StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
                                        detailHyperLink.NavigateUri = new Uri("http://" + linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')'));
                                    else
                                        detailHyperLink.NavigateUri = new Uri(linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')'));

                                    detailHyperLink.Inlines.Add(detailArray[i]);
                                    detailsParagraph.Inlines.Add(detailHyperLink);
                                    detailsParagraph.Inlines.Add(" ");
                                }
                                catch
                                {
                                    detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                                }
                            }
                            else
                            {
                                detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                            }
                        }
                        else if (!((linkName.Length == 3) || (linkName.Length == 4) || (linkName.Length == 5)
                        || (linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')').Length == 7)
                        || (linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')').Length == 8)
                        || (linkName.TrimStart('(').TrimEnd('.', ',', '?', '!', ';', ')').Length == 10)
                        || (linkName.TrimEnd('.', ',', '?', '!', ';', ')').Length >= 12
                        && linkName.TrimEnd('.', ',', '?', '!', ';', ')').Length <= 14)))
                        {
                            // Reached for tokens whose length cannot hold a number piece: not 3 to
                            // 5 characters, and not 7, 8, 10 or 12 to 14 after trimming. Any
                            // buffered tokens are written out in front of this one as plain text.
                            if (pendingNumber == 0)
                            {
                                detailsParagraph.Inlines.Add(detailArray[i] + ' ');
                            }
                            else
                            {
                                detailsParagraph.Inlines.Add(detailString + detailArray[i] + ' ');
                                pendingNumber = 0;
                            }
                        }
                        else
                        {//is either a phone number or timestamp
                            // Every other token, including ordinary short words, is collected
                            // here. Its digits are appended to those already buffered, so a word
                            // with no digits leaves the count unchanged and usually ends in the
                            // final else as plain text.
                            char[] detailLinkChars = linkName.ToCharArray();
                            for (int k = 0; k < detailLinkChars.Length; k++)
                            {
                                if (detailLinkChars[k] >= '0' && detailLinkChars[k] <= '9')
                                {
                                    detailLink += detailLinkChars[k];
                                }
                            }
                            detailString += detailArray[i] + ' ';
                            // Trace for "555 123 4567": "555" gives 3 digits and sets pending to
                            // 1, "123" raises the count to 6 and sets pending to 2, and "4567"
                            // makes 10 digits, which links all three tokens.
                            if (detailLink.Length == 3)
                            {
                                // A second 3-digit count while pending is 1, as when a digit-free
                                // word follows a 3-digit group, flushes the buffer as plain text.
                                if (pendingNumber == 1)
                                {
                                    detailsParagraph.Inlines.Add(detailString);
                                    pendingNumber = 0;
                                }
                                else
                                {
                                    pendingNumber = 1;
                                    continue;
                                }
                            }
                            else if (detailLink.Length == 6)
                            {
                                if (pendingNumber == 2)
                                {
                                    detailsParagraph.Inlines.Add(detailString);
                                    pendingNumber = 0;
                                }
                                else
                                {
                                    pendingNumber = 2;
                                    continue;
                                }
                            }
                            else if (detailLink.Length == 10 || detailLink.Length == 7)
                            {
                                // Seven or ten digits make one link whose text is the buffered
                                // tokens and whose TargetName holds only the digits; for example
                                // "555-1234" gives "5551234".
                                try
                                {
                                    Hyperlink detailHyperLink = new Hyperlink() { TargetName = detailLink, Foreground = link };
                                    detailHyperLink.Inlines.Add(detailString.TrimEnd(' '));
                                    detailsParagraph.Inlines.Add(detailHyperLink);
                                    detailsParagraph.Inlines.Add(" ");
                                    detailHyperLink.Click += new RoutedEventHandler(hl_Click);
                                }
                                catch
                                {
                                    detailsParagraph.Inlines.Add(detailString.TrimEnd(' ') + ' ');
                                }
                                pendingNumber = 0;
                            }
                            else
                            {
                                // Any other digit count ends the run and shows the buffer as plain
                                // text.
                                detailsParagraph.Inlines.Add(detailString);
                                pendingNumber = 0;
                            }
                        }
                     }
                     // A number still pending at the end of the text is shown as plain text.
                     if (pendingNumber != 0)
                     {
                         detailsParagraph.Inlines.Add(detailString);
                     }
                }
            }
            catch //there was a problem with the text
            {
                //just simply add the text
                detailsParagraph.Inlines.Clear();
                detailsParagraph.Inlines.Add(text);
            }
        }

        /// <summary>
        /// Opens the phone call task for the digits stored in the clicked link's TargetName.
        /// </summary>
        private static void hl_Click(object sender, RoutedEventArgs e)
        {
            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.PhoneNumber = ((Hyperlink)sender).TargetName;
            phoneCallTask.Show();
        }
    }
}
