/*
 * Checks that Settings survive Save and Read, and fall back to defaults when the config file is
 * missing or unreadable. It also checks how bindings resolve and lengths convert. A second class
 * checks that IntLoopingDataSource wraps its range, refuses bad limits and raises selection
 * changes. The first test writes the config file in App.Store, which RuleTests also deletes before
 * each of its tests.
 */
using System;
using PRIVATO.Connoisseur;
using PRIVATO.Connoisseur.Data;
using PRIVATO.Connoisseur.ViewModels;
using Xunit;

namespace Connoisseur.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsAreReadBack()
        {
            var settings = new Settings { DateTimeFormat = "yyyy.MM.dd", Units = LengthUnits.inch };
            settings.ItemSettings.Add(new ItemSetting(Collections.Beer) { Hidden = true, CategoryBinding = "Origin" });
            settings.Coaster.Add(new Drink("Pils", 12));
            // Save writes the config file that Read loads, so every field set above must come
            // back.
            settings.Save();

            var read = Settings.Read();

            Assert.Equal("yyyy.MM.dd", read.DateTimeFormat);
            Assert.Equal(LengthUnits.inch, read.Units);
            Assert.True(read.ItemSettings.Get("beer").Hidden);
            Assert.Equal("Origin", read.GetBindingFor(Collections.Beer, "Category"));
            Assert.Equal("Pils", read.Coaster[0].Name);
            Assert.Equal(12, read.Coaster[0].Count);
        }

        [Fact]
        public void MissingOrBrokenFileGivesDefaults()
        {
            global::Connoisseur.App.Store.DeleteFile(Resources.AppConfigFile);
            Assert.Equal("dd.MM.yyyy HH:mm", Settings.Read().DateTimeFormat);

            // A few bytes that Read cannot parse still yield the defaults rather than an
            // exception.
            using (var stream = global::Connoisseur.App.Store.CreateFile(Resources.AppConfigFile))
                stream.Write(new byte[] { 60, 83, 101, 116 }, 0, 4);
            var read = Settings.Read();
            Assert.Equal(LengthUnits.cm, read.Units);
            Assert.Empty(read.ItemSettings);
            Assert.Empty(read.Coaster);
        }

        [Fact]
        public void BindingFallsBackToTheFieldItself()
        {
            var settings = new Settings();
            Assert.Equal("Category", settings.GetBindingFor(Collections.Wine, "Category"));
            // An empty binding counts as none. A field with no binding, such as Note, resolves to
            // its own name.
            settings.ItemSettings.Add(new ItemSetting(Collections.Wine) { SubCategoryBinding = string.Empty, InStockBinding = "WineExtension.Vintage" });
            Assert.Equal("Subcategory", settings.GetBindingFor(Collections.Wine, "Subcategory"));
            Assert.Equal("WineExtension.Vintage", settings.GetBindingFor(Collections.Wine, "InStock"));
            Assert.Equal("Note", settings.GetBindingFor(Collections.Wine, "Note"));
        }

        [Fact]
        public void InchConversionRoundsToTwoPlaces()
        {
            var settings = new Settings { Units = LengthUnits.inch };
            // 10 / 2.54 rounds to 3.94, and 3.94 × 2.54 rounds to 10.01. In centimetres, both
            // values are returned as given.
            Assert.Equal(3.94M, settings.CmToUnit(10M));
            Assert.Equal(10.01M, settings.UnitToCm(3.94M));
            settings.Units = LengthUnits.cm;
            Assert.Equal(10M, settings.CmToUnit(10M));
            Assert.Equal(3.94M, settings.UnitToCm(3.94M));
        }
    }

    public class IntLoopingDataSourceTests
    {
        [Fact]
        public void StepsWrapAroundTheRange()
        {
            // The range includes 9, stepping past 9 wraps to 0, and stepping below 0 wraps to 9.
            var source = new IntLoopingDataSource { MinValue = 0, MaxValue = 9 };
            Assert.Equal(5, source.GetNext(4));
            Assert.Equal(0, source.GetNext(9));
            Assert.Equal(9, source.GetPrevious(0));
            source.Increment = 4;
            // Passing an end lands on the other end rather than carrying the remainder: 8 + 4
            // gives 0, not 2, and 1 − 4 gives 9.
            Assert.Equal(0, source.GetNext(8));
            Assert.Equal(9, source.GetPrevious(1));
        }

        [Fact]
        public void RangeAndIncrementAreChecked()
        {
            var source = new IntLoopingDataSource();
            // On a fresh source, a MinValue of 9, a MaxValue of 0 and an Increment of 0 are each
            // refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => source.MinValue = 9);
            Assert.Throws<ArgumentOutOfRangeException>(() => source.MaxValue = 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => source.Increment = 0);
        }

        [Fact]
        public void SelectionChangeIsRaisedOnlyForANewValue()
        {
            var source = new IntLoopingDataSource();
            int raised = 0;
            source.SelectionChanged += (s, e) => raised++;
            // Setting 0 raises nothing, so 0 is already the fresh source's selection. Only the
            // first 3 counts as a change.
            source.SelectedItem = 0;
            source.SelectedItem = 3;
            source.SelectedItem = 3;
            Assert.Equal(1, raised);
        }
    }
}
