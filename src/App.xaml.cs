using System.Windows;

namespace MediumT
{
    public partial class App : Application
    {
    }
}
