/*
 * Holds an input dialog's definition, a title plus an ordered list of typed items, which is read
 * from and written to XML. It reports validation state to bound views through IDataErrorInfo and
 * property-change notifications, and it writes the values entered in the dialog to a text file.
 * The parameterless constructor subscribes to the item collection so that every item added
 * afterwards has its PropertyChanged hooked. Any change on an item then re-raises HasErrors and
 * IsEnabled. Write walks the items in collection order and emits lines only for value-bearing item
 * types, so the output's line order follows the item order of the definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace MD_Dialogs.Objects
{
    public class DialogData : BindableBase , IDataErrorInfo
    {
        /// <summary>
        /// Serialized as an attribute of the root element rather than as a child element.
        /// </summary>
        [XmlAttribute]
        public string Title { get; set; }    
        /// <summary>
        /// The order of this collection is the order in which Write emits values. Headings and rows
        /// are items of this same list.
        /// </summary>
        public ObservableCollection<DialogItem> Items { get; set; }

        [XmlIgnore]
        public string Error
        {
            // Always null, so object-level validation is left entirely to the per-column indexer.
            get { return null; }
        }

        [XmlIgnore]
        public string this[string columnName]
        {
            get
            {
                string error = null;

                // The column name is ignored. Once any item has a non-null HasError, every
                // property of this object reports the same message, and otherwise every property
                // reports null.
                if (Items.Any(c => c.HasError != null))
                {
                    error = "Einige Elemente beinhalten Fehler!";
                }

                return error;
            }
        }

        public bool HasErrors
        {
            get
            {
                // Recomputed on every read with no caching. Bindings only see a new value when
                // DialogData_PropertyChanged raises the notification.
                return Items.Any(c => c.HasError != null);
            }
        }

        /// <summary>
        /// Plain negation of HasErrors. It gets its change notification from the same handler that
        /// raises HasErrors.
        /// </summary>
        public bool IsEnabled => !(HasErrors);


        public static DialogData Load(string _fn)
        {            
            // The object returned by the interop deserializer is cast directly to DialogData.
            return (DialogData)Interop.Deserialize.FromXMLfile(typeof(DialogData), _fn);
        }

        public DialogData()
        {
            // The collection is created and hooked before anything is added, so items added later
            // are subscribed by Items_CollectionChanged.
            Items = new ObservableCollection<DialogItem>();
            Items.CollectionChanged += Items_CollectionChanged;
            // Starts as an empty string instead of null, so a dialog without a Title attribute
            // still has a usable title.
            Title = string.Empty;
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are handled, and only NewItems[0] is subscribed.
            // ObservableCollection.Add raises one event per added item, so each single Add hooks
            // its item.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ((DialogItem)e.NewItems[0]).PropertyChanged += DialogData_PropertyChanged;
            }
        }

        private void DialogData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised for any property of any item, whichever property changed, so HasErrors and
            // IsEnabled are re-read after every edit.
            OnPropertyChanged("HasErrors");
            OnPropertyChanged("IsEnabled");
        }

        /// <summary>
        /// nur für debug um Konfigurationen zu schreiben
        /// </summary>
        public DialogData(bool c, string _vorgabe)
        {
            // This constructor attaches no CollectionChanged handler. Items added below are
            // therefore not wired to the HasErrors and IsEnabled notifications.
            Items = new ObservableCollection<DialogItem>();            

            Title = "Test";            

            // A plain DialogItem acts as a section heading. Write has no branch for the base type,
            // so headings produce no output line.
            Items.Add(new DialogItem() { Label = "Beispiele für Dateiauswahl" });
            Items.Add(new FileItem() { Label = "Dateiauswahl", Value = "c:\\Temp\\Zeichnung.dwg", Extension = "AutoCAD-Zeichnung|*.dwg" });
            Items.Add(new FileItem() { Label = "Dateiauswahl, Pflichtefeld", Value = "c:\\Temp\\Zeichnung.dwg", Extension = "AutoCAD-Zeichnung|*.dwg", MustCheck = true});

            Items.Add(new DialogItem() { Label = "Beispiele für Verzeichnisauswahl" });
            Items.Add(new FolderItem() { Label = "Verzeichnisauswahl", Value = "c:\\Temp\\" });
            Items.Add(new FolderItem() { Label = "Verzeichnisauswahl, Pflichtfeld", Value = "c:\\Temp\\", MustCheck = true });

            Items.Add(new DialogItem() { Label = "Beispiele für Checklist" });
            Items.Add(new CheckListItem() { Label = "Check-List", Value = new List<CheckItem>() { new CheckItem { Label = "ABC", Value = true }, new CheckItem { Label = "HALLO", Value = false }, new CheckItem { Label = "3. Eintrag", Value = true } } });
            Items.Add(new CheckListItem() { Label = "Check-List, Pflichtfeld", Value = new List<CheckItem>() { new CheckItem { Label = "ABC", Value = true }, new CheckItem { Label = "HALLO", Value = false }, new CheckItem { Label = "3. Eintrag", Value = true } }, MustCheck = true });

            Items.Add(new DialogItem() { Label = "Beispiele für RadioGroup" });
            Items.Add(new RadioItem() { Label = "Radiogroup", Value = new List<string>() { "1", "2", "3", "4" } });
            Items.Add(new RadioItem() { Label = "Radiogroup, Pflichtfeld", MustCheck = true, Value = new List<string>() { "1", "2", "3", "4" } });

            Items.Add(new DialogItem() { Label = "Beispiele für horizontale RadioGroup" });
            Items.Add(new HorizontalRadioItem() { Label = "Radiogroup", Value = new List<string>() { "A", "B", "C", "D" } });
            Items.Add(new HorizontalRadioItem() { Label = "Radiogroup, Pflichtfeld", MustCheck = true, Value = new List<string>() { "A", "B", "C", "D" } });


            Items.Add(new DialogItem() { Label = "Beispiele für Textbox" });
            Items.Add(new TextItem() { Label = "Text" });
            Items.Add(new TextItem() { Label = "Text, Pflichtfeld", MustCheck = true });

            Items.Add(new DialogItem() { Label = "Beispiele für Ganzzahlen" });
            Items.Add(new IntItem() { Label = "Integer, Pflichtfeld (0 .. 100)" , MustCheck = true, Min = 0, Max = 100 });
            Items.Add(new IntItem() { Label = "Integer, (0 .. 100)" , Min = 0, Max = 100 });
            Items.Add(new IntItem() { Label = "Integer"  });

            Items.Add(new DialogItem() { Label = "Beispiele für Realahlen" });
            Items.Add(new DoubleItem() { Label = "Realzahl, Pflichtfeld (0 .. 1)", MustCheck = true, Min = 0, Max = 1 });
            Items.Add(new DoubleItem() { Label = "Realzahl, (0 .. 1)", Min = 0, Max = 1 });
            Items.Add(new DoubleItem() { Label = "Realzahl" });

            Items.Add(new DialogItem() { Label = "Beispiele für Checkbox" });
            Items.Add(new CheckItem() { Label = "Checkbox", Value = true });
            Items.Add(new CheckItem() { Label = "Checkbox, Pflichtfeld", MustCheck = true, Value = false });

            Items.Add(new DialogItem() { Label = "Beispiele für Combobox" });
            Items.Add(new ComboItem() { Label = "ComboBox-Beispiel", Value = new List<string>() { "Variante-A", "Variante-B", "Variante-C" } });
            Items.Add(new ComboItem() { Label = "Beispiel-Combobox, Pflichtfeld", Value = new List<string>() { "1", "2", "3", "4" }, MustCheck = true });

            Items.Add(new DialogItem() { Label = "Beispiele für Listbox" });
            Items.Add(new ListItem() { Label = "ListBox-Beispiel", Value = new List<string>() { "Variante-A", "Variante-B", "Variante-C" } });
            Items.Add(new ListItem() { Label = "Beispiel-Listbox, Pflichtfeld", Value = new List<string>() { "1", "2", "3", "4" }, MustCheck = true });


            // A RowItem nests further items in its Value list. Write handles these children with
            // its own, separate set of type checks.
            Items.Add(new RowItem() { Label = "Reihe", Value = new List<DialogItem>() 
            {
                new DialogItem() { Label = "Beispiele für Checkbox" },
                new CheckItem() { Label = "Beispiel-Checkbox", Value = true },
                new CheckItem() { Label = "Checkbox-Beispiel", Value = false },
                new DialogItem() { Label = "Beispiele für Textbox" },
                new TextItem() { Label = "Text-Beispiel", Value = "Ich bin ein Beispieltext" },
                new TextItem() { Label = "Beispiel-Text", Value = "Da will ich ja mal schauen" },
                new DialogItem() { Label = "---------------ENDE------------" }
            } });
            
            // Constructing this instance immediately serializes the whole sample definition as XML
            // to the path in _vorgabe.
            Interop.Serialize.ToXMLfile(this, _vorgabe);
        }

        public void Write(string _ausgabe, bool _empty = false)
        {
            Encoding ansi;
            // The encoding comes from the ANSI code page that the de-DE culture reports, not from
            // UTF-8.
            ansi = System.Text.Encoding.GetEncoding(new CultureInfo("de-DE").TextInfo.ANSICodePage);
            // The false argument overwrites any existing file instead of appending to it.
            using (var _fs = new StreamWriter(_ausgabe, false, ansi))
            {
                if (_empty)
                {
                    // Returning inside the using block still creates or truncates the file, so
                    // _empty leaves an empty file behind.
                    return;
                }

                // All is used as a loop here. Every lambda returns true, so All never stops early,
                // and its result is discarded.
                Items.All(c => 
                {
                    // IsAssignableFrom also matches subclasses, and the first matching branch
                    // wins. The order of these checks therefore decides how a derived item type is
                    // written.
                    if (typeof(CheckItem).IsAssignableFrom(c.GetType()))
                    {
                        // The checkbox is written as 1 when Value equals true and as 0 otherwise.
                        _fs.WriteLine((((CheckItem)c).Value == true) ? 1 : 0);
                    }
                    else if (typeof(TextItem).IsAssignableFrom(c.GetType()))
                    {
                        _fs.WriteLine(((TextItem)c).Value);
                    }
                    else if (typeof(IntItem).IsAssignableFrom(c.GetType()))
                    {
                        _fs.WriteLine(((IntItem)c).Value);
                    }
                    else if (typeof(DoubleItem).IsAssignableFrom(c.GetType()))
                    {
                        // WriteLine for numbers formats with the writer's format provider, which
                        // defaults to the current culture. The decimal separator therefore follows
                        // the machine's culture settings.
                        _fs.WriteLine(((DoubleItem)c).Value);
                    }
                    else if (typeof(ComboItem).IsAssignableFrom(c.GetType()))
                    {
                        // Combo and list items write their SelectedValue, not the list of choices
                        // held in Value.
                        _fs.WriteLine(((ComboItem)c).SelectedValue);
                    }
                    else if (typeof(ListItem).IsAssignableFrom(c.GetType()))
                    {
                        _fs.WriteLine(((ListItem)c).SelectedValue);
                    }
                    else if (typeof(CheckListItem).IsAssignableFrom(c.GetType()))
                    {
                        // The check state of each entry is joined with single spaces. For example,
                        // entries checked true, false, true give "1 0 1".
                        string _result = "";
                        ((CheckListItem)c).Items.All(e => {
                            if (string.IsNullOrEmpty(_result) == false)
                            {
                                _result += " ";
                            }

                            // The separator is added only when _result is not empty, so no leading
                            // space is written.
                            _result += ((e.IsChecked == true) ? 1 : 0).ToString();
                            return true;
                        });
                        _fs.WriteLine(_result);
                    }
                    else if (typeof(RadioItem).IsAssignableFrom(c.GetType()))
                    {
                        // The Content of every checked entry is written on its own line. With
                        // several checked entries, this item takes more than one line.
                        bool _wrote = false;
                        ((RadioItem)c).Items.All(e => {
                            if (e.IsChecked == true)
                            {
                                _fs.WriteLine(e.Content);
                                _wrote = true;
                            }
                            return true;
                        });

                        if (_wrote == false)
                        {
                            // If nothing is checked, an empty line is written, so the lines of the
                            // items that follow keep their positions.
                            _fs.WriteLine();
                        }
                    }
                    else if (typeof(HorizontalRadioItem).IsAssignableFrom(c.GetType()))
                    {
                        // This branch is handled the same way as the RadioItem branch above. It is
                        // reached only for types that did not match any earlier check.
                        bool _wrote = false;
                        ((HorizontalRadioItem)c).Items.All(e => {
                            if (e.IsChecked == true)
                            {
                                _fs.WriteLine(e.Content);
                                _wrote = true;
                            }
                            return true;
                        });

                        if (_wrote == false)
                        {
                            _fs.WriteLine();
                        }
                    }
                    else if (typeof(RowItem).IsAssignableFrom(c.GetType()))
                    {
                        ((RowItem)c).Value.All(e =>
                        {
                            // Row children are matched against fewer types than top-level items.
                            // IntItem and DoubleItem are not checked here, so such children, like
                            // headings, write no line.
                            if (typeof(CheckItem).IsAssignableFrom(e.GetType()))
                            {
                                _fs.WriteLine((((CheckItem)e).Value == true) ? 1 : 0);
                            }
                            else if (typeof(TextItem).IsAssignableFrom(e.GetType()))
                            {
                                _fs.WriteLine(((TextItem)e).Value);
                            }
                            else if (typeof(ComboItem).IsAssignableFrom(e.GetType()))
                            {
                                _fs.WriteLine(((ComboItem)e).SelectedValue);
                            }
                            else if (typeof(ListItem).IsAssignableFrom(e.GetType()))
                            {
                                _fs.WriteLine(((ListItem)e).SelectedValue);
                            }
                            else if (typeof(CheckListItem).IsAssignableFrom(e.GetType()))
                            {
                                // Same space-separated 1/0 encoding as for a top-level check list,
                                // for example "1 0 1".
                                string _result = "";
                                ((CheckListItem)e).Items.All(f => {
                                    if (string.IsNullOrEmpty(_result) == false)
                                    {
                                        _result += " ";
                                    }

                                    _result += ((f.IsChecked == true) ? 1 : 0).ToString();
                                    return true;
                                });
                                _fs.WriteLine(_result);
                            }
                            else if (typeof(RadioItem).IsAssignableFrom(e.GetType()))
                            {
                                bool _wrote = false;
                                ((RadioItem)e).Items.All(f => {
                                    if (f.IsChecked == true)
                                    {
                                        _fs.WriteLine(f.Content);
                                        _wrote = true;
                                    }
                                    return true;
                                });

                                if (_wrote == false)
                                {
                                    // An empty line is written when no radio entry in the row
                                    // child is checked.
                                    _fs.WriteLine();
                                }
                            }
                            else if (typeof(HorizontalRadioItem).IsAssignableFrom(e.GetType()))
                            {
                                bool _wrote = false;
                                ((HorizontalRadioItem)e).Items.All(f => {
                                    if (f.IsChecked == true)
                                    {
                                        _fs.WriteLine(f.Content);
                                        _wrote = true;
                                    }
                                    return true;
                                });

                                if (_wrote == false)
                                {
                                    _fs.WriteLine();
                                }
                            }
                            // Returning true keeps the inner All iterating over every row child.
                            return true;

                        });
                    }
                    // Returning true keeps the outer All going through every item, including items
                    // no branch matched.
                    return true;
                });
            }
        }
    }
}
