/*
 * Checks DialogData and its item types from the outside: a sample definition written to XML loads
 * back item for item, Write turns the answers of a loaded dialog into text lines, number and
 * mandatory items report problems through HasError, and DialogData raises IsEnabled as item values
 * change. xUnit builds a new class instance for each test, so each test gets its own temporary
 * folder from the field initializer, and Dispose deletes that folder with its content afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MD_Dialogs.Objects;
using Xunit;

namespace MD_Dialogs.Tests
{
    public class DialogDataTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("md_dialogs").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Reads the written lines in the single-byte ANSI code page of German culture, so umlauts
        /// in the output come back as the same characters.
        /// </summary>
        private static string[] ReadAnsi(string path) =>
            File.ReadAllLines(path, Encoding.GetEncoding(new CultureInfo("de-DE").TextInfo.ANSICodePage));

        [Fact]
        public void SampleDefinition_IsWrittenAndLoadsBackWithEveryItemOfItsType()
        {
            // Building DialogData with true and a path must write the sample definition to that
            // path, because Load reads it straight after.
            string vorgabe = Path.Combine(_dir, "Vorgaben.xml");

            var sample = new DialogData(true, vorgabe);
            DialogData loaded = DialogData.Load(vorgabe);

            Assert.Equal("Test", loaded.Title);
            // Comparing the runtime types item by item shows that the derived item classes survive
            // the XML round trip and do not come back as plain DialogItem.
            Assert.Equal(sample.Items.Select(i => i.GetType()), loaded.Items.Select(i => i.GetType()));
            Assert.Equal(sample.Items.Select(i => i.Label), loaded.Items.Select(i => i.Label));
            Assert.Contains("Beispiele für Checkbox", loaded.Items.Select(i => i.Label));
            var row = loaded.Items.OfType<RowItem>().Single();
            // The sample's last item is taken as its row, and the entries nested in the row must
            // keep their types as well.
            Assert.Equal(((RowItem)sample.Items.Last()).Value.Select(i => i.GetType()), row.Value.Select(i => i.GetType()));
            var file = loaded.Items.OfType<FileItem>().Last();
            Assert.Equal("AutoCAD-Zeichnung|*.dwg", file.Extension);
            Assert.True(file.MustCheck);
            var integer = loaded.Items.OfType<IntItem>().First();
            Assert.Equal((0, 100, true), (integer.Min, integer.Max, integer.MustCheck));
            // CheckListItem and RadioItem expose their entries as objects with Content, in the
            // same order as the definition lists them.
            Assert.Equal(new[] { "ABC", "HALLO", "3. Eintrag" }, loaded.Items.OfType<CheckListItem>().First().Items.Select(e => e.Content));
            Assert.Equal(new[] { "1", "2", "3", "4" }, loaded.Items.OfType<RadioItem>().First().Items.Select(e => e.Content));
        }

        [Fact]
        public void Write_GivesOneLinePerInputItemInOrder_AndEmptyWhenCancelled()
        {
            // Thirteen items, one of each type, give thirteen output lines: the heading item gives
            // none, and the row gives two lines, from its CheckItem and TextItem, while its plain
            // DialogItem gives none.
            var definition = new DialogData { Title = "Antworten" };
            definition.Items.Add(new DialogItem { Label = "Überschrift" });
            definition.Items.Add(new CheckItem { Label = "Haken" });
            definition.Items.Add(new TextItem { Label = "Text" });
            definition.Items.Add(new FileItem { Label = "Datei" });
            definition.Items.Add(new FolderItem { Label = "Ordner" });
            definition.Items.Add(new IntItem { Label = "Ganzzahl" });
            definition.Items.Add(new DoubleItem { Label = "Realzahl" });
            definition.Items.Add(new ComboItem { Label = "Combo", Value = new List<string> { "A", "B" } });
            definition.Items.Add(new ListItem { Label = "Liste", Value = new List<string> { "X", "Y" } });
            definition.Items.Add(new CheckListItem { Label = "Checkliste", Value = new List<CheckItem> { new CheckItem { Value = true }, new CheckItem { Value = true }, new CheckItem() } });
            definition.Items.Add(new RadioItem { Label = "Radio", Value = new List<string> { "1", "2", "3" } });
            definition.Items.Add(new HorizontalRadioItem { Label = "Horizontal", Value = new List<string> { "A", "B" } });
            definition.Items.Add(new RowItem { Label = "Reihe", Value = new List<DialogItem> { new DialogItem(), new CheckItem { Value = true }, new TextItem { Value = "in der Reihe" } } });
            string vorgabe = Path.Combine(_dir, "Vorgaben.xml");
            // The answers are set on items freshly loaded from XML rather than on the hand-built
            // ones.
            Assert.True(Interop.Serialize.ToXMLfile(definition, vorgabe));

            DialogData dd = DialogData.Load(vorgabe);
            var items = dd.Items;
            ((CheckItem)items[1]).Value = true;
            ((TextItem)items[2]).Value = "Grüße";
            ((FileItem)items[3]).Value = @"c:\Temp\Zeichnung.dwg";
            ((FolderItem)items[4]).Value = @"c:\Temp\";
            ((IntItem)items[5]).Value = "42";
            ((DoubleItem)items[6]).Value = "1,5";
            ((ComboItem)items[7]).SelectedValue = "B";
            ((ListItem)items[8]).SelectedValue = "X";
            // The checklist starts as true, true, false; unchecking the second entry and checking
            // the third gives true, false, true, written as "1 0 1".
            var checks = ((CheckListItem)items[9]).Items;
            checks[1].IsChecked = false;
            checks[2].IsChecked = true;
            ((RadioItem)items[10]).Items[0].IsChecked = true;
            ((RadioItem)items[10]).Items[2].IsChecked = true; // clears the first: one choice a group
            string ausgabe = Path.Combine(_dir, "Ausgabe.txt");

            // With false, the answers are written; the radio choice is written by position
            // counting from 1 ("3"), the untouched horizontal radio gives an empty line, and "1,5"
            // comes out as "1.5".
            dd.Write(ausgabe, false);

            Assert.Equal(new[] { "1", "Grüße", @"c:\Temp\Zeichnung.dwg", @"c:\Temp\", "42", "1.5", "B", "X", "1 0 1", "3", "", "1", "in der Reihe" }, ReadAnsi(ausgabe));
            Assert.Contains((byte)0xFC, File.ReadAllBytes(ausgabe)); // ü in code page 1252

            // With true, the same file is rewritten and ends up with zero bytes.
            dd.Write(ausgabe, true);

            Assert.Equal(0, new FileInfo(ausgabe).Length);
        }

        [Fact]
        public void NumberItems_CheckMandatoryParseAndRange()
        {
            // An empty IntItem is an error only when it is mandatory.
            Assert.NotNull(new IntItem { MustCheck = true }.HasError);
            Assert.Null(new IntItem { Min = 0, Max = 100 }.HasError);
            // Max is inclusive: with bounds 0 and 100, the value 100 passes, while 101 gives a
            // message that names both bounds.
            Assert.Null(new IntItem { Min = 0, Max = 100, Value = "100" }.HasError);
            Assert.Equal("Wert muss zwischen 0 und 100 gewählt werden!", new IntItem { Min = 0, Max = 100, Value = "101" }.HasError);
            // A decimal or non-numeric text is an error even when the item is optional.
            Assert.NotNull(new IntItem { Value = "1.5" }.HasError);
            Assert.NotNull(new IntItem { MustCheck = true, Value = "abc" }.HasError);

            Assert.NotNull(new DoubleItem { MustCheck = true }.HasError);
            // A comma decimal within the bounds passes, while "1.5" with bounds 0 and 1 must fail.
            Assert.Null(new DoubleItem { MustCheck = true, Min = 0, Max = 1, Value = "0,5" }.HasError);
            Assert.NotNull(new DoubleItem { Min = 0, Max = 1, Value = "1.5" }.HasError);
            Assert.NotNull(new DoubleItem { Value = "abc" }.HasError);
        }

        [Fact]
        public void MandatoryItems_NeedAValue_OptionalOnesDoNot()
        {
            // RadioItem and CheckListItem get one entry each, so there is something that could be
            // chosen but is not.
            DialogItem[] empty = { new TextItem(), new FileItem(), new FolderItem(), new CheckItem(), new ComboItem(), new ListItem(),
                new RadioItem { Value = new List<string> { "1" } }, new CheckListItem { Value = new List<CheckItem> { new CheckItem() } } };
            Assert.All(empty, i => Assert.Null(i.HasError));

            DialogItem[] mandatory = { new TextItem { MustCheck = true }, new FileItem { MustCheck = true }, new FolderItem { MustCheck = true },
                new CheckItem { MustCheck = true }, new ComboItem { MustCheck = true }, new ListItem { MustCheck = true },
                new RadioItem { MustCheck = true, Value = new List<string> { "1" } },
                new CheckListItem { MustCheck = true, Value = new List<CheckItem> { new CheckItem() } } };
            // With MustCheck and nothing entered or chosen, every type gives an error, including
            // an unchecked CheckItem.
            Assert.All(mandatory, i => Assert.NotNull(i.HasError));

            DialogItem[] filled = { new TextItem { MustCheck = true, Value = "a" }, new FileItem { MustCheck = true, Value = "a" },
                new FolderItem { MustCheck = true, Value = "a" }, new CheckItem { MustCheck = true, Value = true },
                new ComboItem { MustCheck = true, SelectedValue = "a" }, new ListItem { MustCheck = true, SelectedValue = "a" },
                new CheckListItem { MustCheck = true, Value = new List<CheckItem> { new CheckItem { Value = true } } } };
            Assert.All(filled, i => Assert.Null(i.HasError));
        }

        [Fact]
        public void DialogData_IsEnabledFollowsTheItems()
        {
            // The handler is attached after the items are added, so DialogData itself must react
            // to changes inside its items and report IsEnabled.
            var dd = new DialogData();
            var text = new TextItem { MustCheck = true };
            var radio = new RadioItem { MustCheck = true, Value = new List<string> { "1", "2" } };
            dd.Items.Add(text);
            dd.Items.Add(radio);
            var raised = new List<string>();
            dd.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.True(dd.HasErrors);
            // The "Items" indexer gives error text while any item still has an error.
            Assert.NotNull(dd["Items"]);

            text.Value = "a";
            Assert.Contains("IsEnabled", raised);
            // After the text is filled, the unchosen mandatory radio still keeps the dialog
            // disabled.
            Assert.False(dd.IsEnabled);

            raised.Clear();
            // Checking an entry inside the radio group is enough to make DialogData raise
            // IsEnabled again.
            radio.Items[1].IsChecked = true;
            Assert.Contains("IsEnabled", raised);
            Assert.True(dd.IsEnabled);
            Assert.Null(dd["Items"]);
        }
    }
}
