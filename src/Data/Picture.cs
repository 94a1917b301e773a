/*
 * Pairs an isolated-storage file name with a lazily decoded BitmapImage. Image reads the file
 * through LoadImage on first access and keeps the result, and Filename's setter drops it so the
 * next read decodes the new file. Change notifications for both Filename and Image let bindings
 * refresh when the name changes.
 */
namespace PRIVATO.Connoisseur.Data
{
    using System.ComponentModel;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using global::Connoisseur;

    /// <summary>
    /// Image file name plus a decoded image that is loaded on first read of Image and cached until
    /// Filename changes.
    /// </summary>
    public class Picture : INotifyPropertyChanged
    {
        private string filename;
        private ImageSource source;

        public Picture()
        {
        }

        public Picture(string fileName)
        {
            this.filename = fileName;
        }

        public string Filename
        {
            get { return this.filename; }
            set
            {
                // Clearing the cache and raising Image as well as Filename is what makes bound
                // image controls fetch the new picture.
                this.filename = value;
                this.source = null;
                this.OnPropertyChanged("Filename");
                this.OnPropertyChanged("Image");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ImageSource Image
        {
            get
            {
                if (string.IsNullOrEmpty(this.filename))
                {
                    return null;
                }

                // A missing file leaves source null, so every later read checks storage again
                // until the file exists.
                if (this.source == null)
                {
                    this.source = this.LoadImage();
                }

                return this.source;
            }
        }

        public ImageSource LoadImage()
        {
            // Returns null when the file is absent. Otherwise the whole file is copied into memory
            // and decoded from a MemoryStream, so the storage stream is closed by the time this
            // returns.
            if (App.Store.FileExists(this.filename))
            {
                using (var fs = App.Store.OpenFile(this.filename, FileMode.Open))
                {
                    var buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, (int)fs.Length);
                    using (var memstr = new MemoryStream(buffer))
                    {
                        var bi = new BitmapImage();
                        bi.SetSource(memstr);
                        return bi;
                    }
                }
            }

            return null;
        }
    }
}
