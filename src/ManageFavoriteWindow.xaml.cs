/*
 * Dialog that shows a favorite's title in an editable text box and reports through DialogResult
 * whether the user chose update or cancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telbeno.Zalsatia.ResearchBrowser
{
    /// <summary>
    /// Interaction logic for ManageFavoriteWindow.xaml
    /// </summary>
    public partial class ManageFavoriteWindow : Window
    {       
        public ManageFavoriteWindow()
        {
            InitializeComponent();
        }

        public ManageFavoriteWindow(Favorite SelectedFav)
        {
            InitializeComponent();           
            // SelectedFav must not be null, because its Title is read at once.
            RenameTextBox.Text = SelectedFav.Title;
        }

        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult closes it, and ShowDialog
            // returns this value.
            DialogResult = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

    }
}
