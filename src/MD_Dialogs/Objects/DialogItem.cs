/*
 * Defines the item types a dialog definition is made of. Each carries a Label and XML attributes,
 * and the value types raise change notifications for both Value and HasError from their setters so
 * WPF bindings re-run validation. Validation goes through IDataErrorInfo: the indexer returns the
 * item's HasError for every property, and the value types override HasError with their mandatory
 * and range checks. Radio groups and check lists keep their choices in Value for XML and build
 * ChoiceEntry objects lazily in Items for the window, and each entry notifies its owner when
 * toggled. File and folder items expose a Command that opens the Windows Forms pickers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Serialization;

using MD_Dialogs.UI;

namespace MD_Dialogs.Objects
{
  /// <summary>
  /// XmlSerializer needs each derived type listed here to accept it in a List&lt;DialogItem&gt; and
  /// to tag its element with the type. A subclass missing from this list cannot be serialized
  /// through these lists.
  /// </summary>
  [XmlInclude(typeof(CheckItem))]
  [XmlInclude(typeof(TextItem))]
  [XmlInclude(typeof(IntItem))]
  [XmlInclude(typeof(DoubleItem))]
  [XmlInclude(typeof(RowItem))]
  [XmlInclude(typeof(ComboItem))]
  [XmlInclude(typeof(ListItem))]
  [XmlInclude(typeof(RadioItem))]
  [XmlInclude(typeof(HorizontalRadioItem))]
  [XmlInclude(typeof(CheckListItem))]
  [XmlInclude(typeof(FolderItem))]
  [XmlInclude(typeof(FileItem))]
  public class DialogItem : BindableBase, IDataErrorInfo
  {
    /// <summary>
    /// A plain DialogItem carries only this label and acts as a heading or separator line.
    /// </summary>
    [XmlAttribute]
    public string Label { get; set; }

    #region IDataErrorInfo
    /// <summary>
    /// not used
    /// </summary>
    [XmlIgnore]
    public string Error
    {
      get
      {
        return null;
      }
    }
    /// <summary>
    /// Index operator, called by binding infrastructure to retrieve a validation error for a specific property
    /// </summary>
    [XmlIgnore]
    public string this[string columnName]
    {
      get
      {
        // Every property name gets the same message, so any bound property that validates shows
        // the item-level error.
        return HasError;
      }
    }
    [XmlIgnore]
    public virtual string HasError
    {
      get
      {
        // Null means valid; the plain item and RowItem keep this result.
        return null;
      }
    }
    #endregion

    public DialogItem()
    {
      Label = string.Empty;
    }
  }
  /// <summary>
  /// Keeps the number as text so invalid input can be held and reported by HasError instead of
  /// being rejected by the binding.
  /// </summary>
  public class DoubleItem : DialogItem
  {
    private string _value;
    [XmlAttribute]
    public string Value
    {
      get { return _value; }
      set
      {
        // Commas become dots so "3,5" parses under the invariant culture as 3.5; Replace is called
        // on the incoming value, so null cannot be assigned here.
        _value = value.Replace(",", ".");
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }

    [XmlIgnore]
    public override string HasError
    {
      get
      {
        // mandatory values check:
        string _res = null;
        // MustCheck only adds the empty case; a value that is present is range checked either way.
        if (MustCheck)
        {
          if (string.IsNullOrEmpty(Value))
          {
            _res = "Es muss ein Wert eingetragen werden, Pflichtfeld!";
          }
          else
          {
            try
            {
              // With Min 0 and Max 10, the input "12,5" is stored as "12.5", parses to 12.5 and
              // yields "Wert muss zwischen 0 und 10 gewählt werden!". Text such as "abc" throws a
              // FormatException, and its message becomes the error.
              double c = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
              if (c < Min || c > Max)
              {
                _res = string.Format("Wert muss zwischen {0} und {1} gewählt werden!", Min, Max);
              }
            }
            catch (Exception ex)
            {
              _res = ex.Message;
            }
          }
        }
        else if (!string.IsNullOrEmpty(Value))
        {
          try
          {
            double c = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
            if (c < Min || c > Max)
            {
              _res = string.Format("Wert muss zwischen {0} und {1} gewählt werden!", Min, Max);
            }
          }
          catch (Exception ex)
          {
            _res = ex.Message;
          }
        }
        return _res;
      }
    }
    [XmlAttribute]
    public double Min { get; set; }
    [XmlAttribute]
    public double Max { get; set; }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    public DoubleItem()
    {
      _value = null;
      // With the full double range as default, only unparsable text fails until bounds are set in
      // the XML.
      Min = double.MinValue;
      Max = double.MaxValue;
    }
  }
  /// <summary>
  /// Inherits Value and MustCheck from TextItem and only adds the extension and the picker.
  /// </summary>
  public class FileItem : TextItem
  {
    [XmlAttribute]
    public string Extension { get; set; }
    /// <summary>
    /// define Command
    /// </summary>
    [XmlIgnore]
    public Command Select { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        if (MustCheck && string.IsNullOrEmpty(Value))
        {
          _res = "Es muss eine Datei gewählt werden!";
        }
        return _res;
      }
    }
    public FileItem()
    {
      // The lambda reads Value when the command runs, so the picker opens at the path current at
      // that moment.
      Select = new Command(() =>
      {
        DoSelect(Value);
      });
    }
    private void DoSelect(string value)
    {
      var fsd = new OpenFileDialog();
      fsd.DefaultExt = Extension;
      // A plain suffix such as "dwg" or "*.dwg" has no description and bar, which Filter needs.
      fsd.Filter = string.IsNullOrEmpty(Extension) || Extension.Contains("|") ? Extension : string.Format("*.{0}|*.{0}", Extension.TrimStart('*', '.'));

      // The file need not exist: FileInfo only splits the path into its folder and its name.
      if (!string.IsNullOrEmpty(value))
      {
        System.IO.FileInfo f = new System.IO.FileInfo(value);
        fsd.InitialDirectory = f.Directory.FullName;
        fsd.FileName = f.Name;
      }

      if (fsd.ShowDialog() == DialogResult.OK)
      {
        // Assigning through the setter raises Value and HasError, so the text box and the
        // validation both update.
        Value = fsd.FileName;
      }
    }
  }
  public class TextItem : DialogItem
  {
    private string _value;
    [XmlAttribute]
    public string Value
    {
      get { return _value; }
      set
      {
        _value = value;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        // Null and empty count alike as missing.
        if (MustCheck && string.IsNullOrEmpty(Value))
        {
          _res = "Es muss ein Wert eingetragen werden, Pflichtfeld!";
        }
        return _res;
      }
    }
  }
  public class FolderItem : TextItem
  {
    /// <summary>
    /// define Command
    /// </summary>
    [XmlIgnore]
    public Command Select { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        if (MustCheck && string.IsNullOrEmpty(Value))
        {
          _res = "Es muss ein Verzeichnis gewählt werden!";
        }
        return _res;
      }
    }
    /// <summary>
    /// As with FileItem, the command passes the current Value at run time.
    /// </summary>
    public FolderItem()
    {
      Select = new Command(() =>
      {
        DoSelect(Value);
      });
    }
    private void DoSelect(string value)
    {
      var fbd = new FolderBrowserDialog();
      if (!string.IsNullOrEmpty(value))
      {
        // Preselects the current folder in the browser when one is set.
        fbd.SelectedPath = value;
      }

      if (fbd.ShowDialog() == DialogResult.OK)
      {
        Value = fbd.SelectedPath;
      }
    }
  }
  /// <summary>
  /// Keeps the number as text like DoubleItem, but without comma replacement.
  /// </summary>
  public class IntItem : DialogItem
  {
    private string _value;
    [XmlAttribute]
    public string Value
    {
      get { return _value; }
      set
      {
        _value = value;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }

    [XmlIgnore]
    public override string HasError
    {
      get
      {
        // mandatory values check, then the range of any value given:
        if (string.IsNullOrEmpty(Value))
        {
          return MustCheck ? "Es muss ein Wert eingetragen werden, Pflichtfeld!" : null;
        }
        try
        {
          // "1.5" throws a FormatException and "3000000000" throws an OverflowException; either
          // message is returned as the error. With Min 1 and Max 5, "7" parses and then fails the
          // range check.
          int c = Convert.ToInt32(Value, CultureInfo.InvariantCulture);
          if (c < Min || c > Max)
          {
            return string.Format("Wert muss zwischen {0} und {1} gewählt werden!", Min, Max);
          }
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
        return null;
      }
    }
    [XmlAttribute]
    public int Min { get; set; }
    [XmlAttribute]
    public int Max { get; set; }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    public IntItem()
    {
      _value = null;
      Min = int.MinValue;
      // Full int range by default, so only unparsable text fails unless bounds come from the XML.
      Max = int.MaxValue;
    }
  }
  public class CheckItem : DialogItem
  {
    private bool _value;
    [XmlAttribute]
    public bool Value
    {
      get { return _value; }
      set
      {
        _value = value;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        // A mandatory checkbox starts in error, since the field defaults to false, until it is
        // ticked.
        if (MustCheck && !Value)
        {
          _res = "Es muss ein Haken gesetzt werden, Pflichtfeld!";
        }
        return _res;
      }
    }
  }
  /// <summary>
  /// Choices in Value, the chosen one in SelectedValue; ListItem shows the same as a list.
  /// </summary>
  public class ComboItem : DialogItem
  {
    private List<string> _value;
    /// <summary>
    /// No XmlAttribute here, so the choices are written as child elements.
    /// </summary>
    public List<string> Value
    {
      get { return _value; }
      set
      {
        _value = value;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    private string _selectedValue;
    [XmlAttribute]
    public string SelectedValue
    {
      get { return _selectedValue; }
      set
      {
        _selectedValue = value;
        OnPropertyChanged("SelectedValue");
        OnPropertyChanged("HasError");
      }
    }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        // Only checks that something is chosen, not that the choice is one of Value.
        if (MustCheck && string.IsNullOrEmpty(SelectedValue))
        {
          _res = "Es muss ein Eintrag gewählt werden, Pflichtfeld!";
        }
        return _res;
      }
    }
    public ComboItem()
    {
      _value = new List<string>();
    }
  }
  public class ListItem : ComboItem
  {
  }
  /// <summary>
  /// One choice of a radio group or check list, as the window shows it.
  /// </summary>
  public class ChoiceEntry : BindableBase
  {
    /// <summary>
    /// Must not be null: the IsChecked setter calls it on every change.
    /// </summary>
    private readonly DialogItem _owner;
    private bool _isChecked;
    public string Content { get; set; }
    public bool IsChecked
    {
      get { return _isChecked; }
      set
      {
        _isChecked = value;
        OnPropertyChanged("IsChecked");
        // the owning item's HasError follows, and with it DialogData.IsEnabled
        _owner.OnPropertyChanged("HasError");
      }
    }
    public ChoiceEntry(DialogItem owner, string content, bool isChecked)
    {
      _owner = owner;
      Content = content;
      // The field is set directly, so building an entry raises no notifications.
      _isChecked = isChecked;
    }
  }
  /// <summary>
  /// Choices in Value; Items is built from them when first read, after XmlSerializer has filled Value.
  /// </summary>
  public class RadioItem : DialogItem
  {
    private List<string> _value;
    public List<string> Value
    {
      get { return _value; }
      set
      {
        _value = value;
        // Clearing the cache makes the next read of Items rebuild the entries from the new
        // choices.
        _items = null;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    private List<ChoiceEntry> _items;
    [XmlIgnore]
    public List<ChoiceEntry> Items
    {
      get
      {
        if (_items == null)
        {
          // Entries always start unchecked, so no selection is restored from the XML. HasError
          // reading Items also triggers this build.
          _items = Value.Select(v => new ChoiceEntry(this, v, false)).ToList();
          // One choice of the group at a time: each radio button of the window stands in a group
          // of its own, so checking an entry clears the others here.
          foreach (var entry in _items)
          {
            entry.PropertyChanged += (s, e) =>
            {
              if (entry.IsChecked)
              {
                // If A is checked and the user checks C, the handler sets A, B and D to false.
                // Their own handlers fire but see false, so the clearing does not cascade.
                _items.Where(o => o != entry).ToList().ForEach(o => o.IsChecked = false);
              }
            };
          }
        }
        return _items;
      }
    }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        // Reading Items here builds the entries if they do not exist yet.
        if (MustCheck && !Items.Any(i => i.IsChecked))
        {
          _res = "Es muss eine Auswahl getroffen werden, Pflichtfeld!";
        }
        return _res;
      }
    }
    public RadioItem()
    {
      _value = new List<string>();
    }
  }
  public class HorizontalRadioItem : RadioItem
  {
  }
  /// <summary>
  /// Check boxes in Value; Items is built from them when first read, after XmlSerializer has filled Value.
  /// </summary>
  public class CheckListItem : DialogItem
  {
    private List<CheckItem> _value;
    public List<CheckItem> Value
    {
      get { return _value; }
      set
      {
        _value = value;
        _items = null;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    private List<ChoiceEntry> _items;
    [XmlIgnore]
    public List<ChoiceEntry> Items
    {
      // Initial states come from each CheckItem's Value. Toggling an entry changes only the entry,
      // not the CheckItem, and Write reads the entries.
      get { return _items ?? (_items = Value.Select(v => new ChoiceEntry(this, v.Label, v.Value)).ToList()); }
    }
    [XmlAttribute]
    public bool MustCheck { get; set; }
    [XmlIgnore]
    public override string HasError
    {
      get
      {
        string _res = null;
        if (MustCheck && !Items.Any(i => i.IsChecked))
        {
          _res = "Es muss mindestens ein Eintrag gewählt werden, Pflichtfeld!";
        }
        return _res;
      }
    }
    public CheckListItem()
    {
      _value = new List<CheckItem>();
    }
  }
  /// <summary>
  /// Items shown side by side in one line.
  /// </summary>
  public class RowItem : DialogItem
  {
    /// <summary>
    /// RowItem does not override HasError, so the row itself never reports an error; its children
    /// are validated through their own bindings.
    /// </summary>
    private List<DialogItem> _value;
    public List<DialogItem> Value
    {
      get { return _value; }
      set
      {
        _value = value;
        OnPropertyChanged("Value");
        OnPropertyChanged("HasError");
      }
    }
    public RowItem()
    {
      // An empty list lets Write and serialization walk a row with no children.
      _value = new List<DialogItem>();
    }
  }
}
