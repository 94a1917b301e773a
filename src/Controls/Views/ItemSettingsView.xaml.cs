/*
 * Wraps a SmallItemView shown dimmed and passes that view's ChangeBindings requests up to its own
 * subscribers, after recording in the shared view model which source asked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PRIVATO.Connoisseur;
using Connoisseur;
using PRIVATO.Connoisseur.Data;
using Microsoft.Phone.Controls;
using PRIVATO.Connoisseur.ViewModels;

namespace PRIVATO.Connoisseur.Controls.Views
{
	public partial class ItemSettingsView : UserControl
	{
		public ItemSettingsView()
		{
			this.InitializeComponent();

            try
            {
                // The hookup and dimming happen only at run time, not in the design tool.
                if (!DesignerProperties.IsInDesignTool)
                {
                    this.SmallItemView.ChangeBindings += new EventHandler<StringValueEventArg>(SmallItemView_ChangeBindings);
                    this.SmallItemView.btItemName.Opacity = 0.5;
                    this.SmallItemView.ratingControl.Opacity = 0.5;
                }
            }
            catch (Exception)
            {
                throw;
            }
		}

        void SmallItemView_ChangeBindings(object sender, StringValueEventArg e)
        {
            // This is stored before parents are notified, so a ChangeBindings handler can read
            // ViewModel.ChangeBindingFor; the same args are passed on with this view as the
            // sender.
            global::Connoisseur.App.ViewModel.ChangeBindingFor = e.OriginalSourceName;
            //notify parent of click
            if (!object.Equals(ChangeBindings, null))
            {
                ChangeBindings(this, e);
            }
        }

        public event EventHandler<StringValueEventArg> ChangeBindings;

        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
        }

	}
}
