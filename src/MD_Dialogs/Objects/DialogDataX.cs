/*
 * Holds a dialog definition, a title and an ordered list of DialogItem entries, that XmlSerializer
 * can read and write, and turns the user's answers into a plain text file. Load reads a definition
 * through Interop.Deserialize. The two-argument constructor fills a sample definition and
 * serializes it straight to the given path. Write walks Items in order and emits one line per
 * recognised value item, so whatever reads that file depends on the order of Items. The
 * parameterless constructor serves XmlSerializer, which needs one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace MD_Dialogs.Objects
{
  public class DialogDataX
  {
    /// <summary>
    /// Stored as an attribute of the root element; both constructors set it, to empty or to "Test",
    /// so it does not start as null.
    /// </summary>
    [XmlAttribute]
    public string Title { get; set; }
    /// <summary>
    /// Serialized as child elements; the XmlInclude list on DialogItem lets derived item types
    /// appear here with their type recorded.
    /// </summary>
    public List<DialogItem> Items { get; set; }
    /// <summary>
    /// Methode zur Deserealisierung
    /// </summary>
    /// <param name="_fn">Name der Datei mit den Konfigurations-Werten</param>
    /// <returns></returns>
    public static DialogData Load(string _fn)
    {
      // The deserialized object is cast to DialogData, so the file must hold that type or the cast
      // throws InvalidCastException.
      return (DialogData)Interop.Deserialize.FromXMLfile(typeof(DialogData), _fn);
    }

    /// <summary>
    /// Starting with an empty list means Write and Add never meet a null Items after construction.
    /// </summary>
    public DialogDataX()
    {
      Items = new List<DialogItem>();
      Title = string.Empty;
    }

    /// <summary>
    /// Builds a sample that shows every item kind, including a row and three repeated checkbox and
    /// textbox blocks, and then writes it as XML to _vorgabe. The bool parameter is not read, and
    /// constructing the object creates or overwrites that file.
    /// </summary>
    public DialogDataX(bool c, string _vorgabe)
    {
      Items = new List<DialogItem>();
      Title = "Test";
      Items.Add(new FileItem() { Label = "Beispiel-Dateiauswahl", Value = @"c:\Temp\Zeichnung.dwg", Extension = "AutoCAD-Zeichnung|*.dwg" });
      Items.Add(new FolderItem() { Label = "Beispiel-Verzeichnisauswahl", Value = @"c:\Temp\" });
      Items.Add(new CheckListItem() { Label = "Check-List-Beispiel", Value = new List<CheckItem>() { new CheckItem() { Label = "ABC", Value = true }, new CheckItem() { Label = "HALLO", Value = false }, new CheckItem() { Label = "3. Eintrag", Value = true } } });
      Items.Add(new RadioItem() { Label = "Beispiel-Radiogroup", Value = new List<string>() { "1", "2", "3", "4" } });
      Items.Add(new HorizontalRadioItem() { Label = "Beispiel-Radiogroup", Value = new List<string>() { "A", "B", "C", "D" } });
      // The row's children are DialogItems nested inside the row's own Value element when
      // serialized.
      Items.Add(new RowItem() { Label = "Reihe", Value = new List<DialogItem>() {
           new DialogItem() { Label = "Beispiele für Checkbox" },
            new CheckItem() { Label = "Beispiel-Checkbox",  Value = true },
            new CheckItem() { Label = "Checkbox-Beispiel", Value = false},
           new DialogItem() { Label = "Beispiele für Textbox" },
            new TextItem() { Label = "Text-Beispiel",  Value = "Ich bin ein Beispieltext"},
            new TextItem() { Label = "Beispiel-Text",  Value = "Da will ich ja mal schauen"},
           new DialogItem() { Label = "---------------ENDE------------" },
     } });
      //CheckBox
      Items.Add(new DialogItem() { Label = "Beispiele für Checkbox" });
      Items.Add(new CheckItem() { Label = "Beispiel-Checkbox", Value = true });
      Items.Add(new CheckItem() { Label = "Checkbox-Beispiel", Value = false });
      //TextBox
      Items.Add(new DialogItem() { Label = "Beispiele für Textbox" });
      Items.Add(new TextItem() { Label = "Text-Beispiel", Value = "Ich bin ein Beispieltext" });
      Items.Add(new TextItem() { Label = "Beispiel-Text", Value = "Da will ich ja mal schauen" });
      Items.Add(new DialogItem() { Label = "---------------ENDE------------" });
      //CheckBox
      Items.Add(new DialogItem() { Label = "Beispiele für Checkbox" });
      Items.Add(new CheckItem() { Label = "Beispiel-Checkbox", Value = true });
      Items.Add(new CheckItem() { Label = "Checkbox-Beispiel", Value = false });
      //TextBox
      Items.Add(new DialogItem() { Label = "Beispiele für Textbox" });
      Items.Add(new TextItem() { Label = "Text-Beispiel", Value = "Ich bin ein Beispieltext" });
      Items.Add(new TextItem() { Label = "Beispiel-Text", Value = "Da will ich ja mal schauen" });
      Items.Add(new DialogItem() { Label = "---------------ENDE------------" });
      //CheckBox
      Items.Add(new DialogItem() { Label = "Beispiele für Checkbox" });
      Items.Add(new CheckItem() { Label = "Beispiel-Checkbox", Value = true });
      Items.Add(new CheckItem() { Label = "Checkbox-Beispiel", Value = false });
      //TextBox
      Items.Add(new DialogItem() { Label = "Beispiele für Textbox" });
      Items.Add(new TextItem() { Label = "Text-Beispiel", Value = "Ich bin ein Beispieltext" });
      Items.Add(new TextItem() { Label = "Beispiel-Text", Value = "Da will ich ja mal schauen" });
      Items.Add(new DialogItem() { Label = "---------------ENDE------------" });
      //ComboBox
      Items.Add(new DialogItem() { Label = "Beispiele für Combobox" });
      Items.Add(new ComboItem() { Label = "ComboBox-Beispiel", Value = new List<string>() { "Variante-A", "Variante-B", "Variante-C" } });
      Items.Add(new ComboItem() { Label = "Beispiel-Combobox", Value = new List<string>() { "1", "2", "3", "4" } });
      Items.Add(new DialogItem() { Label = "---------------ENDE------------" });
      //ListBox
      Items.Add(new DialogItem() { Label = "Beispiele für Listbox" });
      Items.Add(new ListItem() { Label = "ListBox-Beispiel", Value = new List<string>() { "Variante-A", "Variante-B", "Variante-C" } });
      Items.Add(new ListItem() { Label = "Beispiel-Listbox", Value = new List<string>() { "1", "2", "3", "4" } });
      Items.Add(new DialogItem() { Label = "---------------ENDE------------" });

      // Serialization comes last so the file holds every item added above.
      Interop.Serialize.ToXMLfile(this, _vorgabe);
    }

    /// <summary>
    /// Produces the answer file that goes with this definition, one line per value item; _empty
    /// leaves the file empty instead.
    /// </summary>
    public void Write(string _ausgabe, bool _empty = false)
    {
      // Set up the file stream:  
      Encoding de = Encoding.GetEncoding(new System.Globalization.CultureInfo("de-DE").TextInfo.ANSICodePage);
      // The encoding is the Windows ANSI code page of the German culture, not UTF-8, so umlauts
      // take one byte each. Passing false for append replaces any existing file.
      using (StreamWriter _fs = new StreamWriter(_ausgabe, false, de))
      {
        // Returning inside the using block still disposes the writer, so the file at _ausgabe is
        // created or truncated and left empty.
        if (_empty)
          return;
        // All serves as a loop here: each lambda returns true so every item is visited; returning
        // false would stop the walk early.
        Items.All(c =>
        {
          // Branches are tried in order with IsAssignableFrom, so a derived type takes the first
          // base it matches. FileItem and FolderItem are TextItems and write their path in the
          // TextItem branch.
          if (typeof(CheckItem).IsAssignableFrom(c.GetType()))
          {
            // A checkbox writes "1" for true and "0" for false.
            _fs.WriteLine(((CheckItem)c).Value == true ? 1 : 0);
          }
          else if (typeof(TextItem).IsAssignableFrom(c.GetType()))
          {
            _fs.WriteLine(((TextItem)c).Value);
          }
          else if (typeof(ComboItem).IsAssignableFrom(c.GetType()))
          {
            // A null SelectedValue writes an empty line, which keeps the line count per item.
            _fs.WriteLine(((ComboItem)c).SelectedValue);
          }
          else if (typeof(ListItem).IsAssignableFrom(c.GetType()))
          {
            _fs.WriteLine(((ListItem)c).SelectedValue);
          }
          else if (typeof(CheckListItem).IsAssignableFrom(c.GetType()))
          {
            // The flags come from the window's entries, not from Value, separated by single
            // spaces. Entries that are checked, unchecked and checked give "1 0 1"; an empty list
            // gives an empty line.
            string _result = "";
            ((CheckListItem)c).Items.All(c =>
            {
              if (!string.IsNullOrEmpty(_result))
                _result += " ";
              _result += (c.IsChecked == true ? 1 : 0).ToString();
              return true;
            });
            _fs.WriteLine(_result);
          }
          else if (typeof(RadioItem).IsAssignableFrom(c.GetType()))
          {
            // Each checked entry writes its Content. _wrote records whether anything came out, so
            // a group with no selection still yields one empty line and later lines stay in step.
            bool _wrote = false;
            ((RadioItem)c).Items.All(c =>
            {
              if (c.IsChecked)
              {
                _fs.WriteLine(c.Content);
                _wrote = true;
              }
              return true;
            });
            if (!_wrote)
              _fs.WriteLine();
          }
          else if (typeof(HorizontalRadioItem).IsAssignableFrom(c.GetType()))
          {
            bool _wrote = false;
            ((HorizontalRadioItem)c).Items.All(c =>
            {
              if (c.IsChecked)
              {
                _fs.WriteLine(c.Content);
                _wrote = true;
              }
              return true;
            });
            if (!_wrote)
              _fs.WriteLine();
          }
          else if (typeof(RowItem).IsAssignableFrom(c.GetType()))
          {
            ((RowItem)c).Value.All(c =>
            {
              // Row children go through the same branches, but only one level deep. A RowItem
              // inside a row, plain label items and any other type match nothing here and write no
              // line.
              if (typeof(CheckItem).IsAssignableFrom(c.GetType()))
              {
                _fs.WriteLine(((CheckItem)c).Value == true ? 1 : 0);
              }
              else if (typeof(TextItem).IsAssignableFrom(c.GetType()))
              {
                _fs.WriteLine(((TextItem)c).Value);
              }
              else if (typeof(ComboItem).IsAssignableFrom(c.GetType()))
              {
                _fs.WriteLine(((ComboItem)c).SelectedValue);
              }
              else if (typeof(ListItem).IsAssignableFrom(c.GetType()))
              {
                _fs.WriteLine(((ListItem)c).SelectedValue);
              }
              else if (typeof(CheckListItem).IsAssignableFrom(c.GetType()))
              {
                string _result = "";
                ((CheckListItem)c).Items.All(c =>
                {
                  if (!string.IsNullOrEmpty(_result))
                    _result += " ";
                  _result += (c.IsChecked == true ? 1 : 0).ToString();
                  return true;
                });
                _fs.WriteLine(_result);
              }
              else if (typeof(RadioItem).IsAssignableFrom(c.GetType()))
              {
                bool _wrote = false;
                ((RadioItem)c).Items.All(c =>
                {
                  if (c.IsChecked)
                  {
                    _fs.WriteLine(c.Content);
                    _wrote = true;
                  }
                  return true;
                });
                if (!_wrote)
                  _fs.WriteLine();
              }
              else if (typeof(HorizontalRadioItem).IsAssignableFrom(c.GetType()))
              {
                bool _wrote = false;
                ((HorizontalRadioItem)c).Items.All(c =>
                {
                  if (c.IsChecked)
                  {
                    _fs.WriteLine(c.Content);
                    _wrote = true;
                  }
                  return true;
                });
                if (!_wrote)
                  _fs.WriteLine();
              }
              return true;
            });
          }
          // Items that match no branch, such as label-only DialogItems, produce no line at all.
          return true;
        });
      }
    }
  }
}
