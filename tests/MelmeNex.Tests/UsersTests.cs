/*
 * Checks how Users finds administrators and users by name, and that copying a User keeps the home
 * directory flag.
 */
using MelmeNex;
using Xunit;

namespace MelmeNex.Tests
{
    public class UsersTests
    {
        [Fact]
        public void CheckForAdministrator_LeavesOutTheDefaultAccount()
        {
            Users users = new Users();
            // An empty Users has no administrator.
            Assert.False(users.CheckForAdministrator());

            // An Administrator named "Default" does not count, and neither does a PowerUser, so
            // the check stays false until "admin" is added.
            users.AddUser(new User { name = "Default", userLevel = UserLevel.Administrator });
            users.AddUser(new User { name = "bob", userLevel = UserLevel.PowerUser });
            Assert.False(users.CheckForAdministrator());

            users.AddUser(new User { name = "admin", userLevel = UserLevel.Administrator });
            Assert.True(users.CheckForAdministrator());
        }

        [Fact]
        public void GetUserInfo_MatchesTheExactName()
        {
            Users users = new Users();
            User bob = new User { name = "bob" };
            users.AddUser(bob);

            Assert.Same(bob, users.GetUserInfo("bob"));
            // The name must match exactly, so "Bob" is not found, and a null name gives null
            // instead of throwing.
            Assert.Null(users.GetUserInfo("Bob"));
            Assert.Null(users.GetUserInfo(null));
        }

        [Fact]
        public void CopyConstructor_KeepsTheHomeDirectoryFlag()
        {
            // The copy has to carry over activeDirectoryUseHomeDirectory.
            User copy = new User(new User { name = "bob", activeDirectoryUseHomeDirectory = true });
            Assert.True(copy.activeDirectoryUseHomeDirectory);
        }
    }
}
