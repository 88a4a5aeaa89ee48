using System.Windows;

namespace ADlive
{
    public partial class App : Application
    {
    }
}
