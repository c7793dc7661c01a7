using System.ComponentModel;

namespace MD_Dialogs.Objects
{
    /// <summary>
    /// Base of DialogData and the dialog items: tells bindings and DialogData of changed properties.
    /// </summary>
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
