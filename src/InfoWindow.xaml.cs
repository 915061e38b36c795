using System;
using System.Windows;

namespace SerialCom
{
    public partial class InfoWindow : Window
    {
        // In: the caller's value. Out: the typed entry, or null.
        public string getVers;

        public InfoWindow()
        {
            InitializeComponent();
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            getVers = pwd_Box.Password;
            DialogResult = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The caller reads getVers with Convert.ToUInt16: leave it a number that fits, or
            // null (read as 0) when the dialog was closed without OK or the entry is no such number.
            if (DialogResult != true || !ushort.TryParse(getVers, out _))
            {
                getVers = null;
            }
        }
    }
}
