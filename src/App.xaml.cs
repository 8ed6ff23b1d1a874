using System.Windows;

namespace ValnoRo
{
    public partial class App : Application
    {
    }
}
