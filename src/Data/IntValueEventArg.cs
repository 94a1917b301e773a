/*
 * Carries one mutable integer from an event raiser to its handlers.
 */
using System;

namespace PRIVATO.Connoisseur.Data
{
    public class IntValueEventArg :EventArgs
    {
        #region Member

        private int value;

        public int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
        

        #endregion

        public IntValueEventArg()
            : base()
        { }

        /// <summary>
        /// Chains to the parameterless constructor and then stores the value, so the bare form
        /// leaves Value at 0.
        /// </summary>
        public IntValueEventArg(int value)
            : this()
        {
            this.value = value;
        }
    }
}
