/*
 * Builds the about page: the constructor labels the second application bar button from localized
 * resources and starts an intro animation, the contact button opens a prefilled feedback e-mail
 * only after the user confirms a dialog, and the rate button opens the store review page.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;


namespace ConnectionTile
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = AppResources.appBarRate;

            AnimationAbout.Begin();
        }

        private void appbarContact_Click(object sender, EventArgs e)
        {
            MessageBoxResult Messageresult = MessageBox.Show(AppResources.messageFeedback, AppResources.messageFeedbackHeader, MessageBoxButton.OKCancel);
            // Cancelling the dialog closes it without composing anything.
            if (Messageresult == MessageBoxResult.OK)
            {
                EmailComposeTask emailComposeTask = new EmailComposeTask();
                emailComposeTask.To = "feedback@app-maker.example";
                emailComposeTask.Subject = "Connection Tiles Feedback";
                emailComposeTask.Show();
            }
        }

        private void appBarRate_Click(object sender, EventArgs e)
        {
            MarketplaceReviewTask MarketplaceReviewTask = new MarketplaceReviewTask();
            MarketplaceReviewTask.Show();
        }

    }
}
