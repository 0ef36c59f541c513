/*
 * Code-behind for the login control: it creates its own LoginViewModel as DataContext and keeps
 * the PasswordBox and the model's CurrentPassword in step by hand, because PasswordBox.Password
 * cannot be data-bound. Picking a saved user in the name combo box, by selection or by mouse-up,
 * copies that user's record from LoginRecordTemp into the model. The password is filled in only
 * when the record's IsRemmber flag is not "0".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zennolio.Module.Login.ViewModel;
using Zennolio.Common.Model;

namespace Zennolio.Module.Login.Views
{
    /// <summary>
    /// UCLogin.xaml 的交互逻辑
    /// </summary>
    public partial class UCLogin : UserControl
    {
        LoginViewModel vm = null;
        public UCLogin()
        {
            InitializeComponent();
            vm = new LoginViewModel();
            this.DataContext = vm;
            txtPassword.Password = vm.CurrentPassword ?? "";
            // Pushes model changes back into the PasswordBox; the inequality check stops an
            // endless loop with txtPassword_PasswordChanged, which writes the box back into the
            // model.
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "CurrentPassword" && txtPassword.Password != (vm.CurrentPassword ?? ""))
                    txtPassword.Password = vm.CurrentPassword ?? "";
            };
            // Focus is queued on the dispatcher at Input priority, so it runs after the
            // constructor has finished instead of during it.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(delegate()
            {
                Keyboard.Focus(txtUserName);
                txtUserName.Focus();
            }));
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.CurrentPassword = txtPassword.Password;
        }

        private void txtUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtUserName.SelectedItem != null)
            {
                HQ_User user = txtUserName.SelectedItem as HQ_User;

                // First throws if the selected user's ID is not in LoginRecordTemp, so the combo
                // box items must come from that list.
                HQ_User person = vm.LoginRecordTemp.Where(a => a.ID == user.ID).First();

                vm.ObjectEntity.UserName = person.UserName;

                vm.ObjectEntity.PassWord = person.PassWord;
                // For example, IsRemmber "0" with a stored password "abc" gives an empty password
                // box and an empty ObjectEntity.PassWord below; any other flag value keeps "abc".
                vm.CurrentPassword = person.IsRemmber == "0" ? "" : person.PassWord;
                vm.IsAutoLogin = person.IsAutoLogin == "1";
                vm.ObjectEntity.RealName = person.RealName;
                vm.ObjectEntity.IsRemmber = person.IsRemmber;
                if (person.IsRemmber == "0")
                {
                    vm.ObjectEntity.PassWord = "";
                    vm.IsRemmberPassword =false;
                }
                else {
                    vm.IsRemmberPassword = true;
                }
              vm.ObjectEntity.Photo = person.Photo;
            }
            else
            {
                // Clearing the selection blanks the password, and the change reaches the box
                // through the PropertyChanged handler.
                vm.CurrentPassword = null;
            }
            txtUserName.IsDropDownOpen = false;
        }
        /// <summary>
        /// Repeats the selection handler's copy, so clicking a user that is already selected
        /// reloads its record, but it leaves the password alone when nothing is selected.
        /// </summary>
        private void txtUserName_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (txtUserName.SelectedItem != null)
            {
                HQ_User user = txtUserName.SelectedItem as HQ_User;

                HQ_User person = vm.LoginRecordTemp.Where(a => a.ID == user.ID).First();

                vm.ObjectEntity.UserName = person.UserName;

                vm.ObjectEntity.PassWord = person.PassWord;
                vm.CurrentPassword = person.IsRemmber == "0" ? "" : person.PassWord;
                vm.IsAutoLogin = person.IsAutoLogin == "1";
                vm.ObjectEntity.RealName = person.RealName;
                vm.ObjectEntity.IsRemmber = person.IsRemmber;
                if (person.IsRemmber == "0")
                {
                    vm.ObjectEntity.PassWord = "";
                    vm.IsRemmberPassword = false;
                }
                else {
                    vm.IsRemmberPassword = true;
                }
                vm.ObjectEntity.Photo = person.Photo;
            }
            txtUserName.IsDropDownOpen = false;
        }
    }
}
