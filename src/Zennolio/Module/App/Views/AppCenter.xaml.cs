/*
 * Runs a draggable app center window that shows a view model's apps eight per page. Loading binds
 * the view model and computes the page count from ObsTempApp. The mode buttons run view model
 * commands and reset to page one, and the previous and next handlers rebuild ObsApp from
 * ObsTempApp using the checked mode's order or filter. Search filters by name through the
 * dispatcher, and storyboards in the window resources animate showing and closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Zennolio.Common.Custom;
using Zennolio.Common.Model;
using Zennolio.Module.App.ViewModel;

namespace Zennolio.Module.App.Views
{
    /// <summary>
    /// AppCenter.xaml 的交互逻辑
    /// </summary>
    public partial class AppCenter : Window
    {

        /// <summary>
        /// Set only by the AppViewModel constructor; the load, mode, paging, search and install
        /// handlers all read ObsApp, ObsTempApp or commands from it.
        /// </summary>
        private AppViewModel m_VM;

        /// <summary>
        /// One-based page on screen; paging moves it by one and the mode buttons reset it to 1.
        /// </summary>
        public int CurrentPage { get; set; }
        public int PageCount { get; set; }

        /// <summary>
        /// 数据源
        /// </summary>
        private List<Zennolio.Common.Model.App> DataSource = new List<Zennolio.Common.Model.App>();
        /// <summary>
        /// Passes the search result from the dispatched action to task_Completed and keeps it until
        /// the next search.
        /// </summary>
        private List<Zennolio.Common.Model.App> lst = new List<Zennolio.Common.Model.App>();

        public AppCenter()
        {
            InitializeComponent();
        }

       
        public AppCenter(ObservableCollection<Zennolio.Common.Model.App> ObsApp)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        /// <summary>
        /// 主窗体初始化及增加加载事件
        /// </summary>
        public AppCenter(AppViewModel vm)
        {
            InitializeComponent();
            m_VM = vm;
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.IsVisibleChanged+=new DependencyPropertyChangedEventHandler(MainWindow_IsVisibleChanged);
        }

        /// <summary>
        /// 窗口可见性改变事件
        /// </summary>
        private void MainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //当窗口可见改变时，调用窗口的动画效果
            if ( this.IsVisible )
            {
                // Visibility changes both ways, but only becoming visible plays the show
                // storyboard; focus is taken once it completes.
                Storyboard story = this.Resources[ "showChatWindow" ] as Storyboard;
                story.Completed += ( a, d ) =>
                {
                    this.Focus();
                };
                story.Begin();
            }
        }

        #region // 方法

        /// <summary>
        /// 初始化时，设置数据上下文并计算总页数
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = m_VM;
            DataSource = m_VM.ObsApp;

            CurrentPage = 1;
            // Eight apps per page, rounded up: 17 apps give 17 % 8 = 1, so 17 / 8 + 1 = 3 pages;
            // 16 give exactly 2, and an empty ObsTempApp gives 0, which keeps both paging handlers
            // from moving.
            if ( m_VM.ObsTempApp.Count % 8 > 0 )
            {
                PageCount = m_VM.ObsTempApp.Count / 8 + 1;
            }
            else
            {
                PageCount = m_VM.ObsTempApp.Count / 8;
            }

            // Checked last, after the page state is set, so newest-first is the starting mode, the
            // one the paging handlers reach in their else branch.
            radioBtnNew.IsChecked = true;
        }

        private void btnClose_Click( object sender, RoutedEventArgs e )
        {
            // Hides and closes only when the hide storyboard completes, so the animation plays out
            // first.
            Storyboard story = this.Resources[ "hideChatWindow" ] as Storyboard;
            story.Completed += ( a, d ) =>
            {
                this.Visibility = Visibility.Hidden;
                this.Close();

            };
            story.Begin();
        }
        #endregion

        #region 窗体移动动画
        private void Window_MouseDown( object sender, MouseButtonEventArgs e )
        {
            // DragMove needs the left button held down, so presses of other buttons are ignored.
            if ( e.LeftButton == MouseButtonState.Pressed )
            {
                this.DragMove();
            }
        }
        #endregion

        #region // 单选按钮选中

        private void radioBtnNew_Checked( object sender, RoutedEventArgs e )
        {
            // Each mode button runs its view model command and returns to page 1, so paging
            // restarts from that mode's first slice.
            m_VM.BestNewAppCommand.Execute( null );
            CurrentPage = 1;

        }

        private void radioBtnHot_Checked( object sender, RoutedEventArgs e )
        {
            m_VM.RenmenAppCommand.Execute( null );
            CurrentPage = 1;

        }

        private void radioBtnRecommend_Checked( object sender, RoutedEventArgs e )
        {
            m_VM.RecommendCommand.Execute( null );
            CurrentPage = 1;

        }

        #endregion

        #region // 翻页按钮

        private void radioLastPage_Checked( object sender, RoutedEventArgs e )
        {
            // Requires a current page above 1, so (ID - 2) * 8 never goes below zero.
            if ( PageCount > 1 && CurrentPage > 1 )
            {
                int ID = CurrentPage;

                // Take then Skip yields the page before the current one: on page 3,
                // Take(16).Skip(8) gives items 9 to 16, which is page 2 of the active view.
                if ( radioBtnHot.IsChecked.Value )
                {
                    m_VM.ObsApp = m_VM.ObsTempApp.OrderByDescending( a => a.InstallCount )
                            .Take( ( ID - 1 ) * 8 ).Skip( ( ID - 2 ) * 8 ).ToList();
                }
                else if ( radioBtnRecommend.IsChecked.Value )
                {
                    m_VM.ObsApp = m_VM.ObsTempApp.Where( a => a.Recommend == true ).Take( ( ID - 1 ) * 8 ).Skip( ( ID - 2 ) * 8 ).ToList();
                }
                else
                {
                    m_VM.ObsApp = m_VM.ObsTempApp.OrderByDescending( a => a.AddTime ).Take( ( ID - 1 ) * 8 ).Skip( ( ID - 2 ) * 8 ).ToList();
                }

                CurrentPage -= 1;

            }
        }

        private void radioNextPage_Checked( object sender, RoutedEventArgs e )
        {
            // A page holding fewer than eight items is taken as the last one, so no next slice is
            // built.
            if ( listPage.Items.Count < 8 )
                return;

            if ( PageCount > 1 && CurrentPage < PageCount )
            {
                if ( radioBtnHot.IsChecked.Value )
                {
                    m_VM.ObsApp = m_VM.ObsTempApp.OrderByDescending( a => a.InstallCount )
                            .Skip( CurrentPage * 8 ).Take( 8 ).ToList();
                }
                else if ( radioBtnRecommend.IsChecked.Value )
                {
                    m_VM.ObsApp = m_VM.ObsTempApp.Where( a => a.Recommend == true ).Skip( CurrentPage * 8 ).Take( 8 ).ToList();

                }
                else
                {
                    // Skip(CurrentPage * 8) starts the next page: from page 1 it skips 8 and
                    // begins at the ninth app, newest first as the first page.
                    m_VM.ObsApp = m_VM.ObsTempApp.OrderByDescending( a => a.AddTime ).Skip( CurrentPage * 8 ).Take( 8 ).ToList();
                }

                // Advances only after a slice was assigned, so CurrentPage matches the items
                // shown.
                CurrentPage += 1;



            }
        }

        #endregion


        #region // 搜索

        private void task_Completed( object sender, EventArgs e )
        {
            // Runs after the dispatched search action finishes; a null or empty result leaves
            // ObsApp as it was and shows an alert.
            if ( lst != null && lst.Count > 0 )
            {
                m_VM.ObsApp = lst;


            }
            else
            {
                Zennolio.Common.Custom.MessageAlert alert = new Zennolio.Common.Custom.MessageAlert( 0, "查询结果", "对不起，未检索到相关应用！" );
                alert.ShowDialog();
            }

        }

        private void txtSearch_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {

                // An empty box lists the eight newest apps again. Completed is attached after
                // BeginInvoke; since this handler runs on the dispatcher thread, the queued action
                // cannot start before it.
                if ( !string.IsNullOrEmpty( txtSearch.Text ) )
                {
                    var task = this.Dispatcher.BeginInvoke( ( Action ) ( () =>
                    {
                        // String.Contains is an ordinal, case-sensitive match, so letter case in
                        // the search text matters.
                        lst = m_VM.ObsTempApp.Where( a => a.Name.Contains( txtSearch.Text ) ).ToList();
                    } ) );

                    task.Completed += new EventHandler( task_Completed );

                }
                else
                {
                    var task = this.Dispatcher.BeginInvoke( ( Action ) ( () =>
                    {
                        lst = m_VM.ObsTempApp.OrderByDescending(a=>a.AddTime).Take( 8 ).ToList();
                    } ) );

                    task.Completed += new EventHandler( task_Completed );
                }



            }
        }


        #endregion

        /// <summary>
        /// 给搜索控件的Text赋值
        /// </summary>
        private void TextBox_TextChanged( object sender, TextChangedEventArgs e )
        {
            // Copies the raising TextBox's text into txtSearch, which the Return handler reads.
            txtSearch.Text = ( sender as TextBox ).Text;
        }

        private void RadioButton_Checked( object sender, RoutedEventArgs e )
        {
            // The button's DataContext is the app it stands for; as yields null for any other
            // object, and that null goes to InstallAppCommand as is.
            Zennolio.Common.Model.App app = ( ( RadioButton ) sender ).DataContext as Zennolio.Common.Model.App;
            m_VM.InstallAppCommand.Execute( app );
        }



    }
}
