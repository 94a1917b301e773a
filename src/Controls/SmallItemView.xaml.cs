/*
 * A compact item card whose dependency properties push their values into named text blocks, a
 * rating control and the visibility of three change buttons. Each property's change callback
 * writes straight into the matching element. A tap on the category, subcategory or stock field, or
 * on its change button, raises ChangeBindings with that field's current text and a kind string
 * naming the field. This lets the host start an edit of that field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PRIVATO.Connoisseur.Data;
using Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class SmallItemView : UserControl
    {
        public event EventHandler<StringValueEventArg> ChangeBindings;

        /// <summary>
        /// The default is an empty string, and callbacks run only on a change. Until Title is set,
        /// the text block keeps whatever the markup gives it.
        /// </summary>
        public static DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(SmallItemView), new PropertyMetadata(string.Empty, TitleChanged));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// A null new value is skipped, so setting null leaves the previous text on screen.
        /// </summary>
        private static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!object.ReferenceEquals(e.NewValue, null))
            {
                (d as SmallItemView).btItemName.Text = e.NewValue.ToString();
            }
        }

        public static DependencyProperty CategoryProperty =
            DependencyProperty.Register("Category", typeof(string), typeof(SmallItemView), new PropertyMetadata(string.Empty, CategoryChanged));

        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        private static void CategoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!object.ReferenceEquals(e.NewValue, null))
            {
                (d as SmallItemView).btCategory.Text = e.NewValue.ToString();
            }
        }

        public static DependencyProperty SubCategoryProperty =
            DependencyProperty.Register("SubCategory", typeof(string), typeof(SmallItemView), new PropertyMetadata(string.Empty, SubCategoryChanged));

        public string SubCategory
        {
            get { return (string)GetValue(SubCategoryProperty); }
            set { SetValue(SubCategoryProperty, value); }
        }

        private static void SubCategoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!object.ReferenceEquals(e.NewValue, null))
            {
                (d as SmallItemView).btSubCategory.Text = e.NewValue.ToString();
            }
        }

        public static DependencyProperty InStockProperty =
            DependencyProperty.Register("InStock", typeof(string), typeof(SmallItemView), new PropertyMetadata(string.Empty, InStockChanged));

        public string InStock
        {
            get { return (string)GetValue(InStockProperty); }
            set { SetValue(InStockProperty, value); }
        }

        private static void InStockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!object.ReferenceEquals(e.NewValue, null))
            {
                (d as SmallItemView).btInStock.Text = e.NewValue.ToString();
            }
        }

        /// <summary>
        /// int.MinValue is the default. The rating control keeps its own starting value until a
        /// different rating is assigned.
        /// </summary>
        public static DependencyProperty RatingProperty =
            DependencyProperty.Register("Rating", typeof(int), typeof(SmallItemView), new PropertyMetadata(int.MinValue, RatingChanged));

        public int Rating
        {
            get { return (int)GetValue(RatingProperty); }
            set { SetValue(RatingProperty, value); }
        }

        private static void RatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!object.ReferenceEquals(e.NewValue, null))
            {
                (d as SmallItemView).ratingControl.Rating = (int)e.NewValue;
            }
        }

        /// <summary>
        /// The default is false. Because the callback fires only on a change, the change buttons
        /// keep their markup visibility until IsEditable is first set to true.
        /// </summary>
        public static DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(SmallItemView), new PropertyMetadata(false, IsEditableChanged));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// All three change buttons are shown or collapsed together, following the one flag.
        /// </summary>
        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SmallItemView).ChangeCategory.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            (d as SmallItemView).ChangeSubCategory.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            (d as SmallItemView).ChangeInStock.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public SmallItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the tapped element by identity against each label and its change button. A tap
        /// anywhere else leaves resultKind empty and raises nothing.
        /// </summary>
        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            string resultKind = string.Empty;
            string name = string.Empty;

            if (e.OriginalSource.Equals(btCategory) || e.OriginalSource.Equals(ChangeCategory))
            {
                resultKind = "Category";
                // Sends the label's displayed text rather than the Category property. The two
                // agree only while the callback has copied the latest non-null value.
                name = btCategory.Text;
            }
            else
                if (e.OriginalSource.Equals(btSubCategory) || e.OriginalSource.Equals(ChangeSubCategory))
                {
                    resultKind = "SubCategory";
                    name = btSubCategory.Text;
                }
                else
                    if (e.OriginalSource.Equals(btInStock) || e.OriginalSource.Equals(ChangeInStock))
                    {
                        resultKind = "InStock";
                        name = btInStock.Text;
                    }

            // Example: tapping ChangeSubCategory while btSubCategory shows Red raises
            // StringValueEventArg built from Red and SubCategory, in that order.
            if (!object.ReferenceEquals(ChangeBindings, null) && !string.IsNullOrEmpty(resultKind))
                ChangeBindings(this, new StringValueEventArg(name, resultKind));
        }
    }
}
