using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Serialization;

using MD_Dialogs.UI;

namespace MD_Dialogs.Objects
{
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
        return HasError;
      }
    }
    [XmlIgnore]
    public virtual string HasError
    {
      get
      {
        return null;
      }
    }
    #endregion

    public DialogItem()
    {
      Label = string.Empty;
    }
  }
  public class DoubleItem : DialogItem
  {
    private string _value;
    [XmlAttribute]
    public string Value
    {
      get { return _value; }
      set
      {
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
              double c = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
              if (c < Min || c > Max)
              {
                _res = string.Format("Wert muss zwischen {0} und {1} gewählt werden!", Min, Max);
              }
            }
            catch (Exception c)
            {
              _res = c.Message;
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
          catch (Exception c)
          {
            _res = c.Message;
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
      Min = double.MinValue;
      Max = double.MaxValue;
    }
  }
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
      Select = new Command(() =>
      {
        DoSelect(Value);
      });
    }
    private void DoSelect(string value)
    {
      var fsd = new OpenFileDialog();
      fsd.DefaultExt = Extension;
      fsd.Filter = Extension;

      if (!string.IsNullOrEmpty(value))
      {
        System.IO.FileInfo f = new System.IO.FileInfo(value);
        fsd.InitialDirectory = f.Directory.FullName;
        fsd.FileName = f.Name;
      }

      if (fsd.ShowDialog() == DialogResult.OK)
      {
        Value = fsd.FileName;
      }
    }
  }
}
