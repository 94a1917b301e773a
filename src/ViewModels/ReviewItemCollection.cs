/*
 * An observable list of review items that loads from and saves to one XML file per collection
 * through the XML helper. It also supplies the distinct category and subcategory names found among
 * its items. When a debugger is attached and a missing file is named Other.xml, Read first writes
 * a one-item sample to that file.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Connoisseur;
using PRIVATO.Connoisseur.Data;

namespace PRIVATO.Connoisseur.ViewModels
{
    public class ReviewItemCollection : ObservableCollection<ReviewItem>
    {
        /// <summary>
        /// Kept between reads. Each get adds names not yet present and never removes any, so a
        /// category stays listed after its last item is gone.
        /// </summary>
        ObservableCollection<string> categories = new ObservableCollection<string>();
        public ObservableCollection<string> Categories
        {
            get
            {
                foreach (ReviewItem n in Items)
                {
                    if (!categories.Contains(n.Category))
                        categories.Add(n.Category);
                }
                return categories;
            }
        }

        ObservableCollection<string> subcategories = new ObservableCollection<string>();
        public ObservableCollection<string> Subcategories
        {
            get
            {
                foreach (ReviewItem n in Items)
                {
                    if (!subcategories.Contains(n.Subcategory))
                        subcategories.Add(n.Subcategory);
                }
                return subcategories;
            }
        }

        public static ReviewItemCollection Read(Collections collection)
        {
            // The file name comes from formatting the resource pattern with the collection value.
            string file = string.Format(Resources.CollectionFile, collection);
            if (Debugger.IsAttached && !App.Store.FileExists(file) && file.Equals("Other.xml"))
            {
                ReviewItemCollection fc = new ReviewItemCollection();
                ReviewItem reviewItem = new ReviewItem(collection);
                reviewItem.Name = "Foil Premium";
                reviewItem.Origin = "Austria";
                reviewItem.Category = "Road bike";
                reviewItem.Subcategory = "EXAMPLEDATA";
                reviewItem.Manufacturer = "Scott";
                Review r = new Review();
                r.Date = DateTime.Now;
                r.Rating = 5;
                r.Note = "Premium mix of Di2 components hung on the HMX FOIL frame";
                reviewItem.Reviews.Add(r);
                fc.Items.Add(reviewItem);
                fc.Save(file);
            }

            // The result is always read back from the file, so the sample comes back exactly as it
            // was stored.
            return XML.Read<ReviewItemCollection>(file);
        }

        public void Save(string file)
        {
            XML.Save(file, this);
        }
    }
}
