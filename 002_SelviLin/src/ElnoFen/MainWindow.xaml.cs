/*
 * Runs a launcher window that finds which supported host versions are installed by reading each
 * version's ExePath from the 64-bit local-machine registry. It lists those versions in
 * ComboBoxVersion with the last-used choice preselected, and starts the chosen executable with
 * arguments built from StartingValues.FileToOpenPath. When a file path was passed in,
 * MainWindow_Loaded launches the saved version at once and closes the window three seconds later.
 * Otherwise a 15-second DispatcherTimer launches the selected version on its first tick and closes
 * the window on its second. Changing the selection or opening the diagnosis prompts stops that
 * timer, and the selection is kept in Settings.Default.UltimaVersion for the next run.
 */
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.Windows.Threading;
using System;
using Microsoft.Win32;
using SelviLin.Properties;
using System.Windows.Controls;
using System.Reflection;
using System.Net;
using ArtisanStarter;

namespace ElnoFen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Builds the version list in ascending order 7, 8, 9 and adds only versions whose registry
        /// entry exists, so an item's index does not match its version when a version is missing.
        /// </summary>
        public MainWindow()
        {
            // Must run first: it creates the named controls used below and applies the MinWidth
            // and MinHeight that AdjustWindowSizeToScreen clamps to.
            InitializeComponent();

            // Adjust the window size based on screen dimensions.
            AdjustWindowSizeToScreen();

            // Timer duration in seconds
            _time = 5;

            // Get the file version from the assembly
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            // FileVersion is read from the executing assembly's file on disk, so the label shows
            // the launcher's own version resource.
            labelVersion.Content = "Version " + version;

            // Get the current version of Rhino from settings
            var Ultima_Version = Settings.Default.UltimaVersion;

            // The out path is not used here; the check only decides whether an item is offered.
            if (IsRhino7(out string rhinoPath7))
            {
                // Add items to the ComboBox
                ComboBoxItem comboBoxItem7 = new ();

                // Only one branch can match any stored value, so at most one item is marked
                // selected.
                if (Ultima_Version == "7")
                {
                    comboBoxItem7.IsSelected = true;
                }
                comboBoxItem7.Tag = "7";
                comboBoxItem7.Content = "TorteLor 7.1 for Rhino 7";
                ComboBoxVersion.Items.Add(comboBoxItem7);
            }

            if (IsRhino8(out string rhinoPath8))
            {
                // Add items to the ComboBox
                ComboBoxItem comboBoxItem8 = new ();

                // Version 8 is also preselected when no version has been saved yet, as on a first
                // run.
                if (Ultima_Version == "8" || string.IsNullOrEmpty(Ultima_Version))
                {
                    comboBoxItem8.IsSelected = true;
                }

                // Tag holds the bare version number that StartRhino and
                // ComboBoxVersion_OnSelectionChanged read back; Content is only the visible text.
                comboBoxItem8.Tag = "8";
                comboBoxItem8.Content = "TorteLor 7.1 for Rhino 8";
                ComboBoxVersion.Items.Add(comboBoxItem8);
            }

            if (IsRhino9(out string rhinoPath9))
            {
                // Add items to the ComboBox
                ComboBoxItem comboBoxItem9 = new ();

                if (Ultima_Version == "9")
                {
                    comboBoxItem9.IsSelected = true;
                }
                comboBoxItem9.Tag = "9";
                comboBoxItem9.Content = "TorteLor 7.1 for Rhino 9";
                ComboBoxVersion.Items.Add(comboBoxItem9);
            }

            // If nothing was selected by user, select the last item
            if (ComboBoxVersion.SelectedIndex < 0 && ComboBoxVersion.Items.Count > 0)
            {
                // Example: the saved value is "7" but only 8 and 9 are installed, so no item
                // matched; index 1 is chosen, which is the highest installed version because items
                // are added in ascending order.
                ComboBoxVersion.SelectedIndex = ComboBoxVersion.Items.Count - 1;
            }

            // Launching and the auto-start timer wait until the window has loaded, so the window
            // and the list are shown before anything starts.
            this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Sizes the window to fit within the screen, preserving the window
        /// proportions (1043 x 680). Smaller or scaled displays shrink it down
        /// instead of producing a scrollable window. The WPF MinWidth/MinHeight
        /// values keep the window within the content's minimum usable size.
        /// </summary>
        private void AdjustWindowSizeToScreen()
        {
            // WorkArea leaves out the taskbar, so the window is sized against the usable desktop
            // area.
            Rect workArea = System.Windows.SystemParameters.WorkArea;

            // Shrink to fit vertically (up to 76% of the screen height)
            double height = Math.Min(workArea.Height * 0.76, 900);
            // Width follows from height at the fixed 1043:680 ratio, about 1.534. Example: a 1920
            // x 1040 work area gives height min(790.4, 900) = 790.4 and width about 1212.3, inside
            // the 1766.4 limit.
            double width = height * (1043d / 680d);

            // ...and horizontally (up to 92% of the screen width)
            double widthLimit = workArea.Width * 0.92;
            if (width > widthLimit)
            {
                width = widthLimit;
                // When the window is too wide, width is capped and height is recomputed to keep
                // the ratio. Example: a 1280 x 1400 work area gives height 900 and width about
                // 1380.5, which is over 1177.6, so width becomes 1177.6 and height about 767.8.
                height = width / (1043d / 680d);
            }

            // Never smaller than the content's minimum usable size
            width = Math.Max(width, MinWidth);
            // Each side is clamped on its own, so the ratio is not kept when either minimum wins.
            height = Math.Max(height, MinHeight);

            Width = width;
            Height = height;
        }

        /// <summary>
        /// Holds the argument string last passed to Process.Start; each RunOnRhinoX call rebuilds
        /// it.
        /// </summary>
        private string _arguments;
        /// <summary>
        /// The constructor sets this to 5; the timers below set their intervals separately.
        /// </summary>
        readonly double _time;
        /// <summary>
        /// Null until MainWindow_Loaded runs; the selection and diagnosis handlers check for null
        /// before using it.
        /// </summary>
        private DispatcherTimer _timer;
        private bool _isRhinoStarting;
        /// <summary>
        /// Counts ticks of _timer: the first starts the host and the second closes the window. It
        /// is never reset, so a restarted timer continues from its count.
        /// </summary>
        private int _tickCount = 0;

        /// <summary>
        /// Builds the Rhino command-line arguments for the file being opened,
        /// or the default arguments when no file was passed to the launcher.
        ///
        /// .raelement library files are opened through an Artisan command
        /// instead of the plain Rhino "open".
        /// </summary>
        private static string BuildRhinoArguments()
        {
            // Double quotes are removed because the results below add their own quotes around the
            // path; a null path stays null through ?. and takes the default branch.
            var filePath = StartingValues.FileToOpenPath?.Replace("\"", string.Empty);

            if (string.IsNullOrEmpty(filePath))
            {
                // No file to open: start with the splash and scheme switches only.
                return "/nosplash /scheme=Artisan ";
            }

            // The comparison ignores case, so ".RAELEMENT" also matches.
            if (filePath.EndsWith(".raelement", StringComparison.OrdinalIgnoreCase))
            {
                // The path is wrapped in escaped quotes inside the quoted /runscript value, so
                // spaces stay within one script argument, and _Enter ends the command. Example:
                // for C:\My Lib\a.raelement the command line ends with
                // /runscript="-_ArtisanImportElementsByFile \"C:\My Lib\a.raelement\" _Enter".
                return $"/nosplash /scheme=Artisan " +
                       $"/runscript=\"-_ArtisanImportElementsByFile \\\"{filePath}\\\" _Enter\"";
            }

            // Any other file is passed as a quoted argument for the host to open.
            return $"/nosplash  /scheme=Artisan \"{filePath}\"";
        }

        /// <summary>
        /// The registry is read again at launch time, so a missing install shows a message instead
        /// of starting a process with an empty path.
        /// </summary>
        private void RunOnRhino7()
        {
            if (IsRhino7(out string rhinoPath))
            {
                // The started process inherits this working directory, so relative paths resolve
                // against the Desktop.
                System.IO.Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

                _arguments = BuildRhinoArguments();

                Process.Start(rhinoPath, _arguments);
            }
            else
            {
                MessageBox.Show("Rhino 7.0 is not installed", "Artisan");
            }
        }

        /// <summary>
        /// Same steps as RunOnRhino7, using the version 8 registry entry.
        /// </summary>
        private void RunOnRhino8()
        {
            if (IsRhino8(out string rhinoPath))
            {
                System.IO.Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

                _arguments = BuildRhinoArguments();

                Process.Start(rhinoPath, _arguments);
            }
            else
            {
                MessageBox.Show("Rhino 8.0 is not installed", "Artisan");
            }
        }

        /// <summary>
        /// Same steps as RunOnRhino7, using the version 9 registry entry.
        /// </summary>
        private void RunOnRhino9()
        {
            if (IsRhino9(out string rhinoPath))
            {
                System.IO.Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

                _arguments = BuildRhinoArguments();

                Process.Start(rhinoPath, _arguments);
            }
            else
            {
                MessageBox.Show("Rhino 9.0 is not installed", "Artisan");
            }
        }

        /// <summary>
        /// The body has no await, so it runs to the end on the UI thread.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the current directory to the desktop
            System.IO.Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            ButtonStart.Visibility = Visibility.Visible;

            // If a file path was passed to the launcher, open it in the last used version
            if (!string.IsNullOrEmpty(StartingValues.FileToOpenPath))
            {
                // RunOnRhinoX later replaces this with the output of BuildRhinoArguments, which
                // strips quotes and handles .raelement files.
                _arguments = $"/nosplash  /scheme=Artisan \"{StartingValues.FileToOpenPath}\"";

                var Ultima_Version = Settings.Default.UltimaVersion;

                // With no saved choice the fallback order is 8, then 9, then 7; if none is
                // installed the value stays empty and no case below matches.
                if (string.IsNullOrEmpty(Ultima_Version))
                {
                    // Fall back to an installed version
                    if (IsRhino8(out string rhinoPath))
                    {
                        Ultima_Version = "8";
                    }
                    else if (IsRhino9(out rhinoPath))
                    {
                        Ultima_Version = "9";
                    }
                    else if (IsRhino7(out rhinoPath))
                    {
                        Ultima_Version = "7";
                    }
                }

                // Each case checks the install again, so a saved version that is no longer
                // installed launches nothing here; the timer below then starts whatever the list
                // has selected.
                switch (Ultima_Version)
                {
                    case "7":
                        if (IsRhino7(out string rhinoPath7))
                        {
                            RunOnRhino7();
                            // The window closes three seconds after the launch, with its controls
                            // hidden in the meantime.
                            CloseAfter3Seconds();
                        }
                        break;
                    case "8":
                        if (IsRhino8(out string rhinoPath8))
                        {
                            RunOnRhino8();
                            CloseAfter3Seconds();
                        }
                        break;
                    case "9":
                        if (IsRhino9(out string rhinoPath9))
                        {
                            RunOnRhino9();
                            CloseAfter3Seconds();
                        }
                        break;
                }
            }

            // Create a timer that starts Rhino and then closes the window.
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(15)
            };
            // The timer is created even when a launch already happened above; its first tick is
            // due at 15 seconds, after the three-second close.
            _timer.Tick += TimerTick;
            _timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // With the 15-second interval, the first tick at about 15 s launches the selected
            // version and the second at about 30 s closes the window.
            _tickCount++;
            if (_tickCount == 1)
            {
                StartRhino();   
            }
            else if (_tickCount == 2)
            {
                // Close the window
                _timer.Stop();
                // Removing the handler after Stop means a later Start no longer calls it.
                _timer.Tick -= TimerTick;
                this.Close();
            }
        }

        /// <summary>
        /// True while the forward clip is the one playing.
        /// </summary>
        private bool isForward = true;
        
        /// <summary>
        /// Cycles the background video between the forward and reversed clip.
        /// Each clip is played from the start.
        /// </summary>
        private void BackgroundVideo_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Flipping isForward on each end makes the clips alternate: forward, reverse, forward,
            // and so on.
            if (isForward)
            {
                // Load and play the reverse version
                BackgroundVideo.Source = new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets/background_reverse.mp4"));
                isForward = false;
            }
            else
            {
                // Load and play the original version (which now comes after reverse)
                BackgroundVideo.Source = new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets/background.mp4"));
                isForward = true;
            }

            // After MediaEnded the element sits at the end, so playback is rewound and started
            // again for the new source.
            BackgroundVideo.Position = TimeSpan.Zero;
            BackgroundVideo.Play();
        }


        /// <summary>
        /// Opens the 64-bit registry view explicitly, so the same keys are read whether this
        /// process is 32-bit or 64-bit. A missing key leaves rhinoKey null, which ?. turns into a
        /// null value and a false result, with rhinoPath left empty.
        /// </summary>
        public bool IsRhino8(out string rhinoPath)
        {
            rhinoPath = string.Empty;

            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                       RegistryView.Registry64))
            using (RegistryKey rhinoKey = baseKey.OpenSubKey(
                       @"SOFTWARE\McNeel\Rhinoceros\8.0\Install"))
            {
                object regValue = rhinoKey?.GetValue("ExePath");
                if (regValue is null)
                {
                    return false;
                }

                rhinoPath = regValue.ToString();
                return true;
            }
        }

        /// <summary>
        /// Same lookup as IsRhino8, using the version 7 key.
        /// </summary>
        public bool IsRhino7(out string rhinoPath)
        {
            rhinoPath = string.Empty;

            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                       RegistryView.Registry64))
            using (RegistryKey rhinoKey = baseKey.OpenSubKey(
                       @"SOFTWARE\McNeel\Rhinoceros\7.0\Install"))
            {
                var regValue = rhinoKey?.GetValue("ExePath");
                if (regValue is null)
                {
                    return false;
                }

                rhinoPath = regValue.ToString();
                return true;
            }
        }

        /// <summary>
        /// Same lookup as IsRhino8, using the version 9 key.
        /// </summary>
        public bool IsRhino9(out string rhinoPath)
        {
            rhinoPath = string.Empty;

            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                       RegistryView.Registry64))
            using (RegistryKey rhinoKey = baseKey.OpenSubKey(
                       @"SOFTWARE\McNeel\Rhinoceros\9.0\Install"))
            {
                var regValue = rhinoKey?.GetValue("ExePath");
                if (regValue == null)
                {
                    return false;
                }

                rhinoPath = regValue.ToString();
                return true;
            }
        }

        /// <summary>
        /// Chooses the launch by the selected item's Tag string; a Tag other than 7, 8 or 9 does
        /// nothing.
        /// </summary>
        void StartRhino()
        {
            // Use the selected item's Tag to determine which RunOnRhinoX method to call
            if (ComboBoxVersion.SelectedItem is ComboBoxItem selectedItem)
            {
                string version = selectedItem.Tag.ToString();
                if (version == "7")
                {
                    RunOnRhino7();
                }
                else if (version == "8")
                {
                    RunOnRhino8();
                }
                else if (version == "9")
                {
                    RunOnRhino9();
                }
            }
            else
            {
                // The constructor selects an item whenever the list has one, so this branch is
                // reached when no version was found, and the window closes after the message.
                MessageBox.Show("Rhino is not installed.", "Artisan");
                this.Close();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            StartRhino();
            // Closes right after starting the process; Process.Start returns without waiting for
            // the host.
            this.Close();
        }

        private void ComboBoxVersion_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // _timer is set only in MainWindow_Loaded, so selection changes made while the
            // constructor fills the list are ignored and do not overwrite the saved setting.
            if (this._timer != null)
            {
                ButtonStart.Visibility = Visibility.Visible;

                // Stop the timer
                this._timer.Stop();

                // Any selection change made after loading cancels auto-start and saves the choice,
                // which preselects the item next time and picks the version for direct file
                // launches.
                if (ComboBoxVersion.SelectedItem is ComboBoxItem selectedItem)
                {
                    var version = selectedItem.Tag.ToString();
                    Settings.Default.UltimaVersion = version;
                    // Save writes the user-scoped setting so it persists across restarts.
                    Settings.Default.Save();
                    this.ButtonStart.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// UseShellExecute true lets the shell pass the address to the default browser instead of
        /// trying to run it as an executable.
        /// </summary>
        private void ButtonArtisan_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example",
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Hiding the Start button and version list keeps the user from starting a second launch
        /// during the delay.
        /// </summary>
        private void CloseAfter3Seconds()
        {
            ButtonStart.Visibility = Visibility.Hidden;
            ComboBoxVersion.Visibility = Visibility.Hidden;
            var timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            // The lambda captures the local timer so it can stop itself before closing and does
            // not fire again.
            timer.Tick += (s, args) =>
            {
                timer.Stop();
                Close();
            };
            timer.Start();
        }

        /// <summary>
        /// Same shell launch as ButtonArtisan_OnClick; only the address differs.
        /// </summary>
        private void ButtonConnect_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/connect",
                UseShellExecute = true
            });
        }

        private void ButtonAccount_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/account",
                UseShellExecute = true
            });
        }

        private void ButtonDocs_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/docs/7",
                UseShellExecute = true
            });
        }

        private void ButtonTutorials_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/docs/7/tutorials/overview",
                UseShellExecute = true
            });
        }

        private void ButtonVideos_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/videos",
                UseShellExecute = true
            });
        }

        private void ButtonOnDemand_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/learn",
                UseShellExecute = true
            });
        }

        private void ButtonLiveCourses_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/live",
                UseShellExecute = true
            });
        }

        private void ButtonSupport_OnClick(object sender, RoutedEventArgs e)
        {
            // Open the product website in the default browser
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-site.example/contact",
                UseShellExecute = true
            });
        }

        /// <summary>
        /// The auto-start timer is paused so no automatic launch happens while the prompts below
        /// are open; it is restarted at the end.
        /// </summary>
        private void ButtonDiagnosis_OnClick(object sender, RoutedEventArgs e)
        {
            // Stop the timer in this session
            if (this._timer != null)
            {
                this._timer.Stop();
            }

            ButtonStart.Visibility = Visibility.Visible;

            // Ask the user if they want to clean the local Windows registry
            MessageBoxResult result = MessageBox.Show("Do you want to clean the Windows registry of Rhino and Artisan?", "Artisan", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // Opens HKCU with the default view, so this removes the current user's settings
                // tree, not the machine keys that IsRhino7, IsRhino8 and IsRhino9 read.
                using (RegistryKey hkcu = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                {
                    // The subkey is opened only to test whether it exists; throwOnMissingSubKey
                    // false stops DeleteSubKeyTree from throwing if the key is gone.
                    using (RegistryKey subKey = hkcu.OpenSubKey(@"Software\McNeel"))
                    {
                        if (subKey != null)
                        {
                            hkcu.DeleteSubKeyTree(@"Software\McNeel", throwOnMissingSubKey: false);
                            Console.WriteLine("Registry key deleted successfully.");
                        }
                        else
                        {
                            Console.WriteLine("Registry key not found.");
                        }
                    }
                }
                // Shown whether or not the key existed; only the console output tells the two
                // cases apart.
                MessageBox.Show("The Windows registry has been cleaned.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // Ask the user if they want to remove the user folder
            result = MessageBox.Show("Do you want to delete the Artisan user folder?", "Artisan", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Artisan");

                try
                {
                    if (Directory.Exists(folderPath))
                    {
                        // Recursive delete; any failure, such as a file in use, is caught and
                        // written only to the console.
                        Directory.Delete(folderPath, true);
                        Console.WriteLine("User folder deleted successfully.");
                    }
                    else
                    {
                        Console.WriteLine("User folder not found.");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deleting user folder: " + ex.Message);
                }

                // Shown even when the folder was missing or could not be deleted.
                MessageBox.Show("The Artisan user folder has been deleted.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // Ask the user if they want to clean the Rhino License Manager folder
            result = MessageBox.Show("Do you want to clean the Rhino License Manager folder?\n\nClose Rhino first. Rhino will validate its license again on the next start.", "Artisan", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // The path always points at the 6.0 folder under common application data, whatever
                // version is installed.
                string licenseFolderPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "McNeel", "Rhinoceros", "6.0", "License Manager");

                // Three outcomes: the folder is missing, fully cleared, or partly cleared, in
                // which case the first error is shown.
                if (!Directory.Exists(licenseFolderPath))
                {
                    MessageBox.Show("The Rhino License Manager folder was not found; there is nothing to clean.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (ClearDirectoryContents(licenseFolderPath, out string licenseError))
                {
                    MessageBox.Show("The Rhino License Manager folder has been cleaned.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("The Rhino License Manager folder could not be cleaned completely:\n\n" + licenseError + "\n\nClose Rhino, or run the launcher as administrator, and try again.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Ask the user if they want to check the connection to the Artisan license server
            result = MessageBox.Show("Do you want to check your connection to the Artisan license server?", "Artisan", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                try
                {
                    // Any exception, including the WebException that GetResponse throws for an
                    // error status or after the 5000 ms timeout, is reported as no connection.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://qlm3.net/example-vendor/QlmLicenseServerNetcore/api/v1/QlmApi/Ping");
                    request.Method = "GET";
                    request.Timeout = 5000;

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        Console.WriteLine("Success: " + (int)response.StatusCode + " " + response.StatusCode);
                        MessageBox.Show("You have a connection to the Artisan license server.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    MessageBox.Show("You do not have a connection to the Artisan license server.", "Artisan", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Restart the timer if it was stopped
            if (this._timer != null)
            {
                // Start after Stop counts a full 15-second interval again; _tickCount is
                // unchanged, so if the first tick already launched, the next tick closes the
                // window.
                this._timer.Start();
            }
        }

        /// <summary>
        /// Deletes all files and subfolders inside the given folder without
        /// removing the folder itself. Used to clean the Rhino License Manager,
        /// forcing Rhino to validate its license again on the next start.
        /// </summary>
        private static bool ClearDirectoryContents(string path, out string error)
        {
            // error stays null unless a deletion fails; ??= keeps only the first failure message
            // while later items are still tried.
            error = null;

            foreach (string file in Directory.GetFiles(path))
            {
                try
                {
                    // Resetting the attributes first lets read-only files be deleted, because
                    // File.Delete fails on them.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    error ??= Path.GetFileName(file) + ": " + ex.Message;
                }
            }

            // Subfolders are removed recursively with their contents and only the top folder is
            // kept; an empty folder returns true with nothing to do.
            foreach (string subFolder in Directory.GetDirectories(path))
            {
                try
                {
                    Directory.Delete(subFolder, true);
                }
                catch (Exception ex)
                {
                    error ??= Path.GetFileName(subFolder) + ": " + ex.Message;
                }
            }

            return error == null;
        }
    }
}
