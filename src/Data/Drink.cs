/*
 * Holds a drink's name and a count as a plain mutable data object.
 */
namespace PRIVATO.Connoisseur.Data
{
    public class Drink
    {
        #region Members

        private string name;
        private int count;

        #endregion

        #region public Properties

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public int Count
        {
            get { return this.count; }
            set { this.count = value; }
        }   
         
        #endregion


        public Drink(string name, int count)
        {
            this.name = name;
            this.count = count;
        }

        /// <summary>
        /// The parameterless form leaves Name null and Count 0 until the properties are set.
        /// </summary>
        public Drink()
            : base()
        { }
    }
}
