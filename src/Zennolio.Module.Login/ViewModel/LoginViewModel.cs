using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.BLL;
using Zennolio.Common.Custom;
using Zennolio.Common.Json;
using Zennolio.Common.Model;

namespace Zennolio.Module.Login.ViewModel
{
    /// <summary>
    /// 登录 -- the remembered accounts, the form's user, and the sign-in at the portal (setting
    /// LoginPath) that fills the shared cookies, saves the account, loads the modules and publishes
    /// LoginSuccessEvent.
    /// </summary>
    public class LoginViewModel : ViewModelBase<HQ_User>
    {
        public LoginViewModel()
        {
            ObjectEntity = new HQ_User();
            LoginRecordTemp = BLL_HQ_User.GetLoginRecord();
            LoginRecord = new ObservableCollection<HQ_User>(LoginRecordTemp);
            HQ_User newest = LoginRecordTemp.FirstOrDefault();
            if (newest != null && newest.IsRemmber == "1" && newest.IsAutoLogin == "1")
            {
                ObjectEntity.UserName = newest.UserName;
                CurrentPassword = newest.PassWord;
                IsRemmberPassword = true;
                IsAutoLogin = true;
                LoginCommand.Execute(null);
            }
        }

        /// <summary>保存的登录记录</summary>
        public List<HQ_User> LoginRecordTemp { get; set; }

        /// <summary>The items of the user name box: the same records.</summary>
        public ObservableCollection<HQ_User> LoginRecord { get; set; }

        private string _currentPassword;
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set { _currentPassword = value; RaisePropertyChangedEvent("CurrentPassword"); }
        }

        private bool _isRemmberPassword;
        public bool IsRemmberPassword
        {
            get { return _isRemmberPassword; }
            set { _isRemmberPassword = value; RaisePropertyChangedEvent("IsRemmberPassword"); }
        }

        private bool _isAutoLogin;
        public bool IsAutoLogin
        {
            get { return _isAutoLogin; }
            set { _isAutoLogin = value; RaisePropertyChangedEvent("IsAutoLogin"); }
        }

        /// <summary>
        /// 登录 -- on success the modules load, then LoginSuccessEvent reaches them on the UI thread.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new DelegateCommand<object>(obj =>
                {
                    string error = SignIn();
                    if (error != null)
                    {
                        new MessageAlert(0, "登录提示", error).ShowDialog();
                        return;
                    }
                    Zennolio.Common.LoadModule.LoadModule.LoginSuccessLoadModules(res =>
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (res)
                                eventAggregator.GetEvent<LoginSuccessEvent>().Publish(ObjectEntity);
                            else
                                new MessageAlert(0, "登录提示", "模块加载失败，请重新登录;").ShowDialog();
                        })));
                });
            }
        }

        /// <summary>
        /// Signs in with the form's user name and password. Gives null on success, having filled
        /// the user and the shared cookies and saved the account; otherwise the message to show.
        /// </summary>
        public string SignIn()
        {
            if (string.IsNullOrEmpty(ObjectEntity.UserName) || string.IsNullOrEmpty(CurrentPassword))
                return "请输入用户名和密码;";
            JsonObject json;
            try
            {
                // The name and password go in the form body, not in the address.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetUriByKey("LoginPath"));
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = new CookieContainer();
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write("UserName=" + Uri.EscapeDataString(ObjectEntity.UserName) + "&PassWord=" + Uri.EscapeDataString(CurrentPassword));
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    json = new JsonObject(reader.ReadToEnd());
                    if (json["isLogin"].Value != "true")
                        return "用户名或密码错误;";
                    ObsCookieCollection = response.Cookies;
                }
            }
            catch (Exception)
            {
                return "无法连接服务器，请检查网络;";
            }
            ObjectEntity.ID = int.Parse(json["ID"].Value);
            ObjectEntity.UserName = json["UserName"].Value;
            ObjectEntity.RealName = json["RealName"].Value;
            ObjectEntity.Email = json["Email"].Value;
            ObjectEntity.Face = json["Face"].Value;
            ObjectEntity.PassWord = IsRemmberPassword ? CurrentPassword : "";
            ObjectEntity.IsRemmber = IsRemmberPassword ? "1" : "0";
            ObjectEntity.IsAutoLogin = IsAutoLogin ? "1" : "0";
            BLL_HQ_User.InsertUserInfo(ObjectEntity);
            return null;
        }
    }
}
