using System.Windows;

namespace SerialCom
{
    public partial class App : Application
    {
    }
}
