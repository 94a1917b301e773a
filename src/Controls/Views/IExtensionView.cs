namespace PRIVATO.Connoisseur.Controls.Views
{
    /// <summary>
    /// That interface is used for all view that are to use as extension views. It defines
    /// the IsEditable and DataContext property. 
    /// </summary>
    public interface IExtensionView
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value if view is editable
        /// </summary>
        bool IsEditable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the actual view data context
        /// </summary>
        object DataContext
        {
            // A FrameworkElement implementing this satisfies DataContext with its inherited
            // property.
            get;
            set;
        }

        #endregion
    }
}
