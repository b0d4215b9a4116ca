// Stand-in for the maker's CommonHelpers library, which can't be had: only the members FenvaRia calls.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonHelpers
{
    /// <summary>
    /// Base of the view data: raises PropertyChanged for the calling property.
    /// </summary>
    public class NormalNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
