using System.Linq;
using Xunit;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.BLL;
using Zennolio.Common.Model;
using Zennolio.Module.Login.ViewModel;

namespace Zennolio.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// The form has remember-password on, so a good sign-in should store the password.
        /// </summary>
        private static LoginViewModel NewForm(string userName, string password)
        {
            ActivatorLocator.Use();
            BLL_HQ_User.Initialization();
            LoginViewModel vm = new LoginViewModel();
            vm.ObjectEntity.UserName = userName;
            vm.CurrentPassword = password;
            vm.IsRemmberPassword = true;
            return vm;
        }

        [Fact]
        public void AGoodSignInFillsTheUserAndTheCookiesAndSavesTheAccount()
        {
            Assert.NotNull(Portal.Server);
            using (new TempDatabase())
            {
                LoginViewModel vm = NewForm("ann", "secret");
                // SignIn returns null on success and an error otherwise.
                Assert.Null(vm.SignIn());

                Assert.True(vm.ObjectEntity.ID > 0);
                Assert.Equal("ann@example.org", vm.ObjectEntity.Email);
                // A new ViewModelBase sees the cookie, so the cookie collection is shared rather
                // than held per instance.
                Assert.Contains("loginUserName=ann", new ViewModelBase<object>().ObsCookieCollection[1].Value);
                HQ_User saved = BLL_HQ_User.GetLoginRecord().Single();
                Assert.Equal("secret", saved.PassWord);
                Assert.Equal("1", saved.IsRemmber);
            }
        }

        [Fact]
        public void ARefusedOrUnreachableSignInSavesNothing()
        {
            Assert.NotNull(Portal.Server);
            using (new TempDatabase())
            {
                // An empty password is refused and no account row is written.
                Assert.NotNull(NewForm("ann", "").SignIn());
                Assert.Empty(BLL_HQ_User.GetLoginRecord());
            }
        }
    }
}
