/*
 * Starts delayed animations directly on elements and brushes: an endless opacity pulse, a delayed
 * switch to Visible, and a delayed color change. Each call starts immediately and returns nothing
 * to stop it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RenveDex.Helpers
{
    public static class AnimationHelper
    {
        /// <summary>
        /// After 3 seconds, opacity goes from 1 to 0.5 over 1 second and back, forever. It replaces
        /// any opacity animation already running on the element.
        /// </summary>
        public static void GenerateOpacityAnimation(UIElement element)
        {
            var opacityAnimation = new DoubleAnimation();
            opacityAnimation.From = 1;
            opacityAnimation.To = 0.5;
            opacityAnimation.BeginTime = TimeSpan.FromSeconds(3);
            opacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            opacityAnimation.RepeatBehavior = RepeatBehavior.Forever;
            opacityAnimation.AutoReverse = true;

            element.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);
        }

        /// <summary>
        /// Until 3 seconds have passed, Visibility keeps its current value. After that it becomes
        /// Visible and is held there when the storyboard ends.
        /// </summary>
        public static void GenerateVisibilityAnimation(UIElement element)
        {
            var storyboard = new Storyboard();

            var visibilityAnimation = new ObjectAnimationUsingKeyFrames();
            visibilityAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame()
            {
                Value = Visibility.Visible,
                KeyTime = new TimeSpan(0, 0, 3)
            });
            storyboard.Children.Add(visibilityAnimation);

            Storyboard.SetTarget(visibilityAnimation, element);
            Storyboard.SetTargetProperty(visibilityAnimation, new PropertyPath(UIElement.VisibilityProperty));

            storyboard.Begin();
        }

        /// <summary>
        /// After a 5-second delay, the brush color moves from its current value to toColor over 1
        /// second and then stays there.
        /// </summary>
        public static void GenerateBackgroundAnimation(SolidColorBrush solidColorBrush, Color toColor)
        {
            var colorAnimation = new ColorAnimation();
            colorAnimation.To = toColor;
            colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            colorAnimation.BeginTime = TimeSpan.FromSeconds(5);

            solidColorBrush.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
        }
    }
}
