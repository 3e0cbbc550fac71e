/*
 * Moves between menu pages using two stacked presenters. The incoming page goes into Presenter2,
 * and when the app's slideMenus setting is on, Presenter1 is animated out while Presenter2 is
 * animated in. When the animation ends, or at once when sliding is off, OnSlideComplete copies the
 * newest page into Presenter1 and collapses Presenter2, so Presenter1 ends as the page on view.
 * lastView carries the incoming page from the slide call to that completion step. Init or
 * SetFirstMenu gives Presenter1 its first page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MelmeNex.Controls
{
    /// <summary>
    /// Interaction logic for MenuSlide.xaml
    /// </summary>
    public partial class MenuSlide : UserControl
    {
        /// <summary>
        /// Length of both the outgoing and the incoming animation of each slide.
        /// </summary>
        double slideDurationSecs = 0.4;
        /// <summary>
        /// The page most recently requested; OnSlideComplete moves it into Presenter1.
        /// </summary>
        UserControl lastView;

        public MenuSlide()
        {
            InitializeComponent();

            // Both presenters stay hidden until a page is supplied.
            Presenter1.Visibility = Visibility.Hidden;
            Presenter2.Visibility = Visibility.Hidden;
        }

        public void Init(UserControl page1)
        {
            // A null page leaves Presenter1 hidden and lastView unchanged.
            if(page1 != null)
            {
                lastView = page1;
                Presenter1.Content = page1;
                Presenter1.Visibility = Visibility.Visible;
            }
            Presenter2.Content = Visibility.Collapsed;
            Presenter2.Visibility = Visibility.Collapsed;

            return;
        }

        /// <summary>
        /// Its signature matches the storyboard's Completed event, so it serves as that handler and
        /// is also called directly with null arguments.
        /// </summary>
        private void OnSlideComplete(object sender, EventArgs e)
        {
            Presenter1.Content = lastView;
            Presenter2.Visibility = Visibility.Collapsed;
        }

        public void SetFirstMenu(UserControl page)
        {
            Presenter1.Content = page;
            Presenter1.Visibility = Visibility.Visible;
            Presenter2.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Swaps to newPage at once with no animation, whatever the slideMenus setting is.
        /// </summary>
        public void SetRight(UserControl newPage)
        {
            lastView = newPage;

            Presenter2.Content = newPage;
            Presenter2.Visibility = Visibility.Visible;

            OnSlideComplete(null, null);
        }

        /// <summary>
        /// Presenter1 moves from 0 to minus its width while Presenter2 enters from plus that width
        /// to 0. With a width of 400, the old page ends at -400 and the new page starts at 400.
        /// </summary>
        public void SlideLeft(UserControl newPage, EventHandler storyBoardComplete)
        {
            //slide the Pannel that is currently showing 
            //to the left off screen
            //and slide the new pannal to be the new dispayed
            lastView = newPage;

            Presenter2.Content = newPage;
            Presenter2.Visibility = Visibility.Visible;

            App m_App = (App)Application.Current;
            if (m_App.appSettings.slideMenus)
            {
                // Create a storyboard to contain the animations.
                Storyboard secondStoryboard = new Storyboard() { FillBehavior = FillBehavior.Stop };

                // Configure the animation to slide out the Presenter1
                TransformGroup transformGroup = new TransformGroup();
                TranslateTransform translateTransform = new TranslateTransform();
                transformGroup.Children.Add(translateTransform);
                // A fresh TranslateTransform inside a group is assigned on each call, so the path
                // RenderTransform.Children[0].X always resolves to it.
                Presenter1.RenderTransform = transformGroup;
                DoubleAnimation slideOutAnimation = new DoubleAnimation();
                slideOutAnimation.From = 0;
                // Presenter1's ActualWidth sets both distances, so the new page travels exactly
                // one panel width.
                slideOutAnimation.To = -Presenter1.ActualWidth;
                slideOutAnimation.Duration = TimeSpan.FromSeconds(slideDurationSecs);
                Storyboard.SetTarget(slideOutAnimation, Presenter1);
                Storyboard.SetTargetProperty(slideOutAnimation, new PropertyPath("RenderTransform.Children[0].X"));
                secondStoryboard.Children.Add(slideOutAnimation);


                // Configure the animation to slide in the Presenter2.
                TransformGroup transformGroup2 = new TransformGroup();
                TranslateTransform translateTransform2 = new TranslateTransform();
                transformGroup2.Children.Add(translateTransform2);
                Presenter2.RenderTransform = transformGroup2;

                DoubleAnimation slideInAnimation = new DoubleAnimation();
                slideInAnimation.From = Presenter1.ActualWidth;
                slideInAnimation.To = 0;
                slideInAnimation.Duration = TimeSpan.FromSeconds(slideDurationSecs); ;
                Storyboard.SetTarget(slideInAnimation, Presenter2);
                Storyboard.SetTargetProperty(slideInAnimation, new PropertyPath("RenderTransform.Children[0].X"));
                secondStoryboard.Children.Add(slideInAnimation);

                // OnSlideComplete is attached before the caller's handler, so the caller runs
                // after Presenter1 already holds the new page.
                secondStoryboard.Completed += OnSlideComplete;
                if (storyBoardComplete != null)
                    secondStoryboard.Completed += storyBoardComplete.Invoke;
                secondStoryboard.Begin();
            }
            else
            {
                // With sliding off, the page swaps at once and the caller's handler is invoked
                // directly with a null sender and null arguments.
                OnSlideComplete(null, null);
                if (storyBoardComplete != null)
                    storyBoardComplete(null, null);
            }
        }

        /// <summary>
        /// Mirrors SlideLeft in the other direction. Presenter1 moves from 0 to plus its width
        /// while Presenter2 enters from minus that width, so with a width of 400 the new page
        /// starts at -400.
        /// </summary>
        public void SlideRight(UserControl newPage, EventHandler storyBoardComplete)
        {
            //slide the Pannel that is currently showing 
            //to the Right off screen

            lastView = newPage;
            Presenter2.Content = newPage;
            Presenter2.Visibility = Visibility.Visible;

            App m_App = (App)Application.Current;
            if (m_App.appSettings.slideMenus)
            {
                // Create a storyboard to contain the animations.
                Storyboard secondStoryboard = new Storyboard() { FillBehavior = FillBehavior.Stop };

                // Configure the animation to slide out The Pannel 1.
                TransformGroup transformGroup = new TransformGroup();
                TranslateTransform translateTransform = new TranslateTransform();
                transformGroup.Children.Add(translateTransform);
                Presenter1.RenderTransform = transformGroup;
                DoubleAnimation slideOutAnimation = new DoubleAnimation();
                slideOutAnimation.From = 0;
                slideOutAnimation.To = Presenter1.ActualWidth;
                slideOutAnimation.Duration = TimeSpan.FromSeconds(slideDurationSecs);
                Storyboard.SetTarget(slideOutAnimation, Presenter1);
                Storyboard.SetTargetProperty(slideOutAnimation, new PropertyPath("RenderTransform.Children[0].X"));
                secondStoryboard.Children.Add(slideOutAnimation);


                // Configure the animation to slide in the second Pannel.
                TransformGroup transformGroup2 = new TransformGroup();
                TranslateTransform translateTransform2 = new TranslateTransform();
                transformGroup2.Children.Add(translateTransform2);
                Presenter2.RenderTransform = transformGroup2;

                DoubleAnimation slideInAnimation = new DoubleAnimation();
                slideInAnimation.From = -Presenter1.ActualWidth;
                slideInAnimation.To = 0;
                slideInAnimation.Duration = TimeSpan.FromSeconds(slideDurationSecs);
                Storyboard.SetTarget(slideInAnimation, Presenter2);
                Storyboard.SetTargetProperty(slideInAnimation, new PropertyPath("RenderTransform.Children[0].X"));
                secondStoryboard.Children.Add(slideInAnimation);

                secondStoryboard.Completed += OnSlideComplete;
                if (storyBoardComplete != null)
                    secondStoryboard.Completed += storyBoardComplete.Invoke;
                secondStoryboard.Begin();
            }
            else
            {
                OnSlideComplete(null, null);
                if (storyBoardComplete != null)
                    storyBoardComplete(null, null);
            }

        }
    }
}
