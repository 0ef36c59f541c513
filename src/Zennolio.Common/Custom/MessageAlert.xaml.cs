/*
 * Shows a prompt window with a title, a message and a Yes button with an optional No button, and
 * records in YesBtnSelected which answer closed it. The three-argument constructor fixes the
 * button layout at once but fills the text and attaches the button handlers only when the window
 * loads, so a caller reads YesBtnSelected after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zennolio.Common.Custom
{
    /// <summary>
    /// MessageAlert.xaml 的交互逻辑
    /// </summary>
    public partial class MessageAlert : Window
    {
        /// <summary>
        /// Becomes true only through Yes or Return, so closing the window any other way reads as
        /// No.
        /// </summary>
        public bool YesBtnSelected = false;

        public MessageAlert()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提示对话框构造函数
        /// </summary>
        /// <param name="type">0:没有cancle键，1:有cancle键</param>
        /// <param name="title">标题</param>
        /// <param name="msg">提示语</param>
        public MessageAlert(int type, String title, String msg)
        {
            YesBtnSelected = false;
            InitializeComponent();
            // Only type 0 changes the layout, collapsing No and centring Yes; any other value
            // keeps both buttons as they are.
            switch (type)
            {
                case 0:
                    btnNo.Visibility = Visibility.Collapsed;
                    this.btnYes.Margin = new Thickness(0, 0, 0, 0);
                    this.btnYes.HorizontalAlignment = HorizontalAlignment.Center;
                    break;
                default:
                    break;
            }

            // Text and click handlers are attached here rather than in the constructor body, so
            // they take effect once the window has loaded.
            this.Loaded += (sl, el) =>
            {
                txtMsg.Text = msg;
                txtTitle.Text = title;
                this.btnYes.Click += (sender, e) =>
                {
                    YesBtnSelected = true;
                    Close();
                };
                this.btnNo.Click += (sender, e) =>
                {
                    YesBtnSelected = false;
                    Close();
                };
            };
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Sets the flag to false before closing, the same result as No.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            YesBtnSelected = false;
            Close();
        }

        /// <summary>
        /// Return answers Yes and Escape answers No; any other key leaves the window open.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                YesBtnSelected = true;
                Close();
            }
            if (e.Key == Key.Escape)
            {
                YesBtnSelected = false;
                Close();
            }
        }
    }
}
