/*
 * Static helpers that store and load objects as XML files in the app's isolated storage using
 * XmlSerializer.
 */
namespace PRIVATO.Connoisseur.Data
{
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Xml.Serialization;

    using global::Connoisseur;

    public class XML
    {
        public static T Read<T>(string file) where T : new()
        {
            if (App.Store.FileExists(file))
            {
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    using (IsolatedStorageFileStream oFileStream = App.Store.OpenFile(file, FileMode.OpenOrCreate))
                    {
                        return (T)xs.Deserialize(oFileStream);
                    }
                }
                catch
                {
                }
            }

            // Fallback for a missing file or any read or deserialization error. Value types get
            // default(T), for example 0 for int, and reference types get a fresh new T() rather
            // than null.
            return default(T) != null ? default(T) : new T();
        }

        public static void Save(string file, object obj)
        {
            using (IsolatedStorageFileStream oFileStream = App.Store.OpenFile(file, FileMode.OpenOrCreate))
            {
                // Truncating first stops a shorter document from leaving the old file's trailing
                // bytes behind.
                oFileStream.SetLength(0);
                XmlSerializer xs = new XmlSerializer(obj.GetType());
                xs.Serialize(oFileStream, obj);
            }
        }
    }
}
