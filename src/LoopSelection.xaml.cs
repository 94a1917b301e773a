/*
 * Two-digit picker page with a tens and a units looping selector, each 0–9, giving a count from 0
 * to 99. The count arrives as the cntValue query parameter. On OK it is stored in the static count
 * and reported through App.OnLoopSelectionChanged before the page navigates back.
 */
namespace PRIVATO.Connoisseur
{
    using System;
    using System.Windows.Navigation;

    using global::Connoisseur;
    using PRIVATO.Connoisseur.Data;
    using Microsoft.Phone.Controls;

    public partial class LoopSelection : PhoneApplicationPage
    {
        /// <summary>
        /// Static, so Count keeps the last value across page instances.
        /// </summary>
        private static int cnt;

        public LoopSelection()
        {
            this.InitializeComponent();
            this.selector1.DataSource = new IntLoopingDataSource { MinValue = 0, MaxValue = 9, SelectedItem = 1 };
            this.selector10.DataSource = new IntLoopingDataSource { MinValue = 0, MaxValue = 9, SelectedItem = 0 };
        }

        public static int Count
        {
            get { return cnt; }
            set { cnt = value; }
        }

        private void ApplicationBarIconButton_Ok(object sender, EventArgs e)
        {
            try
            {
                // Tens 4 and units 2 give 4 * 10 + 2 = 42. Exceptions are swallowed so the page
                // still goes back.
                cnt = (int)this.selector10.DataSource.SelectedItem * 10 + (int)this.selector1.DataSource.SelectedItem;
                App.OnLoopSelectionChanged(this, cnt);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            
            this.NavigationService.GoBack();
        }

        private void ApplicationBarIconButton_Cancel(object sender, EventArgs e)
        {
            this.NavigationService.GoBack();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            string iC = string.Empty;

            // Without cntValue the page returns at once. An unparsable value leaves cnt at 0, and
            // 37 splits into units 7 and tens 3.
            if (this.NavigationContext.QueryString.TryGetValue("cntValue", out iC))
            {
                int.TryParse(iC, out cnt);
                this.selector1.DataSource.SelectedItem = cnt % 10;
                this.selector10.DataSource.SelectedItem = cnt / 10;
            }
            else
            {
                this.NavigationService.GoBack();
            }
        }
    }
}
