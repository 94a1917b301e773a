/*
 * Drives the program's jobs end to end through a Phone, checking the screens it prints and the XML
 * files it stores. Each test creates its own Phone in a using block, seeds files with Write, sends
 * commands with Run and reads results with File, FilePath and LastScreen. Where Run's output is
 * split on "\n> ", element 0 holds what came before the first command and element i holds what
 * followed the i-th command. Answers to prompts, such as ok, cancel or a picture path, are not
 * counted in that index. The tests rely on files written between runs being read by the next Run,
 * and on each Run opening its route from the main page.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace Connoisseur.Tests
{
    /// <summary>
    /// One test a job (../shared/jobs.md), each on a phone of its own, through the program's pages.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Seed item with an origin, a category, a stock of 1, an age of 10 in its whisky extension
        /// and two reviews rated 3 and 4. J2 expects its row to light four of five stars from these
        /// ratings, and J4 expects the reviews to survive an edit.
        /// </summary>
        private const string Talisker = "<ReviewItem><Name>Talisker</Name><Origin>Skye</Origin><Category>Islands</Category><InStock>1</InStock><WhiskyExtension><Age>10</Age></WhiskyExtension>"
            + "<Reviews><Review><Rating>3</Rating></Review><Review><Rating>4</Rating></Review></Reviews></ReviewItem>";

        /// <summary>
        /// Wraps ReviewItem fragments in an ArrayOfReviewItem root to form a collection file. The
        /// fragments are joined as given, with nothing escaped or checked, so callers must pass
        /// well-formed XML.
        /// </summary>
        private static string Items(params string[] items)
        {
            return "<ArrayOfReviewItem>" + string.Concat(items) + "</ArrayOfReviewItem>";
        }

        [Fact]
        public void J1_StartShowsTheTabsAndHidesAHiddenOne()
        {
            using (var phone = new Phone())
            {
                // With no seeded files, the start screen must already list all five tabs by name
                // and show the config and coaster buttons.
                string screen = phone.Run();
                foreach (var tab in new[] { "Whisky", "Beer", "Cigar", "Wine", "Other" })
                    Assert.Contains("." + tab + ".textBlock1  TextBlock  \"" + tab + "\"", screen);
                Assert.Contains("[app bar] config; coaster;", screen);

                // Written after the first run, so the hidden Beer setting only takes effect on the
                // next Run.
                phone.Write("AppConfig.xml", "<Settings><ItemSettings><ItemSetting><ItemName>Beer</ItemName><Hidden>true</Hidden></ItemSetting></ItemSettings></Settings>");
                // Set before the run whose tap on the hidden tab is expected to print an error.
                phone.AllowErrors = true;
                screen = phone.Run("tap Beer");
                Assert.DoesNotContain("\"Beer\"", screen);
                Assert.Contains("\"Wine\"", screen);
                // The error sits directly between the echoed command and the next screen, showing
                // that the failed tap left the main page in place.
                Assert.Contains("> tap Beer\n[error] Beer is not shown\n== MainPage", screen);
            }
        }
    
        [Fact]
        public void J2_BrowseACollection()
        {
            using (var phone = new Phone())
            {
                // Ardbeg has no category or stock and is written second, yet the list is expected
                // to show it at index 0.
                phone.Write("Whisky.xml", Items(Talisker, "<ReviewItem><Name>Ardbeg</Name><WhiskyExtension><Age>12</Age></WhiskyExtension></ReviewItem>"));
                // Binding the subcategory column to WhiskyExtension.Age makes Talisker's row show
                // its age, 10, in btSubCategory.
                phone.Write("AppConfig.xml", "<Settings><ItemSettings><ItemSetting><ItemName>Whisky</ItemName><SubCategoryBinding>WhiskyExtension.Age</SubCategoryBinding></ItemSetting></ItemSettings></Settings>");

                string screen = Phone.LastScreen(phone.Run("tap Whisky"));
                Assert.Contains("PageTitle  TextBlock  \"Whisky\"", screen);
                Assert.True(screen.IndexOf("listbox[0].btItemName  TextBlock  \"Ardbeg\"") > 0);
                Assert.Contains("listbox[1].btItemName  TextBlock  \"Talisker\"", screen);
                Assert.Contains("listbox[1].btCategory  TextBlock  \"Islands\"", screen);
                Assert.Contains("listbox[1].btSubCategory  TextBlock  \"10\"", screen);
                Assert.Contains("listbox[1].btInStock  TextBlock  \"1\"", screen);
                // Talisker's reviews are rated 3 and 4, and the row is expected to light star4 and
                // dim star5.
                Assert.Contains("listbox[1].ratingControl.star4  Image  lit", screen);
                Assert.Contains("listbox[1].ratingControl.star5  Image  dim", screen);
                Assert.DoesNotContain("no items yet", screen);

                // Beer has no seeded file, so its collection page is expected to show the
                // empty-list text.
                Assert.Contains("no items yet", Phone.LastScreen(phone.Run("tap Beer")));
            }
        }

        [Fact]
        public void J3_AddAnItem()
        {
            // Errors are allowed because the last command, an Addon swipe on the Other collection,
            // is expected to fail.
            using (var phone = new Phone { AllowErrors = true })
            {
                // Saved numbers are expected to keep only their numeric part: InStock 3a becomes
                // 3, Age 16y becomes 16 and Vol 43.x0 becomes 43.0. Ghost is cancelled before
                // saving. The two back commands after Beer's save return to the main page so that
                // Other can be opened.
                string output = phone.Run(
                    "tap Whisky", "press add", "type itemView.Name Lagavulin", "type itemView.InStock 3a",
                    "swipe pcCollection Addon", "type Whisky.Age 16y", "type Whisky.Vol 43.x0", "press save", "back",
                    "press add", "type itemView.Name Ghost", "press cancel", "back",
                    "tap Beer", "press add", "type itemView.Name Pils", "swipe pcCollection Addon", "type Beer.Vol 4.8", "tap Beer.TopFermented", "press save", "back", "back",
                    "tap Other", "press add", "swipe pcCollection Addon");
                Assert.Contains("listbox[0].btItemName  TextBlock  \"Lagavulin\"", output);
                string whisky = phone.File("Whisky.xml");
                Assert.Contains("<Name>Lagavulin</Name>", whisky);
                Assert.Contains("<InStock>3</InStock>", whisky);
                Assert.Contains("<Age>16</Age>", whisky);
                Assert.Contains("<Vol>43.0</Vol>", whisky);
                Assert.DoesNotContain("Ghost", whisky);
                Assert.Contains("<Vol>4.8</Vol>", phone.File("Beer.xml"));
                Assert.Contains("<TopFermented>true</TopFermented>", phone.File("Beer.xml"));
                // Cutting the output at the last == drops the final screen, so the text just
                // before it must be the error from the Addon swipe.
                Assert.EndsWith("[error] No pivot item Addon", output.Substring(0, output.LastIndexOf("== ")).Trim());
            }
        }

        [Fact]
        public void J4_ViewAndEditAnItem()
        {
            using (var phone = new Phone { AllowErrors = true })
            {
                phone.Write("Whisky.xml", Items(Talisker));
                // An opened item is shown read-only, so typing into Name is expected to fail and
                // leave it as Talisker.
                string output = phone.Run("tap Whisky", "tap listbox[0]", "type itemView.Name Lagavulin");
                Assert.Contains("itemView.Name  TextBox  \"Talisker\" read-only", output);
                Assert.Contains("[error] Name is read-only", output);

                // In edit mode typing works. Pressing enter on Name before save must not lose the
                // text, and saving must keep the existing reviews in the file.
                string screen = Phone.LastScreen(phone.Run("tap Whisky", "tap listbox[0]", "press edit", "type itemView.Name Talisker 18", "key itemView.Name enter", "press save"));
                Assert.Contains("itemView.Name  TextBox  \"Talisker 18\" read-only", screen);
                Assert.Contains("<Name>Talisker 18</Name>", phone.File("Whisky.xml"));
                Assert.Contains("<Review>", phone.File("Whisky.xml"));

                // Enter on Name is expected to move focus to Origin. After typing into Note, edit
                // is disabled while save and cancel are enabled; cancelling then disables save and
                // cancel.
                screen = Phone.LastScreen(phone.Run("tap Whisky", "tap listbox[0]", "press edit", "type itemView.Note n", "key itemView.Name enter"));
                Assert.Contains("itemView.Origin  TextBox  \"Skye\" (focused)", screen);
                Assert.Contains("[app bar] edit (disabled); save; cancel;", screen);
                Assert.Contains("[app bar] edit; save (disabled); cancel (disabled);", Phone.LastScreen(phone.Run("tap Whisky", "tap listbox[0]", "press edit", "press cancel")));
            }
        }

        [Fact]
        public void J5_DeleteAnItem()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items(Talisker));
                // The words cancel and ok answer the delete prompt rather than being commands. The
                // first answer keeps the item on the edit page; the second removes it from the
                // list and from the file.
                string output = phone.Run("tap Whisky", "tap listbox[0]", "press delete item", "cancel", "press delete item", "ok");
                Assert.Contains("[message] Delete item?: Talisker\n< cancel\n== EditPage", output);
                Assert.Contains("== CollectionPage", Phone.LastScreen(output));
                Assert.DoesNotContain("Talisker", Phone.LastScreen(output));
                Assert.DoesNotContain("Talisker", phone.File("Whisky.xml"));
            }
        }

        [Fact]
        public void J6_ConsumeOne()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items(Talisker));
                // Talisker starts with InStock 1, so one consume brings it to 0.
                string screen = Phone.LastScreen(phone.Run("tap Whisky", "tap listbox[0]", "press consume one"));
                Assert.Contains("itemView.InStock  TextBox  \"0\" read-only", screen);
                Assert.Contains("<InStock>0</InStock>", phone.File("Whisky.xml"));

                // A second consume at 0 is expected to leave the stored stock at 0 rather than go
                // below it.
                phone.Run("tap Whisky", "tap listbox[0]", "press consume one");
                Assert.Contains("<InStock>0</InStock>", phone.File("Whisky.xml"));
            }
        }
    
        [Fact]
        public void J7_PickACategoryOrSubcategory()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items(Talisker, "<ReviewItem><Name>Ardbeg</Name><Category>Islay</Category><Subcategory>Peated</Subcategory></ReviewItem>"));
                // Screen 3 opens the category list with Islay and Islands from the seeded items.
                // Screen 4 filters with islan and keeps only Islands, so matching ignores case,
                // and screen 5 with Sp matches nothing. Screen 7 accepts the new value Speyside
                // and leaves the subcategory empty. Commands 8 and 9 pick the first subcategory
                // offered, Peated from Ardbeg, which the file must store next to Speyside.
                string[] screens = phone.Run(
                    "tap Whisky", "press add", "tap itemView.Category.DropDownImage", "type Filter islan", "type Filter Sp", "type Filter Speyside", "key Filter enter",
                    "tap itemView.SubCategory.DropDownImage", "tap listbox[0]", "press save").Split("\n> ");
                Assert.Contains("listbox[0]  TextBlock  \"Islay\"", screens[3]);
                Assert.Contains("listbox[1]  TextBlock  \"Islands\"", screens[3]);
                Assert.Contains("listbox[0]  TextBlock  \"Islands\"", screens[4]);
                Assert.DoesNotContain("listbox[1]", screens[4]);
                Assert.DoesNotContain("listbox[", screens[5]);
                Assert.Contains("itemView.Category.TextBox  TextBox  \"Speyside\"", screens[7]);
                Assert.Contains("itemView.SubCategory.TextBox  TextBox  \"\"", screens[7]);
                string whisky = phone.File("Whisky.xml");
                Assert.Contains("<Category>Speyside</Category>\n    <Subcategory>Peated</Subcategory>", whisky);

                // Tapping OKCheck instead of pressing enter is expected to accept a typed value
                // the same way.
                string screen = Phone.LastScreen(phone.Run("tap Whisky", "press add", "tap itemView.Category.DropDownImage", "type Filter Lowland", "tap OKCheck"));
                Assert.Contains("itemView.Category.TextBox  TextBox  \"Lowland\"", screen);
            }
        }

        [Fact]
        public void J8_PickACigarFormatOrWrapper()
        {
            using (var phone = new Phone())
            {
                // Screen 5 opens the format list, whose entry 14 is Double Toro/Gordo, and screen
                // 6 picks entry 10, Churchill. Screen 7 opens the wrapper choices and command 8
                // taps Maduro by name. After the save at 9, the wrapper box is read-only.
                string[] screens = phone.Run(
                    "tap Cigar", "press add", "type itemView.Name Cohiba", "swipe pcCollection Addon", "tap Cigar.Format.DropDownImage", "tap listbox[10]",
                    "tap Cigar.Wrapper.DropDownImage", "tap Maduro", "press save").Split("\n> ");
                Assert.Contains("listbox[14]  TextBlock  \"Double Toro/Gordo\"", screens[5]);
                Assert.Contains("Cigar.Format.TextBox  TextBox  \"Churchill\"", screens[6]);
                Assert.Contains("ColoradoMaduro.Lab  TextBlock  \"Colorado Maduro\"", screens[7]);
                Assert.Contains("Cigar.Wrapper.TextBox  TextBox  \"Maduro\" read-only", screens[9]);
                string cigar = phone.File("Cigar.xml");
                Assert.Contains("<Format>Churchill</Format>", cigar);
                Assert.Contains("<Wrapper>Maduro</Wrapper>", cigar);
            }
        }
    
        [Fact]
        public void J9_Reviews()
        {
            using (var phone = new Phone())
            {
                // A new, unsaved item cannot take reviews: new is disabled, and tapping the list
                // raises a message that the ok answers.
                string output = phone.Run("tap Whisky", "press add", "swipe pcCollection Reviews", "tap reviewList", "ok");
                Assert.Contains("[app bar] new (disabled);", output);
                Assert.Contains("[message] To add reviews save the new item first.", output);

                phone.Write("Whisky.xml", Items("<ReviewItem><Name>Oban</Name></ReviewItem>"));
                // The date format set here decides how the expected review date is built from
                // today's date.
                phone.Write("AppConfig.xml", "<Settings><DateTimeFormat>yyyy.MM.dd</DateTimeFormat></Settings>");
                string date = System.DateTime.Now.ToString("yyyy.MM.dd");
                // Screen 7 follows the save and shows the new four-star review with its date and
                // note. Screen 8, back on the collection, shows four stars lit for Oban.
                string[] screens = phone.Run(
                    "tap Whisky", "tap listbox[0]", "swipe pcCollection Reviews", "press new", "tap reviewView.star4", "type reviewView.Note smooth", "press save", "back").Split("\n> ");
                Assert.Contains("reviewList[0].ratingControl.star4  Image  lit", screens[7]);
                Assert.Contains("reviewList[0].Date  TextBlock  \"" + date + "\"", screens[7]);
                Assert.Contains("reviewList[0].Note  TextBlock  \"smooth\"", screens[7]);
                Assert.Contains("listbox[0].ratingControl.star4  Image  lit", screens[8]);
                Assert.Contains("<Rating>4</Rating>", phone.File("Whisky.xml"));
                Assert.Contains("<Note>smooth</Note>", phone.File("Whisky.xml"));

                // Tapping star4 and then dragging from star1 by -45 is expected to end at a rating
                // of 2, seen as star2 lit, star3 dim and 2 in the file.
                string screen = Phone.LastScreen(phone.Run(
                    "tap Whisky", "tap listbox[0]", "swipe pcCollection Reviews", "tap reviewList[0]", "tap reviewView.star4", "drag reviewView.star1 -45", "press save"));
                Assert.Contains("reviewList[0].ratingControl.star2  Image  lit", screen);
                Assert.Contains("reviewList[0].ratingControl.star3  Image  dim", screen);
                Assert.Contains("<Rating>2</Rating>", phone.File("Whisky.xml"));

                // The delete prompt names the review by its date. After ok, neither the list nor
                // the file holds a review.
                output = phone.Run("tap Whisky", "tap listbox[0]", "swipe pcCollection Reviews", "tap reviewList[0]", "press delete", "ok");
                Assert.Contains("[message] Delete review?: " + date, output);
                Assert.DoesNotContain("reviewList[0]", Phone.LastScreen(output));
                Assert.DoesNotContain("<Review>", phone.File("Whisky.xml"));
            }
        }
    
        /// <summary>
        /// Writes a blank PNG of the given size to a new file in the temp folder and returns its
        /// path. The size is what identifies each picture in the screens as WIDTHxHEIGHT.
        /// </summary>
        private static string Photo(int width, int height)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".png");
            using (var bitmap = new SKBitmap(width, height))
            using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(path, data.ToArray());
            return path;
        }

        [Fact]
        public void J10_Pictures()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items("<ReviewItem><Name>Oban</Name></ReviewItem>"));
                // The paths, the empty string and ok are prompt answers, so the screens count only
                // commands. Commands 4 and 5 add 8x6 and 4x4, 6 adds nothing for the empty answer,
                // and 7 opens 4x4. The flicks then step through the pictures and wrap at the ends:
                // left from the last picture, 2x2, shows 8x6. Deleting 2x2 and then 4x4 leaves
                // only 8x6.
                string[] screens = phone.Run(
                    "tap Whisky", "tap listbox[0]", "swipe pcCollection Images", "press add", Photo(8, 6), "press add", Photo(4, 4), "press add", string.Empty,
                    "tap ImageList.listbox[1]", "flick LayoutRoot left", "press add", Photo(2, 2), "flick LayoutRoot left", "flick LayoutRoot right", "press delete", "ok",
                    "flick LayoutRoot right", "press delete", "ok").Split("\n> ");
                Assert.DoesNotContain("no image", screens[4]);
                Assert.Contains("ImageList.listbox[0]  Image  8x6", screens[5]);
                Assert.Contains("ImageList.listbox[1]  Image  4x4", screens[5]);
                Assert.DoesNotContain("listbox[2]", screens[6]);
                Assert.Contains("Image  Image  4x4", screens[7]);
                Assert.Contains("Image  Image  8x6", screens[8]);
                Assert.Contains("Image  Image  2x2", screens[9]);
                Assert.Contains("Image  Image  8x6", screens[10]);
                Assert.Contains("Image  Image  2x2", screens[11]);
                Assert.Contains("Image  Image  8x6", screens[12]);
                Assert.Contains("Image  Image  4x4", screens[13]);
                Assert.Contains("Image  Image  8x6", screens[14]);

                // Exactly one jpg must remain under the folder of Whisky.xml, and its width of 8
                // ties it to the first photo. The item's Filename stores it under Pictures/.
                string picture = Directory.GetFiles(System.IO.Path.GetDirectoryName(phone.FilePath("Whisky.xml")), "*.jpg", SearchOption.AllDirectories).Single();
                using (var stored = SKBitmap.Decode(picture))
                    Assert.Equal(8, stored.Width);
                Assert.Contains("<Filename>Pictures/" + System.IO.Path.GetFileName(picture) + "</Filename>", phone.File("Whisky.xml"));

                // Command 4 opens the gallery and 5 presses delete there without any message.
                // Deleting the single picture at 8, confirmed by ok, shows the no image text and
                // removes the jpg file. Two new pictures show as 3x5 and 5x3, and flicking left
                // wraps back to 3x5.
                screens = phone.Run(
                    "tap Whisky", "tap listbox[0]", "swipe pcCollection Images", "tap ImageList", "press delete", "back", "tap ImageList.listbox[0]", "press delete", "ok",
                    "press add", Photo(3, 5), "press add", Photo(5, 3), "flick LayoutRoot left").Split("\n> ");
                Assert.DoesNotContain("[message]", screens[5]);
                Assert.Contains("\nNoImgText  TextBlock  \"no image\"", screens[8]);
                Assert.False(File.Exists(picture));
                Assert.Contains("Image  Image  3x5", screens[9]);
                Assert.Contains("Image  Image  5x3", screens[10]);
                Assert.Contains("Image  Image  3x5", screens[11]);
                // Splitting on <Filename> gives one more part than there are tags, so 3 means two
                // stored pictures.
                Assert.Equal(3, phone.File("Whisky.xml").Split("<Filename>").Length);
            }
        }
    
        [Fact]
        public void J11_AppSettings()
        {
            using (var phone = new Phone())
            {
                phone.Write("Cigar.xml", Items("<ReviewItem><Name>Cohiba</Name><CigarExtension><Length>10</Length><RingGauge>2</RingGauge></CigarExtension></ReviewItem>"));
                // ListBox[5] is expected to be the yyyy.MM.dd format and Unit.ListBox[1] to be
                // inch; press ok writes both to AppConfig.xml.
                phone.Run("press config", "swipe pcCollection date", "tap DateTimeFormat.ListBox[5]", "swipe pcCollection units", "tap Unit.ListBox[1]", "press ok");
                string settings = phone.File("AppConfig.xml");
                Assert.Contains("<DateTimeFormat>yyyy.MM.dd</DateTimeFormat>", settings);
                Assert.Contains("<Units>inch</Units>", settings);

                // Changes made before cancel must leave the file exactly as saved, and the
                // reopened page must still select inch.
                string screen = Phone.LastScreen(phone.Run(
                    "press config", "swipe pcCollection date", "tap DateTimeFormat.ListBox[0]", "swipe pcCollection units", "tap Unit.ListBox[0]", "press cancel", "press config", "swipe pcCollection units"));
                Assert.Contains("Unit.ListBox[1]  TextBlock  \"inch\" (selected)", screen);
                Assert.Equal(settings, phone.File("AppConfig.xml"));

                // Lengths are stored in centimetres and shown in inches, so a stored 10 shows as
                // 3.94 (10 / 2.54 = 3.937). Typing a ring gauge of 1 inch stores 2.54, while the
                // stored Length stays 10.
                screen = Phone.LastScreen(phone.Run("tap Cigar", "tap listbox[0]", "press edit", "swipe pcCollection Addon", "type Cigar.RingGauge 1", "press save"));
                Assert.Contains("Cigar.tbLength  TextBlock  \"Length (inch)\"", screen);
                Assert.Contains("Cigar.Length  TextBox  \"3.94\" read-only", screen);
                Assert.Contains("Cigar.tbRingGauge  TextBlock  \"Ring gauge (inch)\"", screen);
                Assert.Contains("<Length>10</Length>", phone.File("Cigar.xml"));
                Assert.Contains("<RingGauge>2.54</RingGauge>", phone.File("Cigar.xml"));

                // A format not among the choices is rejected on ok with a message, answered by ok,
                // and the config page stays open.
                phone.Write("AppConfig.xml", settings.Replace("yyyy.MM.dd", "yyyy-MM-dd"));
                screen = phone.Run("press config", "press ok", "ok");
                Assert.Contains("Date/time format:  is not valid.", screen);
                Assert.StartsWith("== MainPageConfig", Phone.LastScreen(screen));
            }
        }

        [Fact]
        public void J12_CollectionFieldSettings()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items(Talisker));
                // Screen 3 opens the field list, where entry 10 is Age, and 4 binds the category
                // column to Origin. Commands 6 and 7 bind stock to Wrapper, a cigar field, which
                // the message resets to InStock after the ok answer. Screen 11 binds Beer's
                // subcategory to BeerExtension.TopFermented, 12 hides Beer, and 14 returns to a
                // main page without it. Screen 15 shows Whisky rows by Origin, and commands from
                // 16 on must raise no message.
                string[] screens = phone.Run(
                    "press config", "tap Whisky", "tap itemSettingsView.SmallItemView.btCategory", "tap listbox[2]",
                    "tap itemSettingsView.SmallItemView.ChangeInStock", "type Filter Wrapper", "key Filter enter", "ok", "press ok",
                    "tap Beer", "tap itemSettingsView.SmallItemView.btSubCategory", "tap listbox[8]", "tap itemSettingsView.Hidden", "press ok", "press ok",
                    "tap Whisky", "press add", "type itemView.Name Ardbeg 10", "tap itemView.SubCategory.DropDownImage", "type Filter Peated", "key Filter enter", "press save",
                    "back", "back", "press config", "press ok").Split("\n> ");
                Assert.Contains("listbox[10]  TextBlock  \"Age\"", screens[3]);
                Assert.Contains("itemSettingsView.SmallItemView.btCategory  TextBlock  \"Origin\"", screens[4]);
                Assert.Contains("[message] Binding not found. It will be reset to default!", screens[7]);
                Assert.Contains("itemSettingsView.SmallItemView.btInStock  TextBlock  \"InStock\"", screens[7]);
                Assert.Contains("itemSettingsView.SmallItemView.btSubCategory  TextBlock  \"BeerExtension.TopFermented\"", screens[11]);
                Assert.DoesNotContain("\"Beer\"", screens[14]);
                Assert.Contains("listbox[0].btCategory  TextBlock  \"Skye\"", screens[15]);
                Assert.DoesNotContain("Islands", screens[15]);
                string settings = phone.File("AppConfig.xml");
                Assert.Contains("<CategoryBinding>Origin</CategoryBinding>", settings);
                Assert.Contains("<ItemName>Beer</ItemName>\n      <Hidden>true</Hidden>", settings);
                Assert.Contains("<SubCategoryBinding>BeerExtension.TopFermented</SubCategoryBinding>", settings);
                Assert.DoesNotContain("[message]", string.Join("\n> ", screens.Skip(16)));
                Assert.Contains("<Subcategory>Peated</Subcategory>", phone.File("Whisky.xml"));
            }
        }
    
        [Fact]
        public void J13_Coaster()
        {
            using (var phone = new Phone())
            {
                // Adding shows the page disabled until OK. An entry confirmed with enter is added,
                // while an empty enter and the cancelled Ale add nothing. Adding sets a count of 1
                // and each tap adds 1, so three taps give 4: Line4 is shown but not Line5, with a
                // 100 ms vibration. The edit picker shows 4; one flick up on selector10 and two
                // flicks down on selector1 give 12. That count is drawn as two full groups of five
                // plus two lines.
                string[] screens = phone.Run(
                    "press coaster", "press add", "type CoasterItem Pils", "tap OKImage", "press add", "type CoasterItem Stout", "key CoasterItem enter",
                    "press add", "key CoasterItem enter", "press add", "type CoasterItem Ale", "tap CancelBorder",
                    "tap list[0]", "tap list[0]", "tap list[0]", "menu list[0] edit", "flick selector10 up", "flick selector1 down", "flick selector1 down", "press ok", "back").Split("\n> ");
                Assert.Contains("== Coaster /Coaster.xaml (disabled)", screens[2]);
                Assert.Contains("[app bar]", screens[4]);
                Assert.Contains("list[1].drink  TextBlock  \"Stout\"", screens[7]);
                Assert.DoesNotContain("list[2]", screens[12]);
                Assert.Contains("[vibrate] 100 ms", screens[15]);
                Assert.Contains("list[0].stripeCount1.Line4  Path  |", screens[15]);
                Assert.DoesNotContain("list[0].stripeCount1.Line5", screens[15]);
                Assert.Contains("selector1  LoopingSelector  (4)", screens[16]);
                Assert.Contains("list[0].stripeCount2.Line5  Path  |", screens[20]);
                Assert.Contains("list[0].stripeCount3.Line2  Path  |", screens[20]);
                Assert.DoesNotContain("list[0].stripeCount3.Line3", screens[20]);
                Assert.Contains("<Name>Pils</Name>\n      <Count>12</Count>", phone.File("AppConfig.xml"));
                Assert.Contains("<Name>Stout</Name>\n      <Count>1</Count>", phone.File("AppConfig.xml"));
                Assert.DoesNotContain("Ale", phone.File("AppConfig.xml"));

                // The context menu's clear sets Stout to 0, and its delete removes Pils.
                screens = phone.Run("press coaster", "menu list[1] clear", "menu list[0] delete", "back").Split("\n> ");
                Assert.Contains("list[0].stripeCount3.Line2  Path  |", screens[1]);
                Assert.DoesNotContain("Pils", phone.File("AppConfig.xml"));
                Assert.Contains("<Name>Stout</Name>\n      <Count>0</Count>", phone.File("AppConfig.xml"));

                // Cancelled clear and delete prompts change nothing. The ok answers first remove
                // the tally lines and then the drink.
                screens = phone.Run("press coaster", "tap list[0]", "press clear", "cancel", "press clear", "ok", "press delete", "cancel", "press delete", "ok").Split("\n> ");
                Assert.Contains("list[0].stripeCount1.Line1", screens[3]);
                Assert.DoesNotContain("list[0].stripeCount1.Line1", screens[4]);
                Assert.Contains("list[0].drink", screens[5]);
                Assert.DoesNotContain("list[0]", screens[6]);
            }
        }
    
        [Fact]
        public void J14_LeaveAndComeBack()
        {
            using (var phone = new Phone())
            {
                phone.Write("Whisky.xml", Items(Talisker));
                // Deactivating is expected to write the coaster count to AppConfig.xml: 2, after
                // one add and one tap.
                string[] screens = phone.Run(
                    "press coaster", "press add", "type CoasterItem Pils", "tap OKImage", "tap list[0]", "deactivate").Split("\n> ");
                Assert.Contains("<Name>Pils</Name>\n      <Count>2</Count>", phone.File("AppConfig.xml"));

                // Unsaved edits must outlast deactivate, activate and tombstone. Screens 7 and 9
                // match from their == header on. Screen 10, after the tombstone, is still the edit
                // page in edit mode with the typed name, and 11 keeps Age 25. Saving, then a
                // tombstone on the item page before consume one, must still store the name, the
                // age and a stock of 0.
                screens = phone.Run(
                    "tap Whisky", "tap listbox[0]", "press edit", "swipe pcCollection Addon", "type Whisky.Age 25", "swipe pcCollection Detail", "type itemView.Name Talisker 25",
                    "deactivate", "activate", "tombstone", "swipe pcCollection Addon", "press save", "back", "tap listbox[0]", "tombstone", "press consume one").Split("\n> ");
                Assert.Equal(screens[7].Substring(screens[7].IndexOf("==")), screens[9].Substring(screens[9].IndexOf("==")));
                Assert.Contains("== EditPage /EditPage.xaml", screens[10]);
                Assert.Contains("itemView.Name  TextBox  \"Talisker 25\"", screens[10]);
                Assert.Contains("itemView.Origin  TextBox  \"Skye\"", screens[10]);
                Assert.Contains("[app bar] edit (disabled); save; cancel;", screens[10]);
                Assert.Contains("Whisky.Age  TextBox  \"25\"", screens[11]);
                Assert.Contains("PageTitle  TextBlock  \"Whisky\"", screens[13]);
                Assert.Contains("listbox[0].btItemName  TextBlock  \"Talisker 25\"", screens[13]);
                string whisky = phone.File("Whisky.xml");
                Assert.Contains("<Name>Talisker 25</Name>", whisky);
                Assert.Contains("<Age>25</Age>", whisky);
                Assert.Contains("<InStock>0</InStock>", whisky);
            }
        }

        [Fact]
        public void J15_About()
        {
            using (var phone = new Phone { AllowErrors = true })
            {
                // image2 lies on the about pivot, so tapping it from the first pivot fails. After
                // the swipe, the same tap is expected to print a browser line.
                string[] screens = phone.Run("press config", "tap image2", "swipe pcCollection about", "tap image2").Split("\n> ");
                Assert.Contains("[error] image2 is not shown", screens[2]);
                Assert.DoesNotContain("[browser]", screens[2]);
                Assert.Contains("[browser] http://blog.example/", screens[4]);
            }
        }
    }
}
