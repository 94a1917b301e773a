/*
 * Exercises the converters, edit copies, input masks, averaging and coaster stripes through the
 * program's classes in this process. One App is built for the whole class. Each test first deletes
 * the saved config and resets the settings, so changes to App.Settings or App.ViewModel do not
 * leak into the next test.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PRIVATO.Connoisseur;
using PRIVATO.Connoisseur.Controls;
using PRIVATO.Connoisseur.Data;
using PRIVATO.Connoisseur.ViewModels;
using Xunit;
using App = global::Connoisseur.App;

namespace Connoisseur.Tests
{
    /// <summary>
    /// The rules under the jobs, through the program's classes in this process, with one App.
    /// </summary>
    public class RuleTests
    {
        static RuleTests()
        {
            // The static constructor runs only once, so every test in the class shares this one
            // App.
            new App();
        }

        public RuleTests()
        {
            // Whatever an earlier test saved or changed, each test starts with no config file and
            // with reset settings.
            App.Store.DeleteFile(Resources.AppConfigFile);
            App.ResetSettings();
        }

        [Fact]
        public void ReviewItemConverterWalksTheBoundPath()
        {
            // Category is bound to a real property, while SubCategory and InStock are bound to
            // names that the object lacks. The asserts show that the converter then returns the
            // last object it reached on the path.
            App.Settings.ItemSettings.Add(new ItemSetting(Collections.Whisky) { CategoryBinding = "WhiskyExtension.Age", SubCategoryBinding = "WhiskyExtension.Missing", InStockBinding = "Missing" });
            var item = new ReviewItem(Collections.Whisky) { Category = "Islay" };
            item.WhiskyExtension.Age = 12;
            var converter = new ReviewItemConverter();

            App.ViewModel.Collection = Collections.Whisky;
            Assert.Equal(12M, converter.Convert(item, typeof(string), "Category", null));
            Assert.Same(item.WhiskyExtension, converter.Convert(item, typeof(string), "Subcategory", null));
            Assert.Same(item, converter.Convert(item, typeof(string), "InStock", null));
            // With no extension data, and for a value that is not a review item, the converter
            // returns an empty string.
            item.ExtensionData = null;
            Assert.Equal(string.Empty, converter.Convert(item, typeof(string), "Category", null));
            Assert.Equal(string.Empty, converter.Convert("Islay", typeof(string), "Category", null));

            // Beer has no item setting here, so Category falls back to the item's own Category
            // property.
            App.ViewModel.Collection = Collections.Beer;
            Assert.Equal("Islay", converter.Convert(item, typeof(string), "Category", null));
        }

        [Fact]
        public void EditCopyTakesAndGivesBackWritableProperties()
        {
            var model = new ReviewsViewModel();
            var item = new ReviewItem(Collections.Wine) { Name = "Barolo", InStock = 2 };
            item.Reviews.Add(new Review { Rating = 4 });

            // The copy is a new object with the same Id and Name. It shares the extension and the
            // review list by reference, so changes to those reach the original at once.
            var copy = model.CloneForEdit(item);
            Assert.NotSame(item, copy);
            Assert.Equal(item.Id, copy.Id);
            Assert.Equal("Barolo", copy.Name);
            Assert.Same(item.WineExtension, copy.WineExtension);
            Assert.Same(item.Reviews, copy.Reviews);

            copy.Name = "Barbaresco";
            copy.InStock = 1;
            Assert.Equal("Barolo", item.Name);
            model.SaveEdit(item, copy);
            Assert.Equal("Barbaresco", item.Name);
            Assert.Equal(1, item.InStock);

            // A null source gives a fresh item with an empty Name, and a null copy leaves the
            // original as it was.
            Assert.Equal(string.Empty, model.CloneForEdit<ReviewItem>(null).Name);
            model.SaveEdit(item, null);
            Assert.Equal("Barbaresco", item.Name);
        }

        [Fact]
        public void AnEditCopyAnnouncesItsAverageWhenAReviewIsAdded()
        {
            var copy = new ReviewsViewModel().CloneForEdit(new ReviewItem(Collections.Whisky));
            var changed = new List<string>();
            copy.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Adding a review to the copy's list must still raise AverageRating on the copy.
            copy.Reviews.Add(new Review { Rating = 5 });
            Assert.Contains("AverageRating", changed);
        }

        [Fact]
        public void MasksKeepOnlyTheirCharacters()
        {
            // The caret at 2 sits after the letter. After the integer mask drops the letter, the
            // text is 42 and SelectionStart is still 2.
            var box = new TextBox { Text = "4a2" };
            box.SelectionStart = 2;
            App.IntMaskedInput(box);
            Assert.Equal("42", box.Text);
            Assert.Equal(2, box.SelectionStart);

            // The decimal mask keeps digits, commas and dots, even with two separators, so 12a,5.x
            // becomes 12,5.
            box.Text = "12a,5.x";
            App.DecMaskedInput(box);
            Assert.Equal("12,5.", box.Text);
            App.IntMaskedInput(null);
        }

        [Fact]
        public void AverageRatingRoundsHalvesToEven()
        {
            var item = new ReviewItem();
            Assert.Equal(0, item.AverageRating);
            item.Reviews.Add(new Review { Rating = 2 });
            item.Reviews.Add(new Review { Rating = 3 });
            // Ratings 2 and 3 average 2.5, which rounds to the even 2. After the first rating
            // becomes 4, the average of 3.5 rounds to the even 4.
            Assert.Equal(2, item.AverageRating);
            item.Reviews[0].Rating = 4;
            Assert.Equal(4, item.AverageRating);
        }

        [Fact]
        public void UnitConverterConvertsDecimalsOnlyInInches()
        {
            var converter = new UnitConverter();
            Assert.Equal(10M, converter.Convert(10M, typeof(string), null, null));
            Assert.Equal("3.94", converter.ConvertBack("3.94", typeof(decimal), null, null));

            App.Settings.Units = LengthUnits.inch;
            // 10 cm / 2.54 = 3.937, which gives 3.94. An int such as 7 is not converted at all.
            Assert.Equal(3.94M, converter.Convert(10M, typeof(string), null, null));
            Assert.Equal(7, converter.Convert(7, typeof(string), null, null));
            // 3.94 × 2.54 = 10.0076, which rounds to 10.01 whether given as text or as a decimal.
            // Text that does not parse comes back unchanged, and null stays null.
            Assert.Equal(10.01M, converter.ConvertBack("3.94", typeof(decimal), null, null));
            Assert.Equal(10.01M, converter.ConvertBack(3.94M, typeof(decimal), null, null));
            Assert.Equal("abc", converter.ConvertBack("abc", typeof(decimal), null, null));
            Assert.Null(converter.ConvertBack(null, typeof(decimal), null, null));
        }

        [Fact]
        public void VisibilityConvertersShowWhatIsMissing()
        {
            var count = new CountToVisibilityConverter();
            // An empty list shows the element and a filled one hides it; null also hides it.
            Assert.Equal(Visibility.Visible, count.Convert(new List<int>(), typeof(Visibility), null, null));
            Assert.Equal(Visibility.Collapsed, count.Convert(new List<int> { 1 }, typeof(Visibility), null, null));
            Assert.Equal(Visibility.Collapsed, count.Convert(null, typeof(Visibility), null, null));

            var not = new NotBooleanToVisibilityConverter();
            Assert.Equal(Visibility.Collapsed, not.Convert(true, typeof(Visibility), null, null));
            Assert.Equal(Visibility.Visible, not.Convert(false, typeof(Visibility), null, null));
            Assert.Equal("x", not.Convert("x", typeof(Visibility), null, null));
        }

        [Fact]
        public void StripesShowGroupsOfFiveAndTheNumberAboveThirtyFive()
        {
            // 17 is three full groups of five plus 2. Groups 1 to 4 are shown: group 3 has all
            // five lines and group 4 only its first two. The number itself stays hidden.
            var item = new CoasterListItem { Count = 17 };
            for (int i = 1; i <= 4; i++)
                Assert.Equal(Visibility.Visible, Stripe(item, i).Visibility);
            Assert.Equal(Visibility.Collapsed, Stripe(item, 5).Visibility);
            Assert.Equal(Visibility.Visible, Line(Stripe(item, 3), 5).Visibility);
            Assert.Equal(Visibility.Visible, Line(Stripe(item, 4), 2).Visibility);
            Assert.Equal(Visibility.Collapsed, Line(Stripe(item, 4), 3).Visibility);
            Assert.Equal(Visibility.Collapsed, ((UIElement)item.FindName("AlphaCount")).Visibility);

            // Above 35, the stripes give way to the count shown as text.
            item.Count = 36;
            Assert.Equal(Visibility.Visible, ((UIElement)item.FindName("AlphaCount")).Visibility);
            Assert.Equal("36", ((TextBlock)item.FindName("AlphaCount")).Text);
            Assert.Equal(Visibility.Collapsed, Stripe(item, 1).Visibility);

            item.Count = 35;
            Assert.Equal(Visibility.Visible, Line(Stripe(item, 7), 5).Visibility);
            Assert.Equal(Visibility.Collapsed, ((UIElement)item.FindName("AlphaCount")).Visibility);
        }

        private static StripeCount Stripe(CoasterListItem item, int group)
        {
            // Group n is found by the name stripeCount plus n, and line m by Line plus m.
            return (StripeCount)item.FindName("stripeCount" + group);
        }

        private static UIElement Line(StripeCount stripe, int line)
        {
            return (UIElement)stripe.FindName("Line" + line);
        }
    }
}
