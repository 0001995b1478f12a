/*
 * Slides a StackPanel open or closed by animating its Height with a Storyboard. Opening also
 * starts a DispatcherTimer that scrolls the ScrollViewer in equal steps for a fixed 200 ms,
 * whatever the animation's own duration, and then raises OpenCompleted. Closing collapses the
 * panel when its Storyboard completes and then raises CloseCompleted. Both events are raised with
 * a null sender. The timer, scroll counters and viewer and panel references are fields, so each
 * call overwrites whatever the previous call left in them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ClassLibrary
{
    public class Animate
    {
        public EventHandler OpenCompleted;

        private int updateScrollInterval = 10;
        private int totalTime = 200;

        private DispatcherTimer timer;
        private int currTimerTime;
        private double currScroll;
        private double incrementScroll;

        private ScrollViewer sv;
        private StackPanel sp;

        public EventHandler CloseCompleted;

        //will slide the specified item open
        public void SlideOpen(StackPanel item, ScrollViewer scrollViewer, double height, int time)
        {
            sv = scrollViewer;

            //set up animation
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = height;
            animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, time));

            Storyboard.SetTarget(animation, item);
            Storyboard.SetTargetProperty(animation, new PropertyPath(StackPanel.HeightProperty));

            Storyboard mainBoard = new Storyboard();
            mainBoard.Children.Add(animation);

            mainBoard.Begin();
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, updateScrollInterval);
            timer.Tick += new EventHandler(timerOpen_Tick);
            currTimerTime = 0;
            currScroll = sv.VerticalOffset;
            // The step spreads the distance to ScrollableHeight plus 210 over totalTime /
            // updateScrollInterval = 20 ticks. With ScrollableHeight 500 and offset 100, each tick
            // adds (710 - 100) / 20 = 30.5.
            incrementScroll = ((sv.ScrollableHeight + 210.0) - currScroll) / ((double)totalTime / updateScrollInterval);
            timer.Start();
        }

        void timerOpen_Tick(object sender, EventArgs e)
        {
            currTimerTime += updateScrollInterval;
            currScroll += incrementScroll;
            sv.ScrollToVerticalOffset(currScroll);

            // Stops after 20 ticks of 10 ms, which together reach 200 ms, even if the height
            // animation (timed by the time argument) is still running.
            if (currTimerTime >= totalTime)
            {
                (sender as DispatcherTimer).Stop();
                if (OpenCompleted != null)
                    this.OpenCompleted(null, new EventArgs());
            }
        }

        //will slide the specified item closed
        public void SlideClosed(StackPanel item, int time)
        {
            sp = item;

            //set up animation
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = item.ActualHeight;
            animation.To = 0;
            animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, time));

            Storyboard.SetTarget(animation, item);
            Storyboard.SetTargetProperty(animation, new PropertyPath(StackPanel.HeightProperty));

            Storyboard mainBoard = new Storyboard();
            mainBoard.Children.Add(animation);
            // The handler reads the sp field when it fires, not the item argument, so it collapses
            // whichever panel the latest SlideClosed call stored.
            mainBoard.Completed += (object b, EventArgs c) =>
            {
                //When it is determined that everything is done
                sp.Visibility = Visibility.Collapsed;

                //Raise the completed event
                if (CloseCompleted != null)
                    this.CloseCompleted(null, new EventArgs());
            };
            mainBoard.Begin();
        }
    }
}
