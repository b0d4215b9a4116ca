/*
 * Checks that V3UsersData.FillUsers makes one entry in Users for each SNMPv3User, reading numbered
 * columns from UserSettings and turning raw values into names. A user with 13 columns comes out
 * valid and filled in, while one with only 12 is still listed but invalid and has no name.
 */
using System.Collections.Generic;
using System.Linq;
using FenvaRia;
using IXVEFENCommunicationInterfaces.SNMPChannel;
using Xunit;

namespace FenvaRia.Tests
{
    public class V3UsersDataTests
    {
        /// <summary>
        /// Keys run from 1 to columns and each value starts as its own number. Columns 3, 5, 8 and
        /// 12 are then set, so columns below 12 make the indexer throw KeyNotFoundException.
        /// </summary>
        private static SNMPv3User User(int columns)
        {
            var settings = Enumerable.Range(1, columns).ToDictionary(x => x, x => new UserParameterInfo { PValue = x.ToString() });
            settings[3].PValue = "operator";
            settings[5].PValue = "1.3.6.1.6.3.10.1.1.3";
            settings[8].PValue = "1.3.6.1.6.3.10.1.2.4";
            settings[12].PValue = "3";
            return new SNMPv3User { UserSettings = settings };
        }

        [Fact]
        public void FillUsersListsEveryUserAndReadsTheUsmUserTableColumns()
        {
            var data = new V3UsersData();
            var full = User(13);
            // Column 13, set to "1" here, is expected to read as the status "active".
            full.UserSettings[13].PValue = "1";

            data.FillUsers(new List<SNMPv3User> { full, User(12) });

            Assert.Equal(2, data.Users.Count);
            var user = data.Users[0];
            Assert.True(user.UserValid);
            Assert.Equal("operator", user.UserName);
            // The names come from column 5's OID (SHA1), column 8's OID (AES) and the storage
            // value "3" in column 12 (nonVolatile).
            Assert.Equal("SHA1", user.AuthProtocol);
            Assert.Equal("AES", user.PrivProtocol);
            Assert.Equal("nonVolatile", user.Storage);
            Assert.Equal("active", user.Status);

            Assert.False(data.Users[1].UserValid);
            Assert.Null(data.Users[1].UserName);
        }
    }
}
