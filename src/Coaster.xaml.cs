/*
 * Keeps a list of drink names with counts. It loads them from the shared Settings.Coaster list
 * into CoasterListItem controls, and SaveCoaster writes them back whenever the page is left or the
 * app is deactivated. New names come from a popup text box. A count is changed by navigating to
 * LoopSelection.xaml, which sends the picked value back through the static
 * App.LoopSelectionChanged event; the page applies it to the item held in editing. The page
 * subscribes to two static App events in its constructor and removes them only when it is left by
 * Back navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using PRIVATO.Connoisseur;
using Connoisseur;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Data;

using PRIVATO.Connoisseur.Controls;

namespace PRIVATO.Connoisseur
{
    public partial class Coaster : PhoneApplicationPage
    {
        /// <summary>
        /// Item whose Edit was raised last; it stays set after a value comes back, so any later
        /// LoopSelectionChanged also goes to this item.
        /// </summary>
        CoasterListItem editing = null;

        public Coaster()
        {
            InitializeComponent();

            // Settings must already have been read by ResetSettings on launch or activation; the
            // list shows drinks in their stored order.
            foreach (var c in global::Connoisseur.App.Settings.Coaster)
            {
                AddCoasterItem(c.Name, c.Count);
            }

            // These static events keep a reference to this page until OnNavigatedFrom removes them
            // on Back navigation.
            App.LoopSelectionChanged += new EventHandler<IntValueEventArg>(App_LoopSelectionChanged);
            App.Deactivated += new EventHandler(App_Deactivated);
        }

        void App_Deactivated(object sender, EventArgs e)
        {
            SaveCoaster();
        }

        #region Events
        private void Add_ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Disabling the page while the popup is open blocks the list beneath it; every close
            // path in GestureListener_Tap and CoasterItem_KeyDown re-enables it and shows the
            // application bar again.
            IsEnabled = false;
            myPopUp.IsOpen = true;
            PopUpGrid.Width = Application.Current.RootVisual.RenderSize.Width;
            PopUpGrid.Height = Application.Current.RootVisual.RenderSize.Height;
            CoasterItem.Focus();
            this.ApplicationBar.IsVisible = false;
        }

        private void AddNew(string name)
        {
            // Null or empty text adds nothing, but whitespace-only text is still added with a
            // count of 1.
            if (!string.IsNullOrEmpty(name))
            {
                AddCoasterItem(name, 1);
                // The drink is also added to Settings here, though SaveCoaster rebuilds that list
                // from the controls anyway.
                global::Connoisseur.App.Settings.Coaster.Add(new Drink(name, 1));
            }
        }

        private void AddCoasterItem(string name, int value)
        {
            CoasterListItem item = new CoasterListItem();
            item.Drink = name;
            item.Count = value;
            item.Width = 400;
            item.Edit += new EventHandler(coasterListItem_Edit);
            item.Delete += new EventHandler(coasterListItem_Delete);
            list.Items.Add(item);
        }

        private void coasterListItem_Delete(object sender, EventArgs e)
        {
            // Only the control is removed; the drink leaves Settings at the next SaveCoaster,
            // which copies just what remains in the list.
            list.Items.Remove(sender);
        }

        private void coasterListItem_Edit(object sender, EventArgs e)
        {

            CoasterListItem item = sender as CoasterListItem;
            if (!object.Equals(item, null))
            {
                editing = item;
                // Passes the current count in the query, so an item with a count of 3 navigates to
                // /LoopSelection.xaml?cntValue=3.
                this.NavigationService.Navigate(new Uri(string.Format("/LoopSelection.xaml?cntValue={0}", item.Count), UriKind.Relative));
            }
        }

        private void App_LoopSelectionChanged(object sender, IntValueEventArg e)
        {
            if (!object.Equals(editing, null))
            {
                editing.Count = e.Value;
            }
        }

        private void Close_ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            this.NavigationService.GoBack();
        }

        private void SaveCoaster()
        {
            // Clearing first and then re-adding from the controls makes Settings mirror the list
            // exactly, including its order, deletions and edited counts.
            global::Connoisseur.App.Settings.Coaster.Clear();

            foreach (CoasterListItem item in list.Items)
            {
                if (!object.Equals(item, null))
                {
                    global::Connoisseur.App.Settings.Coaster.Add(new Drink(item.Drink, item.Count));
                }
            }

            global::Connoisseur.App.Settings.Save();
        }

        private void DeleteCoaster_ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Delete all items?", "Coaster", MessageBoxButton.OKCancel).Equals(MessageBoxResult.OK))
            {
                // Unlike the clear command, this also empties Settings immediately.
                list.Items.Clear();
                global::Connoisseur.App.Settings.Coaster.Clear();
            }
        }

        private void ClearCoaster_ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Clear all items?", "Coaster", MessageBoxButton.OKCancel).Equals(MessageBoxResult.OK))
            {
                // Items are copied into a list before their counts change; names stay, only counts
                // go to zero, and the zeros are stored at the next save.
                List<CoasterListItem> items = (from i in list.Items.OfType<CoasterListItem>() where !object.Equals(i, null) select i).ToList<CoasterListItem>();

                foreach (CoasterListItem item in items)
                {
                    item.Count = 0;
                }
            }
        }


        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Runs on every departure, including the trip to LoopSelection, so a count edited
            // there is stored at the following departure.
            SaveCoaster();
        }

        /// <summary>
        /// Going back closes the page, and a closed page leaves the static App events.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (e.NavigationMode.Equals(System.Windows.Navigation.NavigationMode.Back))
            {
                App.LoopSelectionChanged -= new EventHandler<IntValueEventArg>(App_LoopSelectionChanged);
                App.Deactivated -= new EventHandler(App_Deactivated);
            }
            base.OnNavigatedFrom(e);
        }

        private void GestureListener_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // A tap on either the image or its surrounding border counts as the same button.
            if (e.OriginalSource.Equals(OKImage) || e.OriginalSource.Equals(OKBorder))
            {
                IsEnabled = true;
                myPopUp.IsOpen = false;
                
                AddNew(CoasterItem.Text);
                CoasterItem.Text = string.Empty;
                this.ApplicationBar.IsVisible = true;
            }
            else if (e.OriginalSource.Equals(CancelImage) || e.OriginalSource.Equals(CancelBorder))
            {
                IsEnabled = true;
                myPopUp.IsOpen = false;
                CoasterItem.Text = string.Empty;
                this.ApplicationBar.IsVisible = true;
            }
        }

        private void CoasterItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter closes the popup and adds the name just as the OK tap does.
            if (e.Key.Equals(Key.Enter))
            {
                IsEnabled = true;
                myPopUp.IsOpen = false;
                AddNew(CoasterItem.Text);
                CoasterItem.Text = string.Empty;
                this.ApplicationBar.IsVisible = true;
            }
        }
        #endregion
    }
}
