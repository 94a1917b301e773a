/*
 * Shows a five-star rating by setting the opacity of star images from the Rating dependency
 * property, and lets the user change the rating by tapping or dragging. Every Rating change,
 * whether from a binding, a tap or a drag, goes through RatingChanged, which repaints the stars.
 * DragStarted must run before DragDelta, because each delta is measured from the start rating and
 * offset that DragStarted records.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class RatingControl : UserControl
    {
        /// <summary>
        /// Gates tap and drag edits; it is a plain field-backed property, not a dependency
        /// property.
        /// </summary>
        private bool isEditable = true;

        /// <summary>
        /// The callback fires only when the value actually changes, so the default 0 does not
        /// repaint the stars by itself.
        /// </summary>
        public static readonly DependencyProperty RatingProperty = DependencyProperty.Register("Rating", typeof(int), typeof(RatingControl), new PropertyMetadata(0, RatingChanged));

        public RatingControl()
        {
            this.InitializeComponent();
        }

        private static void RatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RatingControl).CheckValue((int)e.NewValue);
        }

        public int Rating
        {
            get
            {
                return (int)GetValue(RatingProperty);
            }
            set
            {
                SetValue(RatingProperty, value);
            }
        }

        /// <summary>
        /// Stars star1 to star5 are looked up by name; those numbered up to value are opaque and
        /// the rest get 0.3. For 3, stars 1 to 3 are lit and 4 to 5 are dimmed; 0 or less dims all
        /// five.
        /// </summary>
        private int CheckValue(int value)
        {
            for (int i = 1; i <= 5; i++)
            {
                var star = FindName("star" + i) as Image;
                // A star name missing from the XAML is skipped.
                if (!Equals(star, null))
                {
                    if (i <= value)
                        star.Opacity = 1.0;
                    else
                        star.Opacity = 0.3;
                }
            }

            return value < 0 ? 0 : value;
        }

        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }
            set
            {
                this.isEditable = value;
            }
        }

        /// <summary>
        /// Tapping star N sets the rating to N, but tapping the star equal to the current rating
        /// lowers it by one: at Rating 3, a tap on star3 gives 2.
        /// </summary>
        private void GestureListener_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            if (isEditable)
            {
                var img = e.OriginalSource as Image;
                if (!object.Equals(img, null))
                {
                    int newValue = 0;
                    // Images whose name does not yield a number once "star" is removed are
                    // ignored.
                    if (int.TryParse(img.Name.Replace("star", string.Empty), out newValue))
                    {
                        if (newValue.Equals(this.Rating))
                            newValue -= 1;
                        this.Rating = newValue;
                    }
                }
            }
        }


        const int DragMultiplicator = 40;
        private int dragStartRating;
        private double dragChange;
        private void GestureListener_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (isEditable)
            {
                // Each 40 pixels of horizontal movement since the drag started is one star.
                // Convert.ToInt32 rounds halves to even: 60 px gives 1.5 and becomes 2, while 20
                // px gives 0.5 and becomes 0.
                this.dragChange += e.HorizontalChange;
                var value = this.dragChange / DragMultiplicator;

                // The offset is added to the rating captured at drag start: starting at 4 and
                // moving 90 px gives 4 + 2, which is clamped to 5 below.
                var preRating = this.dragStartRating + Convert.ToInt32(value);
                if (preRating > 5)
                    preRating = 5;
                else
                    if (preRating < 0)
                        preRating = 0;

                this.Rating = preRating;
            }
        }

        /// <summary>
        /// Runs even when the control is not editable, but only resets drag state.
        /// </summary>
        private void GestureListener_DragStarted(object sender, DragStartedGestureEventArgs e)
        {
            this.dragStartRating = this.Rating;
            this.dragChange = 0;
        }

        private void GestureListener_DragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
        }


    }
}
