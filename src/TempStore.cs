/*
 * Saves and restores view-model state in IsolatedStorageSettings.ApplicationSettings under fixed
 * keys. Deactivate writes the collection, the edited item, that item's ExtensionData under its own
 * key, the item list and the selected item's Id. Activate reads them back in order, resolves the
 * selection by Id within the restored list, and reattaches ExtensionData after the edited item is
 * restored. Both methods swallow every exception.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Data;
using Connoisseur;

namespace PRIVATO.Connoisseur
{
    public class TempStore
    {

        static IsolatedStorageSettings Settings
            =
            IsolatedStorageSettings.ApplicationSettings;

        public const string SelectedReviewItemID = "SelectedReviewItemID";
        public const string CollectionName = "CollectionName";
        public const string EditReviewItem = "EditReviewItem";
        public const string ExtensionData = "ExtensionData";
        public const string ItemList = "ItemList";

        public static void Activate()
        {
            try
            {
                if (Settings.Contains(TempStore.CollectionName))
                {
                    App.ViewModel.Collection =
                            (Collections)Settings[TempStore.CollectionName];
                    
                }


                // The indexer throws when ItemList is absent; control then jumps to the catch and
                // the Loaded flags below stay unset.
                App.ViewModel.Items =
                        Settings[TempStore.ItemList] as ReviewItemCollection;


                // Cleared first so a missing or unmatched Id leaves no stale selection.
                App.ViewModel.SelectedReviewItem = null;
                if (Settings.Contains(TempStore.SelectedReviewItemID))
                {
                    object id = Settings[TempStore.SelectedReviewItemID];
                    if (!object.Equals(id, null))
                    {
                        // Compares Ids with Equals on the stored object; when no item matches,
                        // FirstOrDefault gives null.
                        App.ViewModel.SelectedReviewItem = App.ViewModel.Items.FirstOrDefault(item => item.Id.Equals(id));
                    }
                }

                if (Settings.Contains(TempStore.EditReviewItem))
                {
                    EditReviewItem item =
                            Settings[TempStore.EditReviewItem] as EditReviewItem;

                    if (!object.Equals(item, null))
                    {
                        App.ViewModel.EditReviewItem = item;

                        if (!object.Equals(App.ViewModel.EditReviewItem, null)
                                && !object.Equals(App.ViewModel.EditReviewItem.ReviewItem, null))
                        {
                            // Written under the separate ExtensionData key by Deactivate and set
                            // back onto the restored item here.
                            App.ViewModel.EditReviewItem.ReviewItem.ExtensionData =
                                    Settings[TempStore.ExtensionData];
                        }
                    }
                }
                // Reached only when no earlier step threw.
                App.ViewModel.Loaded = true;
                App.ViewModel.LoaderReady = true;

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }







        public static void Deactivate()
        {
            try
            {
                SaveSetting(TempStore.CollectionName,
                        App.ViewModel.Collection);

                // A null edit item is stored as null, so Activate's type check skips it.
                SaveSetting(TempStore.EditReviewItem,
                        App.ViewModel.EditReviewItem);

                if (!object.Equals(App.ViewModel.EditReviewItem, null)
                        && !object.Equals(App.ViewModel.EditReviewItem.ReviewItem, null))
                {
                    SaveSetting(TempStore.ExtensionData,
                            App.ViewModel.EditReviewItem.ReviewItem.ExtensionData);
                }
              
                SaveSetting(TempStore.ItemList, App.ViewModel.Items);
        

                if (!object.Equals(App.ViewModel.SelectedReviewItem, null))
                {
                    SaveSetting(TempStore.SelectedReviewItemID,
                            App.ViewModel.SelectedReviewItem.Id);
                }
                else
                {
                    // Removing the key keeps Activate from selecting an item saved in an earlier
                    // session.
                    Settings.Remove(TempStore.SelectedReviewItemID);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Add is used only for new keys and the indexer replaces an existing one, so each key
        /// holds just its latest value.
        /// </summary>
        private static void SaveSetting(string name, object value)
        {
            if (Settings.Contains(name))
            {
                Settings[name] = value;
            }
            else
            {
                Settings.Add(name, value);
            }
        }
    }
}
