using System;
using System.IO;
using System.Linq;
using PhoneDevice;

namespace InterfacesExample
{
    /// <summary>
    /// Starts the example on the device stand-in and gives it a fixed list of inputs. Each control
    /// prints what it reported; add --screens to see every screen as well.
    /// </summary>
    public static class Program
    {
        private static readonly string[] Inputs =
        {
            // Calendar: swipe up to next month, then tap its 15th, which carries the label "exam".
            "tap calendar", "swipe 1 up", "tap 15 | exam",
            "tap day picker", "tap Thursday",
            // Monday starts ticked: untick it, tick Wednesday and Friday, and close with back.
            "tap days picker", "tap Monday", "tap Wednesday", "tap Friday", "back",
            "tap list picker", "tap pear",
            // The text box (5) opens the keyboard popup: choose 123 (3) and line breaks (4); the
            // "done" button takes the focus, which closes it.
            "tap 5", "tap 3", "tap 4", "tap done",
            // ListViewer: tap an entry, then hold another and choose "delete" in its context menu.
            "tap beta", "hold gamma", "tap delete",
            // Animate slides the empty panel open, then closed.
            "tap slide",
        };

        public static void Main(string[] args)
        {
            bool screens = args.Contains("--screens");
            Device device = new Device(typeof(App).Assembly, false, screens ? Console.Out : TextWriter.Null);
            device.Start();
            foreach (string line in Inputs)
            {
                if (!screens) Console.WriteLine("> " + line);
                device.Run(line);
            }
        }
    }
}
