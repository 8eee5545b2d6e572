/*
 * Stores the first command-line argument, if there is one, as the file for the launcher window to
 * open.
 */
using ArtisanStarter;
using System.Windows;

namespace SelviLin
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length > 0)
            {
                // Any further arguments are ignored.
                StartingValues.FileToOpenPath = e.Args[0];
            }
        }
    }
}
