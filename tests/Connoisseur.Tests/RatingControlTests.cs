/*
 * Builds a RatingControl directly and drives it with Device taps and drags, then checks the
 * control's Rating and the opacity of stars it finds by name.
 */
using System.Windows;
using Microsoft.Phone;
using PRIVATO.Connoisseur.Controls;
using Xunit;

namespace Connoisseur.Tests
{
    public class RatingControlTests
    {
        [Fact]
        public void TapSetsTheStarAndTheCurrentStarStepsDown()
        {
            var rating = new RatingControl();
            var star3 = (FrameworkElement)rating.FindName("star3");
            // Tapping star3 sets the rating to 3, so star3 is drawn fully opaque and star4 dims to
            // 0.3.
            Device.Tap(star3);
            Assert.Equal(3, rating.Rating);
            Assert.Equal(1.0, ((UIElement)rating.FindName("star3")).Opacity);
            Assert.Equal(0.3, ((UIElement)rating.FindName("star4")).Opacity);
            // A second tap on the star that already holds the rating lowers it by one, from 3 to
            // 2. Once IsEditable is false, taps leave the rating where it was.
            Device.Tap(star3);
            Assert.Equal(2, rating.Rating);

            rating.IsEditable = false;
            Device.Tap((FrameworkElement)rating.FindName("star5"));
            Assert.Equal(2, rating.Rating);
        }

        [Fact]
        public void DragStepsByFortyPixelsAndClamps()
        {
            var rating = new RatingControl();
            var star = (FrameworkElement)rating.FindName("star1");
            // From star1, a 60-pixel drag gives 2 and a 20-pixel drag keeps 2. A 400-pixel drag
            // stops at 5, and a -400-pixel drag stops at 0.
            Device.Drag(star, 60);
            Assert.Equal(2, rating.Rating);
            Device.Drag(star, 20);
            Assert.Equal(2, rating.Rating);
            Device.Drag(star, 400);
            Assert.Equal(5, rating.Rating);
            Device.Drag(star, -400);
            Assert.Equal(0, rating.Rating);
        }
    }
}
