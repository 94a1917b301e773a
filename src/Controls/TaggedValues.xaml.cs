namespace PRIVATO.Connoisseur.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    using PRIVATO.Connoisseur.ViewModels;

    /// <summary>
    /// Control für die Anzeige einer Sammlung von Tags (Simsen-Tool)
    /// </summary>
    public partial class TaggedValues : UserControl
    {
        public TaggedValues()
        {
            this.InitializeComponent();
        }
    }
}
