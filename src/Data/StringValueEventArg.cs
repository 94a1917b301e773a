/*
 * Carries a mutable string value together with the read-only name of the source it came from.
 */
using System;

namespace PRIVATO.Connoisseur.Data
{
    public class StringValueEventArg : EventArgs
    {
        #region Member

        private string value;
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        private string originalSourceName;
        public string OriginalSourceName
        {
            get { return this.originalSourceName; }           
        }
               

        #endregion

        public StringValueEventArg()
            : base()
        { }

        /// <summary>
        /// OriginalSourceName can only be set here; the parameterless constructor leaves both it
        /// and Value null.
        /// </summary>
        public StringValueEventArg(string value, string originalsource)
            : this()
        {
            this.originalSourceName = originalsource;
            this.value = value;
        }
    }
}
