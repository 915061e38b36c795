using System.Windows;

namespace SerialComWindow
{
    public partial class SaveModWindow : Window
    {
        // "new" or "old" after a button; null when the dialog is closed otherwise.
        public string mode;

        public SaveModWindow()
        {
            InitializeComponent();
        }

        private void btn_New_Click(object sender, RoutedEventArgs e)
        {
            mode = "new";
            Close();
        }

        private void btn_Old_Click(object sender, RoutedEventArgs e)
        {
            mode = "old";
            Close();
        }
    }
}
