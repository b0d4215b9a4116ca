/*
 * Wraps SNMPv3 user records for display. Each DisplaySNMPUser reads selected numbered entries from
 * its user's UserSettings into change-notifying string properties, turning raw values into text
 * through SNMPv3UserManagement lookups. V3UsersData holds an observable list of these wrappers
 * plus the current selection, and FillUsers appends one wrapper per source user.
 */
using CommonHelpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEFENCommunicationInterfaces.SNMPChannel;
namespace FenvaRia
{
    public class DisplaySNMPUser : NormalNotify
    {
        SNMPv3User _sourceuser;
        /// <summary>
        /// Same dictionary object as the source user's UserSettings; it is read only once, during
        /// construction.
        /// </summary>
        Dictionary<int, UserParameterInfo> _userparameters;
        string _username;
        string _authprotocol;
        string _privprotocol;
        string _storage;
        string _status;
        /// <summary>
        /// Fixed at construction from the result of ProcessUserInfo; nothing recomputes it later.
        /// </summary>
        bool _uservalid;

        /// <summary>
        /// A null user throws NullReferenceException when UserSettings is read, before any field is
        /// set.
        /// </summary>
        public DisplaySNMPUser(SNMPv3User usertodisplay)
        {
            _userparameters = usertodisplay.UserSettings;
            _sourceuser = usertodisplay;
            _uservalid = ProcessUserInfo(_userparameters);
        }

        public SNMPv3User SourceUser
        {
            get
            {
                return _sourceuser;
            }
        }

        public string UserName
        {
            get
            {
                return _username;
            }

            // Every setter raises a change notification, including the calls ProcessUserInfo makes
            // during construction.
            set
            {
                _username = value;
                OnPropertyChanged("UserName");
            }
        }

        public string AuthProtocol
        {
            get
            {
                return _authprotocol;
            }

            set
            {
                _authprotocol = value;
                OnPropertyChanged("AuthProtocol");
            }
        }

        public string PrivProtocol
        {
            get
            {
                return _privprotocol;
            }

            set
            {
                _privprotocol = value;
                OnPropertyChanged("PrivProtocol");
            }
        }

        public string Storage
        {
            get
            {
                return _storage;
            }

            set
            {
                _storage = value;
                OnPropertyChanged("Storage");
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool UserValid
        {
            get
            {
                return _uservalid;
            }            
        }

        /// <summary>
        /// Reads anything only when the dictionary is non-null and has at least 13 entries; keys 3,
        /// 5, 8, 12 and 13 are then each guarded by ContainsKey, so a missing key just leaves its
        /// property null. It returns true whenever the count check passes. For example, 13 entries
        /// keyed 0 to 12 give true but leave Status null because key 13 is absent; 12 entries give
        /// false and every display property stays null.
        /// </summary>
        bool ProcessUserInfo(Dictionary<int, UserParameterInfo> actuserparameters)
        {
            if (actuserparameters != null && actuserparameters.Count >= 13)   //we have the minimum 13 parameters
            {
                if (actuserparameters.ContainsKey(3))
                {
                    UserName = actuserparameters[3].PValue;
                }
                if (actuserparameters.ContainsKey(5))
                {
                    AuthProtocol = SNMPv3UserManagement.GetAuthMode(actuserparameters[5].PValue);
                }
                if (actuserparameters.ContainsKey(8))
                {
                    PrivProtocol = SNMPv3UserManagement.GetPrivMode(actuserparameters[8].PValue);
                }
                if (actuserparameters.ContainsKey(12))
                {
                    Storage = SNMPv3UserManagement.GetStorageType(actuserparameters[12].PValue);
                }
                if (actuserparameters.ContainsKey(13))
                {
                    Status = SNMPv3UserManagement.GetUserStatus(actuserparameters[13].PValue);
                }
                return true;
            }
            return false;
        }
    }
}
namespace FenvaRia
{
    /// <summary>
    /// This wrapper class is needed to easy manage item removal from observable collection
    /// </summary>
    public class V3UsersData : NormalNotify
    {
        ObservableCollection<DisplaySNMPUser> _users;
        DisplaySNMPUser _selecteduser;
        public V3UsersData()
        {
            _users = new ObservableCollection<DisplaySNMPUser>();
        }
        public ObservableCollection<DisplaySNMPUser> Users
        {
            get
            {
                return _users;
            }
        }

        /// <summary>
        /// The setter raises a notification even when the value is unchanged, and it does not check
        /// that the user is in Users.
        /// </summary>
        public DisplaySNMPUser SelectedUser
        {
            get
            {
                return _selecteduser;
            }

            set
            {
                _selecteduser = value;
                OnPropertyChanged("SelectedUser");
            }
        }

        /// <summary>
        /// Appends without clearing, so calling this twice with the same list shows each user
        /// twice, and SelectedUser is left as it was. Every user gets a wrapper, valid or not, and
        /// UserValid tells which ones passed the parameter check. A null list throws before
        /// anything is added.
        /// </summary>
        public void FillUsers(List<SNMPv3User> users)
        {
            foreach (var user in users)
            {
                Users.Add(new DisplaySNMPUser(user));
            }
        }
    }
}
