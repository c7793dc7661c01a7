/*
 * Shows the loaded DialogData as the window's data context and routes every way of ending the
 * dialog into DialogClose, which writes the output file and deletes wait.txt. Ok, Enter, and a
 * double click on the list when it holds exactly one input item write the answers. Cancel, or
 * closing the window any other way, writes an empty result. _correctEnded tells DialogClose
 * whether it must still close the window itself or is already running inside Closing. File and
 * folder fields open their pickers on double click through each item's Select command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MD_Dialogs.Objects;
using System.ComponentModel;
using System.Windows.Media.Animation;
using Interop;
using System.Collections.Generic;
using System.IO;
using WinForm = System.Windows.Forms;
using MD_Dialogs.UI;
using System.Runtime.InteropServices;
using System.Linq;

namespace MD_Dialogs
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Property & Event 

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }



        #region DataBind-Vars
        GridLength _colwidth;
        /// <summary>
        /// Width of the label column; the setter raises PropertyChanged so a bound column follows
        /// later changes.
        /// </summary>
        public GridLength Colwidth
        {
            get { return _colwidth; }
            set { _colwidth = value; OnPropertyChanged("Colwidth"); }
        }


        double _TextSize;
        public double TextSize
        {
            get { return _TextSize; }
            // This setter raises no notification, so the value must be in place before bindings
            // first read it; the constructor sets it both before and after InitializeComponent.
            set { _TextSize = value; }
        }





        #endregion

        #endregion

        #region Window-Events
        public MainWindow(DialogData _dd, string _ausgabe, string _wait, double textSize, double height, double width, double splitterPosition)
        {
            this.Height = height;
            this.Width = width;
            // With two items or fewer the height argument is overridden by a fixed 130.
            if (_dd.Items.Count <= 2)
            {
                this.Height = 130;
            }
            this._TextSize = textSize;
            this._colwidth = new GridLength(splitterPosition);
            
            // Items of the exact type DialogItem are left out. If no other item has a label, the
            // label column collapses to zero width.
            var _itemlabels = _dd.Items.Where(x => x.GetType() != typeof(DialogItem) && !String.IsNullOrEmpty(x.Label)).ToList();
            
            if (_itemlabels.Count == 0)
            {
                _colwidth = new GridLength(0);
            }

            _ausgabeFile = _ausgabe;
            _waitFile = _wait;
            _correctEnded = false;

            // DialogClose later reads the DialogData back from DataContext to write it.
            this.DataContext = _dd;

            InitializeComponent();

            this._TextSize = textSize;
            this.TextSize = textSize;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            _correctEnded = true;
            DialogClose(false);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _correctEnded = true;
            DialogClose(true);
        }

        /// <summary>
        /// Closing also fires after Ok or Cancel call Close; _correctEnded is already true then, so
        /// nothing is written twice. Closing through the title bar leaves it false, which writes an
        /// empty result.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_correctEnded)
                DialogClose(true);
        }

        /// <summary>
        /// _empty true asks Write for an empty result. When called from Closing, _correctEnded is
        /// false, so Close is not called again inside the closing window.
        /// </summary>
        private void DialogClose(bool _empty)
        {
            ((DialogData)this.DataContext).Write(_ausgabeFile, _empty);


            if (_correctEnded)
            {
                this.Close();
            }

            //wait.txt Löschen
            if (File.Exists(_waitFile))
            {
                try { File.Delete(_waitFile); } catch { }
            }
        }

        

        string _ausgabeFile;
        string _waitFile;
        bool _correctEnded;

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // Moving focus through the controls makes any text box whose binding updates
                    // on lost focus push its value into the data before Write runs.
                    EnumVisual(this);
                    _correctEnded = true;
                    DialogClose(false);
                    break;
            }
        }
        #endregion

        #region Event-Functrions


        private void FileBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((FileItem)((FrameworkElement)sender).DataContext).Select.Execute(((FrameworkElement)sender).DataContext);
        }

        private void FolderBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((FolderItem)((FrameworkElement)sender).DataContext).Select.Execute(((FrameworkElement)sender).DataContext);
        }

        private void ListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled keeps the list from scrolling by itself to bring a
            // clicked or selected item into view.
            e.Handled = true;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Walks the visual tree depth first and focuses each control except the one named
        /// OkButton, so focus ends on the last control visited.
        /// </summary>
        public void EnumVisual(Visual myVisual)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {

                // Retrieve child visual at specified index value.

                Visual childVisual = (Visual)VisualTreeHelper.GetChild(myVisual, i);

                if (typeof(Control).IsAssignableFrom(childVisual.GetType()))
                {
                    if (((Control)childVisual).Name != "OkButton")
                    {
                        ((Control)childVisual).Focus();
                    }
                }



                // Make recursive call to enumerate subtree of this child visual object.

                EnumVisual(childVisual);



            }
        }
        #endregion

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // These are the input item types; label-only items such as plain DialogItem are not
            // counted.
            List<Type> _controlTypes = new List<Type>()
        {
            typeof(CheckItem),
            typeof(TextItem),
            typeof(IntItem),
            typeof(DoubleItem),
            typeof(RowItem),
            typeof(ComboItem),
            typeof(ListItem),
            typeof(RadioItem),
            typeof(HorizontalRadioItem),
            typeof(CheckListItem),
            typeof(FolderItem),
            typeof(FileItem)
        };

            // Example: one TextItem plus one plain DialogItem gives a count of 1, so a double
            // click acts like Ok; with two input items nothing happens.
            if (((DialogData)this.DataContext).Items.Where(_ => _controlTypes.Any(_i => _i.IsAssignableFrom(_.GetType()))).Count() == 1)
            {
                // Ok_Click does not use its arguments, so passing nulls is enough.
                Ok_Click(null, null);
            }
        }



    }

}
