/*
 * Reads the command line at startup and takes one of three paths. With one argument it hands the
 * path to a DialogData constructor; the usage text says this creates a sample definition file.
 * With two to six arguments it loads the definition and either runs a lone file or folder picker
 * at once or opens MainWindow. Any other count shows the usage message. Every path that does not
 * open the window ends by killing the process. Both the picker path and MainWindow write the
 * output file and then delete wait.txt in the definition's folder, which the calling program waits
 * on.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using MD_Dialogs.Objects;




namespace MD_Dialogs

{
    public partial class App : Application
    {

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //Initialisieren
            if (e.Args.Length == 1)
            {
                string _vorgabe = e.Args[0];
                // Only the folder has to exist here, because the definition file is to be created.
                if (!Exist(_vorgabe, false))
                {
                    // The usage text comes first, then the message naming the missing folder.
                    MessageBox.Show("Falsche Anzahl Startparameter!\n\nParameter 1:\n\t Vollständiger Dateiname und Pfad zur Vorgaben.xml\n\nParameter 2:\n\t Vollständiger Dateiname und Pfad zur Ausgabe.txt\n\nWird das Programm nur mit Parameter 1 gestartet, wird eine exemplarische Vorgaben.xml erzeugt.", "Abbruch", MessageBoxButton.OK, MessageBoxImage.Error);
                    MessageBox.Show(string.Format("Verzeichnis der Vorgabe-Datei:\n\n{0}\n\n konnte nicht gefunden werden.\n\nABBRUCH!", _vorgabe), "Abbruch", MessageBoxButton.OK, MessageBoxImage.Error);
                    Current.Shutdown();
                    System.Diagnostics.Process.GetCurrentProcess().Kill();

                    return;
                }
                else
                {
                    _ = new DialogData(true, _vorgabe);
                    System.Diagnostics.Process.GetCurrentProcess().Kill();

                    return;
                }

            }
            else if (e.Args.Length == 2 || e.Args.Length == 3 || e.Args.Length == 4 || e.Args.Length == 5 || e.Args.Length == 6)
            {

                string _vorgabe = e.Args[0];
                string _ausgabe = e.Args[1];
                double _FontSize = e.Args.Length >= 3 ? Convert.ToDouble(e.Args[2]) : 10;
                double _Height = e.Args.Length >= 4 ? Convert.ToDouble(e.Args[3]) : 450;
                double _Width = e.Args.Length >= 5 ? Convert.ToDouble(e.Args[4]) : 550;
                // Without a sixth argument the splitter sits halfway across the width left after
                // 110 units: the default width 550 gives (550 - 110) / 2 = 220.
                double _SplitterPosition = e.Args.Length == 6 ? Convert.ToDouble(e.Args[5]) : (_Width - 110) / 2;

                //checken ob Vorgabe existiert
                if (!Exist(_vorgabe, true))
                {
                    MessageBox.Show(string.Format("Vorgabe-Datei:\n\n{0}\n\n konnte nicht gefunden werden.\n\nABBRUCH!", _vorgabe), "Abbruch", MessageBoxButton.OK, MessageBoxImage.Error);

                    System.Diagnostics.Process.GetCurrentProcess().Kill();

                    return;
                }

                //checken ob Ausgabe Verzeichnis Existiert
                if (!Exist(_ausgabe, false))
                {
                    MessageBox.Show(string.Format("Verzeichnis der Ausgabe-Datei:\n\n{0}\n\n konnte nicht gefunden werden.\n\nABBRUCH!", _ausgabe), "Abbruch", MessageBoxButton.OK, MessageBoxImage.Error);
                    Current.Shutdown();
                    System.Diagnostics.Process.GetCurrentProcess().Kill();

                    return;
                }

                //wait.txt festlegen
                FileInfo _iVorgabe = new FileInfo(_vorgabe);
                // wait.txt is placed beside the definition file, not beside the output file.
                string _waitFile = Path.Combine(_iVorgabe.DirectoryName, "wait.txt");



                DialogData _dd = DialogData.Load(_vorgabe);



                // A definition with a single FileItem or FolderItem, or a subclass of either,
                // skips the window and opens the picker directly.
                if (_dd.Items.Count == 1 &&
                    (typeof(FileItem).IsAssignableFrom(_dd.Items.First().GetType())
                    || typeof(FolderItem).IsAssignableFrom(_dd.Items.First().GetType())))
                {
                    switch (_dd.Items.First() is FileItem ? "FileItem" : "FolderItem")
                    {
                        case "FileItem":
                            ((FileItem)_dd.Items.First()).Select.Execute(_dd.Items.First());
                            // false asks Write for the picked value rather than an empty result,
                            // the same as Ok in MainWindow.
                            _dd.Write(_ausgabe, false);
                            //wait.txt Löschen
                            if (File.Exists(_waitFile))
                            {
                                try { File.Delete(_waitFile); } catch { }
                            }
                            break;

                        case "FolderItem":
                            ((FolderItem)_dd.Items.First()).Select.Execute(_dd.Items.First());
                            _dd.Write(_ausgabe, false);
                            //wait.txt Löschen
                            if (File.Exists(_waitFile))
                            {
                                try { File.Delete(_waitFile); } catch { }
                            }

                            break;
                    }

                    // Kill ends the process at once, so nothing after this runs and no Shutdown is
                    // needed.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();

                    return;

                }
                else
                {
                    // From here the window owns writing the output and deleting wait.txt.
                    var w = new MainWindow(_dd, _ausgabe, _waitFile, _FontSize, _Height, _Width, _SplitterPosition);
                    w.Show();
                }
                return;


            }



            else
            {
                MessageBox.Show("Falsche Anzahl Startparameter!\n\nParameter 1:\n\t Vollständiger Dateiname und Pfad zur Vorgaben.xml\n\nParameter 2:\n\t Vollständiger Dateiname und Pfad zur Ausgabe.txt\n\nWird das Programm nur mit Parameter 1 gestartet, wird eine exemplarische Vorgaben.xml erzeugt.", "Abbruch", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                return;
            }
        }

        /// <summary>
        /// With _FileMustExist false only the containing folder is checked; with true the file
        /// itself must exist.
        /// </summary>
        private bool Exist(string _fn, bool _FileMustExist)
        {
            FileInfo _fi = new FileInfo(_fn);

            if (!_FileMustExist)
            {
                return Directory.Exists(_fi.DirectoryName);
            }
            else
            {
                return File.Exists(_fn);
            }
        }
    }
}
