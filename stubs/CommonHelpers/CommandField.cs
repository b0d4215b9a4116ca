// Stand-in for the maker's CommonHelpers library, which can't be had: only the members FenvaRia calls.
namespace CommonHelpers
{
    /// <summary>
    /// The name key and the default caption of a label, set fluently.
    /// </summary>
    public class CommandFieldConfig
    {
        public string NameID { get; private set; }
        public string DisplayName { get; private set; }

        public CommandFieldConfig SetNameID(string nameID)
        {
            NameID = nameID;
            return this;
        }

        public CommandFieldConfig SetDisplayName(string displayName)
        {
            DisplayName = displayName;
            return this;
        }
    }

    /// <summary>
    /// A translatable label: NameID is the key, DisplayName the text shown.
    /// </summary>
    public class CommandField : NormalNotify
    {
        private string _displayName;

        public CommandField(CommandFieldConfig config, object command, string value)
        {
            NameID = config.NameID;
            _displayName = config.DisplayName;
        }

        public string NameID { get; }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                OnPropertyChanged();
            }
        }
    }
}
