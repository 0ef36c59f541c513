/*
 * Drives a paged desktop of web apps: it loads the user's locally stored apps and fetches the
 * server catalogue through a web API, using credentials read from a browser cookie. It merges the
 * two lists and splits the result into PageModel pages that a canvas strip scrolls horizontally.
 * LoginSuccess starts the work by queuing InitCommand, which wires the canvas mouse and touch
 * handlers, and then LoadLocalAppDataCommand. The mouse and touch handlers share IsDrag,
 * StartPoint, oldX, CurrentButton and CurrentDragTarget to tell a page swipe from an app
 * drag-and-reorder, and UpdatePage snaps to a page on release. Install and uninstall call the web
 * API first and then update the local store and the in-memory lists.
 */
using DragDrop;
using Zennolio.Module.WebDisk.Views;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common;
using Zennolio.Common.BLL;
using Zennolio.Common.CefBrowser;
using Zennolio.Common.Custom;
using Zennolio.Common.Json;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Model;
using Zennolio.Module.App.Model;
using Zennolio.Module.App.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zennolio.Module.App.ViewModel {
    using App = Zennolio.Common.Model.App;

    /// <summary>
    /// Holds both the UI state bound by the view and the per-user app data, tied to the single
    /// UserControl passed at construction.
    /// </summary>
    public class AppViewModel : ViewModelBase<HQ_User> {
        /// <summary>
        /// Subscriptions are made here, so a LoginSuccessEvent published later reaches this
        /// instance and starts loading. The argument must be a UserControl, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public AppViewModel( object window ) {
            CurrentWindow = ( UserControl )window;
            EventSubscribe();
        }

        #region 属性
        /// <summary>
        /// Context-menu entries built in InitCommand; their State values 0 and 1 are what
        /// AppMenuItemCommand switches on.
        /// </summary>
        private ObservableCollection<MeunItemModel> m_ObsAppMeunItemModel;
        public ObservableCollection<MeunItemModel> ObsAppMeunItemModel {
            get {
                return m_ObsAppMeunItemModel;
            }
            set {
                m_ObsAppMeunItemModel = value;
                RaisePropertyChangedEvent( "ObsAppMeunItemModel" );
            }
        }

        /// <summary>
        /// Set true by a right-click on a real app and cleared when a menu entry is chosen or when
        /// InitCommand runs.
        /// </summary>
        private bool m_IsShowPopup;
        public bool IsShowPopup {
            get {
                return m_IsShowPopup;
            }
            set {
                m_IsShowPopup = value;
                RaisePropertyChangedEvent( "IsShowPopup" );
            }
        }

        private bool m_IsShowHuanFuPopup;
        public bool IsShowHuanFuPopup {
            get {
                return m_IsShowHuanFuPopup;
            }
            set {
                m_IsShowHuanFuPopup = value;
                RaisePropertyChangedEvent( "IsShowHuanFuPopup" );
            }
        }

        private bool m_IsShowSettingPopup;
        public bool IsShowSettingPopup {
            get {
                return m_IsShowSettingPopup;
            }
            set {
                m_IsShowSettingPopup = value;
                RaisePropertyChangedEvent( "IsShowSettingPopup" );
            }
        }

        /// <summary>
        /// App that the context menu acts on; AppButtonMouseRightCommand writes it and
        /// AppMenuItemCommand reads it.
        /// </summary>
        private App m_CurrentApp;
        public App CurrentApp {
            get {
                return m_CurrentApp;
            }
            set {
                m_CurrentApp = value;
                RaisePropertyChangedEvent( "CurrentApp" );
            }
        }

        /// <summary>
        /// Replaced with a new browser window on every OpenWebApp call for a real app.
        /// </summary>
        private Zennolio.Common.CefBrowser.CWebBrowser cefWebAppWindow;

        /// <summary>
        /// Pan origin; each pan step moves it to the current point, so the next shift is measured
        /// from there and the strip follows the pointer incrementally.
        /// </summary>
        private Point StartPoint;
        /// <summary>
        /// X position at the press, kept unchanged during the pan so UpdatePage can measure the
        /// total swipe distance on release.
        /// </summary>
        private double oldX;
        /// <summary>
        /// True while the pointer is panning pages; it also stops a double-click from opening an
        /// app and stops the CurrentPage setter from repositioning the strip.
        /// </summary>
        private bool IsDrag;
        /// <summary>
        /// Signed swipe distance computed in UpdatePage; positive means the pointer moved left.
        /// </summary>
        private double moveValue;
        /// <summary>
        /// The view's canvasApp element; its Children[0] is the strip whose Canvas.Left is shifted
        /// to show a page.
        /// </summary>
        private Canvas m_Canvas;
        #endregion

        #region Command
        /// <summary>
        /// 初始化
        /// </summary>
        public ICommand InitCommand {
            // Each read of the property builds a new command; the body is deferred to the
            // dispatcher, so it runs after the current input or event handling finishes.
            get {
                return new DelegateCommand<UserControl>( a => {
                    Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                        delegate() {
                        CurrentWindow = a;
                        IsShowPopup = false;
                        IsShowHuanFuPopup = false;
                        CurrentApp = new App();
                        ObsAppMeunItemModel = new ObservableCollection<MeunItemModel>();
                        ObsAppMeunItemModel.Add( new MeunItemModel { State = 0, Header = "打开", ImageName = "ContextMenu_run.png" } );
                        ObsAppMeunItemModel.Add( new MeunItemModel { State = 1, Header = "卸载", ImageName = "ContextMenu_uninstall.png" } );

                        // The view must contain an element named canvasApp; all drag, swipe and
                        // paging code below works against it.
                        m_Canvas = ( Canvas )CurrentWindow.FindName( "canvasApp" );
                        m_Canvas.PreviewMouseLeftButtonDown += new MouseButtonEventHandler( m_Canvas_PreviewMouseLeftButtonDown );
                        m_Canvas.PreviewMouseLeftButtonUp += new MouseButtonEventHandler( m_Canvas_PreviewMouseLeftButtonUp );
                        m_Canvas.PreviewMouseMove += new MouseEventHandler( m_Canvas_PreviewMouseMove );
                        m_Canvas.MouseLeave += new MouseEventHandler( m_Canvas_MouseLeave );
                        m_Canvas.QueryContinueDrag += new QueryContinueDragEventHandler( m_Canvas_QueryContinueDrag );
                        m_Canvas.DragOver += new DragEventHandler( m_Canvas_DragOver );
                        m_Canvas.Drop += new DragEventHandler( m_Canvas_Drop );

                        //触摸屏
                        m_Canvas.TouchDown += new EventHandler<TouchEventArgs>( m_Canvas_TouchDown );
                        m_Canvas.TouchMove += new EventHandler<TouchEventArgs>( m_Canvas_TouchMove );
                        m_Canvas.TouchUp += new EventHandler<TouchEventArgs>( m_Canvas_TouchUp );
                        m_Canvas.ManipulationStarting += new EventHandler<ManipulationStartingEventArgs>( m_Canvas_ManipulationStarting );
                        //初始化数据库
                        BLL_HQ_App objectBLL;
                        // Local store initialization runs after the handlers are attached, on the
                        // same dispatcher call.
                        try {
                            objectBLL = new BLL_HQ_App();
                            objectBLL.Initialization();
                        }
                        catch(Exception ex) {
                            throw new Exception(ex.Message);
                        }
                    } ) );
                } );
            }
        }

        /// <summary>
        /// 当双击鼠标时运行程序
        /// </summary>
        public ICommand AppButtonMouseDoubleCommand {
            get {
                // A double-click is ignored while IsDrag is true, so releasing a swipe over an app
                // does not also open it.
                return new DelegateCommand<App>( app => {
                     Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                        delegate() {
                        if( !IsDrag ) {
                            OpenWebApp( app );
                        }
                    } ) );
                } );
            }
        }

        /// <summary>
        /// 当鼠标右键时显示菜单
        /// </summary>
        public ICommand AppButtonMouseRightCommand {
            get {
                return new DelegateCommand<FrameworkElement>( element => {
                    Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                         delegate() {
                        // Right-clicking the "添加" placeholder item does nothing; any other item
                        // becomes CurrentApp and opens the popup. DataContext is assumed to be an
                        // App, and any other type makes the cast throw.
                        if( ( ( App )element.DataContext ).Name == "添加" ) {
                        }
                        else {
                            CurrentApp = ( App )element.DataContext;
                            IsShowPopup = true;
                        }
                    } ) );
                } );
            }
        }

        /// <summary>
        /// 当套用菜单被选择
        /// </summary>
        public ICommand AppMenuItemCommand {
            get {
                return new DelegateCommand<MeunItemModel>( menuItem => {
                    Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                         delegate() {
                        IsShowPopup = false;
                        // State values match the entries built in InitCommand: 0 runs OpenWebApp
                        // and 1 runs UninstallApp. Any other value only closes the popup.
                        switch( menuItem.State ) {
                            case 0:
                                OpenWebApp( CurrentApp );
                                break;
                            case 1:
                                UninstallApp( CurrentApp );
                                break;
                        }
                    } ) );
                } );
            }
        }

        /// <summary>
        /// 安装应用
        /// </summary>
        public ICommand InstallAppCommand {
            get {
                return new DelegateCommand<App>( app => {
                    Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                         delegate() {
                        InstallApp( app );
                    } ) );
                } );
            }
        }

        /// <summary>
        /// 安装
        /// </summary>
        /// <param name="app"></param>
        public void InstallApp( App app ) {
            // Nothing happens unless at least one cookie exists; the user name and password are
            // taken from that cookie's '&'-separated fields.
            string UserName = string.Empty;
            string PassWord = string.Empty;
            if( ObsCookieCollection.Count > 0 ) {
                // With two or more cookies the second one is read, otherwise the first.
                string sCookieInfo = ObsCookieCollection[ObsCookieCollection.Count > 1 ? 1 : 0].Value;
                string[] sCookieValue = sCookieInfo.Split( '&' );
                int iIndex;
                for( iIndex = 0; iIndex < sCookieValue.Count(); iIndex++ ) {
                    if( sCookieValue[iIndex].Contains( "loginUserName" ) ) {
                        // Split('=')[1] takes the text between the first and second '=', so a
                        // field "loginUserName=u1" gives "u1". A matching field with no '=' throws
                        // IndexOutOfRangeException.
                        UserName = sCookieValue[iIndex].Split( '=' )[1];
                    }
                    if( sCookieValue[iIndex].Contains( "loginPassWord" ) ) {
                        PassWord = sCookieValue[iIndex].Split( '=' )[1];
                    }

                    // Scanning stops as soon as both values are found; a later duplicate field is
                    // not read.
                    if( !string.IsNullOrEmpty( UserName ) && !string.IsNullOrEmpty( PassWord ) )
                        break;
                }

                // Builds WebAPI_App_Path + "?action=Add&UserName=…&PassWord=…&AppID=…&UserID=…",
                // with values appended as they are.
                StringBuilder strUrl = new StringBuilder( GetUriByKey( "WebAPI_App_Path" ) );
                strUrl.Append( "?action=Add" );
                strUrl.Append( "&UserName=" + UserName );
                strUrl.Append( "&PassWord=" + PassWord );
                strUrl.Append( "&AppID=" + app.AppID );
                strUrl.Append( "&UserID=" + loginUser.ID );

                StringBuilder jsonResult = CallWebAPI( strUrl );

                JsonObject jsonObject = new JsonObject( jsonResult.ToString() );

                // Success requires isState to be exactly the string "true"; the app is then
                // flagged as installed and queued for the local store and current page through
                // AddData.
                if( jsonObject["isState"].Value == "true" ) {
                    app.IsInstall = true;
                    AddData( app );
                }
            }
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="app"></param>
        public void UninstallApp( App app ) {
            // Follows the same cookie parsing as InstallApp, with action=Delete.
            try {
                string UserName = string.Empty;
                string PassWord = string.Empty;
                if( ObsCookieCollection.Count > 0 ) {
                    string sCookieInfo = ObsCookieCollection[ObsCookieCollection.Count > 1 ? 1 : 0].Value;
                    string[] sCookieValue = sCookieInfo.Split( '&' );
                    int iIndex;
                    for( iIndex = 0; iIndex < sCookieValue.Count(); iIndex++ ) {
                        if( sCookieValue[iIndex].Contains( "loginUserName" ) ) {
                            UserName = sCookieValue[iIndex].Split( '=' )[1];
                        }
                        if( sCookieValue[iIndex].Contains( "loginPassWord" ) ) {
                            PassWord = sCookieValue[iIndex].Split( '=' )[1];
                        }

                        if( !string.IsNullOrEmpty( UserName ) && !string.IsNullOrEmpty( PassWord ) )
                            break;
                    }

                    StringBuilder strUrl = new StringBuilder( GetUriByKey( "WebAPI_App_Path" ) );
                    strUrl.Append( "?action=Delete" );
                    strUrl.Append( "&UserName=" + UserName );
                    strUrl.Append( "&PassWord=" + PassWord );
                    strUrl.Append( "&AppID=" + app.AppID );
                    strUrl.Append( "&UserID=" + loginUser.ID );

                    StringBuilder jsonResult = CallWebAPI( strUrl );
                    JsonObject jsonObject = new JsonObject( jsonResult.ToString() );
                    if( jsonObject["isState"].Value == "true" ) {
                        // Removal is by reference and covers only the current page, so the app
                        // must be the same instance held in that page's list. An app shown on
                        // another page stays in that page's list.
                        CurrentPage.AppList.Remove( app );
                        m_TempListApp.Remove( app );

                        BLL_HQ_App objectBLL = new BLL_HQ_App();
                        objectBLL.DeleteApp( app );
                        // First() throws InvalidOperationException when no catalogue entry has
                        // this AppID.
                        ObsTempApp.Where( a => a.AppID == app.AppID ).First().IsInstall = false;
                        // Refreshes ObsApp to the newest-eight view so the catalogue shows the
                        // changed install state; UseAppID.卸载应用 is then published as a usage
                        // record.
                        BestNewAppCommand.Execute( null );
                        eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.卸载应用 );
                    }
                }
            }
            catch( Exception ex ) {
                throw;
            }
        }

        /// <summary>
        /// 最新发布
        /// </summary>
        public DelegateCommand<Object> BestNewAppCommand {
            get {
                // DoWork runs on a thread-pool thread; ObsApp is replaced with the eight catalogue
                // apps with the latest AddTime, or fewer if the catalogue is shorter.
                return new DelegateCommand<Object>( a => {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += ( o, e ) => {
                        // Clear empties the list object ObsApp currently points to before the
                        // property is reassigned to the new result.
                        ObsApp.Clear();
                        ObsApp = ObsTempApp.OrderByDescending( k => k.AddTime ).Take( 8 ).ToList();
                    };
                    bw.RunWorkerCompleted += ( o, e ) => {                      
                    };
                    bw.WorkerReportsProgress = true;
                    bw.RunWorkerAsync();
                } , d=>{
                    // CanExecute always returns true, so the command is never disabled.
                    return true;
                } );
            }
        }

        /// <summary>
        /// 人气排行
        /// </summary>
        public DelegateCommand<Object> RenmenAppCommand {
            get {
                return new DelegateCommand<Object>( a => {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += ( o, e ) => {
                        ObsApp.Clear();
                        // Same pattern as BestNewAppCommand, but the eight apps with the highest
                        // InstallCount are kept.
                        ObsApp = ObsTempApp.OrderByDescending( k => k.InstallCount ).Take( 8 ).ToList();
                    };
                    bw.RunWorkerCompleted += ( o, e ) => {                      
                    };
                    bw.WorkerReportsProgress = true;
                    bw.RunWorkerAsync();
                } , d => {
                    return true;
                } );
            }
        }

        /// <summary>
        /// 推荐
        /// </summary>
        public DelegateCommand<Object> RecommendCommand {
            get {
                return new DelegateCommand<Object>( a => {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += ( o, e ) => {
                        ObsApp.Clear();
                        // Keeps the first eight apps with Recommend set, in catalogue order and
                        // unsorted.
                        ObsApp = ObsTempApp.Where( k => k.Recommend ).Take( 8 ).ToList();
                    };
                    bw.RunWorkerCompleted += ( o, e ) => {                       
                    };
                    bw.WorkerReportsProgress = true;
                    bw.RunWorkerAsync();
                }, d => {
                    return true;
                } );
            }
        }

        /// <summary>
        /// Opens an app in a browser window, or opens the app centre for the placeholder.
        /// Exceptions are rethrown as a plain Exception carrying only the message.
        /// </summary>
        public void OpenWebApp( App objApp ) {
            try {
                // Only NetworkState 0 lets an app open; any other state shows the alert and
                // returns.
                if( NetworkState != 0 ) {
                    MessageAlert tipInfo = new MessageAlert( 0, "脱机使用提醒", "当前处于脱机模式，该功能不可用。");
                    tipInfo.ShowDialog();
                    return;
                }


                string sAppName = objApp.Name;
                string sAppPath = objApp.AppPath;
                // The "添加" placeholder publishes OpenAppCenterEvent with this view model, which
                // this instance handles in OpenAppCenter because it subscribed in EventSubscribe.
                if( objApp.Name == "添加" ) {
                    eventAggregator.GetEvent<OpenAppCenterEvent>().Publish( this );
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.应用中心 );
                }
                else {
                    // Cookies are passed to the browser when present, so the web app can reuse the
                    // same login.
                    if( ObsCookieCollection.Count > 0 ) {
                        cefWebAppWindow = new Zennolio.Common.CefBrowser.CWebBrowser( sAppName, ObsCookieCollection );
                    }
                    else {
                        cefWebAppWindow = new Zennolio.Common.CefBrowser.CWebBrowser( sAppName );
                    }

                    // The usage record is published before the window is shown.
                    PublishAppUseRecord( sAppName );
                    cefWebAppWindow.Title = sAppName;
                    cefWebAppWindow.Activate();
                    cefWebAppWindow.Show( sAppPath );
                    cefWebAppWindow.ShowDialog();
                }
            }
            catch(Exception ex) {
                throw new Exception( ex.Message );
            }
        }

        /// <summary>
        /// Maps an app name to a UseAppID and publishes it as a usage record; names not listed
        /// publish nothing. Several names map to a member with a different name, so the switch
        /// decides the ID, not the app name.
        /// </summary>
        private void PublishAppUseRecord(string AppName ) {
            switch( AppName ) {
                case "期中期末卷":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( ( int )UseAppID.期中期末卷 );
                    break;
                case "探究资源":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.辅导资源 );
                    break;
                case "同步教案":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.教案资源 );
                    break;
                case "素材库":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.素材库 );
                    break;
                case "月考试卷":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.月考试卷 );
                    break;
                case "在线云学习平台":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.在线学习平台 );
                    break;
                case "综合素质":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.综合素质 );
                    break;
                case "仿真模拟卷":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.仿真模拟卷 );
                    break;
                case "说课稿":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.说课稿 );
                    break;
                case "同步课件":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.同步课件 );
                    break;
                case "同步学案":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.同步学案 );
                    break;
                case "同步练习":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.同步练习 );
                    break;
                case "教学设计":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.教学设计 );
                    break;
                case "中高考真题":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.中高考真题 );
                    break;
                case "基础教育数字教学素材资源":
                    eventAggregator.GetEvent<GetUseDataEvent>().Publish( (int)UseAppID.教学素材资源 );
                    break;
            }
        }

        /// <summary>
        /// 触摸屏
        /// </summary>

        private void m_Canvas_ManipulationStarting( object sender, ManipulationStartingEventArgs e ) {
            // Mode None turns off manipulation for the canvas, so the raw TouchDown, TouchMove and
            // TouchUp handlers below do all the touch work.
            e.Mode = ManipulationModes.None;
        }

        /// <summary>
        /// Touch-down position; TouchUp compares the release against it to tell a tap from a move.
        /// </summary>
        public Point StartTouchPoint;
        public Point EndTouchPoint;

        /// <summary>
        /// True when the touch began on a ListBoxItem holding a real app. This decides whether
        /// TouchMove starts a drag-and-drop or pans the strip.
        /// </summary>
        public bool IsApp = false;
        private void m_Canvas_TouchDown( object sender, TouchEventArgs e ) {
            StartTouchPoint = e.GetTouchPoint( (Canvas)sender ).Position;
            IsApp = false;
            // Each touch starts with no drag; TouchMove sets IsDrag again on the first movement.
            IsDrag = false;
             //判断鼠标是否在App上
            Point clickPoint = e.GetTouchPoint( (Canvas)sender ).Position;
            HitTestResult o_Result = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
            bool isApp = false;
            if( o_Result != null ) {
                // Walks up from the hit visual, so touching an icon or text inside an item still
                // finds the item.
                ListBoxItem clickItem = DragUtils.FindVisualParent<ListBoxItem>( o_Result.VisualHit );
                if( clickItem != null ) {
                    IsApp = true;
                    App o_Result_App = clickItem.Content as App;
                    if( o_Result_App != null && o_Result_App.Name != "添加" ) {
                        isApp = true;
                        IsApp = true;
                        CurrentDragTarget = o_Result_App;
                        CurrentDragItem = clickItem;
                    }
                    else { 
                        // The placeholder and non-App items get a fresh App as drag target. That
                        // App is in no AppList, so a later IndexOf returns -1 and no reorder
                        // happens.
                        IsApp = false;
                        CurrentDragTarget = new App();
                        CurrentDragItem = new ListBoxItem();
                    }
                } 
            }


            // The pan origin is recorded only when the touch did not land on a real app.
            if( !isApp ) {
                StartPoint = e.GetTouchPoint( m_Canvas ).Position;
                oldX = StartPoint.X;
            }
        }

        /// <summary>
        /// Leaving the canvas counts as a release. UpdatePage runs first because it acts only while
        /// IsDrag is still true.
        /// </summary>
        private void m_Canvas_MouseLeave( object sender, MouseEventArgs e ) {
            Point endPoint = e.GetPosition( m_Canvas );
            UpdatePage( endPoint );
            IsDrag = false;
        }

        private void m_Canvas_TouchUp( object sender, TouchEventArgs e ) {
            try {
                //判断是不是点击
                double Xabs = Math.Abs( StartTouchPoint.X - e.GetTouchPoint( (Canvas)sender ).Position.X );
                double Yabs = Math.Abs( StartTouchPoint.Y - e.GetTouchPoint( (Canvas)sender ).Position.Y );
                if( Xabs < 10 && Yabs < 10 ) {
                    IsDrag = false;
                }
                if( IsApp ) {
                    // Reorders within the page under the finger. clickIndex is the dragged app's
                    // position and dragIndex is the drop position: with [A,B,C,D], dragging A onto
                    // C calls Move(0,2) and gives [B,C,A,D].
                    if( IsDrag ) {
                        Point clickPoint = e.GetTouchPoint( (Canvas)sender ).Position;
                        HitTestResult o_Result = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
                        if( o_Result != null ) {
                            ListBoxItem clickItem = DragUtils.FindVisualParent<ListBoxItem>( o_Result.VisualHit );
                            ListBox clickList = DragUtils.FindVisualParent<ListBox>( o_Result.VisualHit );
                            if( clickList != null && clickItem != null ) {
                                App clickApp = clickItem.Content as App;
                                PageModel clickModel = clickList.DataContext as PageModel;
                                if( clickApp != null && clickModel != null && CurrentDragTarget != null ) {
                                    if( clickApp.Name != "添加" ) {
                                        int clickIndex = 0;
                                        int dragIndex = 0;
                                        clickIndex = clickModel.AppList.IndexOf( CurrentDragTarget );
                                        dragIndex = clickModel.AppList.IndexOf( clickApp );
                                        // Nothing moves when the dragged app is not on the drop
                                        // page (index -1) or when it is dropped on itself.
                                        if( clickIndex != dragIndex && clickIndex >= 0 && dragIndex >= 0 ) {
                                            clickModel.AppList.Move( clickIndex, dragIndex );
                                            // Resetting the target means a repeated release cannot
                                            // move the same app again.
                                            CurrentDragTarget = new App();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else {
                        Point clickPoint = e.GetTouchPoint( (Canvas)sender ).Position;
                        HitTestResult hr = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
                        if( hr != null ) {
                            var o_itemWarp = DragUtils.FindVisualParent<ListBoxItem>( hr.VisualHit );
                            if( o_itemWarp != null ) {
                            }
                        }
                    }
                }
                else {
                    // Touches that started off an app finish a pan. After a tap IsDrag is false,
                    // so UpdatePage leaves the page unchanged.
                    Point currentMouse = e.GetTouchPoint( m_Canvas ).Position;
                    UpdatePage( currentMouse );
                }
            }
            catch( Exception ex ) {
                // Errors from touch handling are shown to the user instead of propagating.
                MessageBox.Show( ex.Message );
            }
        }

        private void m_Canvas_TouchMove( object sender, TouchEventArgs e ) {
            try {
                // A touch on a real app starts a WPF drag-and-drop with an adorner on the item.
                // DoDragDrop blocks until the drop, during which m_Canvas_Drop performs the
                // reorder.
                if( IsApp ) {
                    Point clickPoint = e.GetTouchPoint( (Canvas)sender ).Position;
                    HitTestResult o_Result = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
                    if( o_Result != null ) {
                        ListBoxItem clickItem = DragUtils.FindVisualParent<ListBoxItem>( o_Result.VisualHit );
                        if( clickItem != null ) {
                            App clickApp = clickItem.Content as App;
                            if( clickApp != null ) {
                                if( clickApp.Name != "添加" ) {
                                    DragDropAdorner adorner = new DragDropAdorner( clickItem );
                                    // The canvas adorner layer is fetched on first use and cached
                                    // for later drags and for QueryContinueDrag.
                                    if( mAdornerLayer == null ) {
                                        mAdornerLayer = AdornerLayer.GetAdornerLayer( m_Canvas );
                                    }
                                    mAdornerLayer.Add( adorner );
                                    DataObject data = new DataObject( clickApp );
                                    System.Windows.DragDrop.DoDragDrop( (Canvas)sender, clickApp, DragDropEffects.Move );

                                    // The adorner is removed once DoDragDrop returns, whether or
                                    // not the drop succeeded.
                                    mAdornerLayer.Remove( adorner );
                                }
                            }
                        }
                    }
                }
                else {
                    Point endPoint = e.GetTouchPoint( m_Canvas ).Position;
                    //鼠标左键拖动
                    if( Math.Abs( e.GetTouchPoint( m_Canvas ).Position.X - StartPoint.X ) > SystemParameters.MinimumHorizontalDragDistance ) {
                        Canvas.SetLeft( m_Canvas.Children[0], Canvas.GetLeft( m_Canvas.Children[0] ) + endPoint.X - StartPoint.X );
                        StartPoint = endPoint;
                    }
                }

                // Set on every move, including after a drag-and-drop returns, so TouchUp treats
                // any non-tap as a drag.
                IsDrag = true;
            }
            catch( Exception ex ) {
                MessageBox.Show( ex.Message );
            }
        }

        /// <summary>
        /// App picked up at the last press or touch; Drop and TouchUp look up its index in the
        /// target page.
        /// </summary>
        public App CurrentDragTarget { get; set; }

        public ListBoxItem CurrentDragItem { get; set; }

        private DateTime mStartHoverTime = DateTime.MinValue;
        /// <summary>
        /// Shared by both drag paths and refreshed in QueryContinueDrag; it is assigned before any
        /// DoDragDrop starts.
        /// </summary>
        private AdornerLayer mAdornerLayer = null;
        public bool IsCanvasInclude = false;

        #region 操作-鼠标
        /// <summary>
        /// Mouse counterpart of the TouchUp reorder: it finds the item and ListBox under the drop
        /// point and moves CurrentDragTarget to that item's index within the same PageModel.
        /// </summary>
        private void m_Canvas_Drop( object sender, DragEventArgs e ) {
            Point currentPosition = e.GetPosition( (Canvas)sender );
            HitTestResult hr = VisualTreeHelper.HitTest( (Canvas)sender, currentPosition );
            if( hr != null ) {
                ListBoxItem dragListBoxItem = DragUtils.FindVisualParent<ListBoxItem>( hr.VisualHit );
                ListBox dragListBox = DragUtils.FindVisualParent<ListBox>( hr.VisualHit );
                if( dragListBox != null && dragListBoxItem != null ) {
                    try {
                        App dragTarget = dragListBoxItem.Content as App;
                        PageModel dragpageModel = dragListBox.DataContext as PageModel;
                        if( dragTarget != null && dragpageModel != null && CurrentDragTarget!=null) {
                            if( dragTarget.Name != "添加" ) {
                                int clickIndex = 0;
                                int dragIndex = 0;
                                clickIndex = dragpageModel.AppList.IndexOf( CurrentDragTarget );
                                dragIndex = dragpageModel.AppList.IndexOf( dragTarget );
                                if( clickIndex != dragIndex && clickIndex >= 0 && dragIndex >= 0 ) {
                                    dragpageModel.AppList.Move( clickIndex, dragIndex );
                                    CurrentDragTarget = new App();
                                }
                            }
                        }
                    }
                    catch( Exception ex ) {
                        throw;
                    }
                }
            }
        }

        public App m_DragNewApp { get; set; }

        private void m_Canvas_DragOver( object sender, DragEventArgs e ) {
            // Clearing CurrentButton means PreviewMouseMove cannot start another drag until the
            // next press records a button again.
            CurrentButton = null;
            e.Handled = true;
        }

        private void m_Canvas_QueryContinueDrag( object sender, QueryContinueDragEventArgs e ) {
            try {
                // Asks the layer to refresh its adorners on every drag poll, so the adorner is
                // redrawn while the pointer moves.
                mAdornerLayer.Update();
            }
            catch( Exception ex ) {
                throw;
            }
        }

        /// <summary>
        /// While the left button is held, a press that landed on a Button over a real app starts a
        /// drag-and-drop; otherwise a press that set IsDrag pans the strip.
        /// </summary>
        private void m_Canvas_PreviewMouseMove( object sender, MouseEventArgs e ) {
            try {
                if( e.LeftButton == MouseButtonState.Pressed ) {
                    Point clickPoint = e.GetPosition( (Canvas)sender );
                    HitTestResult o_Result = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
                    bool IsDragItem = false;
                    if( o_Result != null ) {
                        //按住一个应用后移动
                        ListBoxItem clickItem = DragUtils.FindVisualParent<ListBoxItem>( o_Result.VisualHit );
                        // Dragging depends on CurrentButton from the press and on the item under
                        // the current pointer, which may differ if the pointer has moved off the
                        // pressed item.
                        if( CurrentButton != null ) {
                            App o = clickItem.Content as App;
                            if( o != null && o.Name != "添加" ) {
                                IsDragItem = true;
                                DragDropAdorner adorner = new DragDropAdorner( clickItem );
                                if( mAdornerLayer == null ) {
                                    mAdornerLayer = AdornerLayer.GetAdornerLayer( m_Canvas );
                                }
                                mAdornerLayer.Add( adorner );
                                DataObject data = new DataObject( o );
                                System.Windows.DragDrop.DoDragDrop( (Canvas)sender, o, DragDropEffects.Move );

                                mAdornerLayer.Remove( adorner );
                            }
                        }
                    }

                    //鼠标左键拖动
                    if( !IsDragItem ) {
                        Point endPoint = e.GetPosition( m_Canvas );
                        if( IsDrag ) {
                            if( IsDrag && Math.Abs( e.GetPosition( m_Canvas ).X - StartPoint.X ) > SystemParameters.MinimumHorizontalDragDistance ) {
                                Canvas.SetLeft( m_Canvas.Children[0], Canvas.GetLeft( m_Canvas.Children[0] ) + endPoint.X - StartPoint.X );
                                StartPoint = endPoint;
                            }
                        }
                    }
                }
            }
            catch( Exception ex ) {
                throw;
            }
        }

        private void m_Canvas_PreviewMouseLeftButtonUp( object sender, MouseButtonEventArgs e ) {
            try {
                //鼠标左键拖动
                if(CurrentButton==null)
                {
                    e.Handled = true;
                }
                Point endPoint = e.GetPosition( m_Canvas );
                // The page snaps before IsDrag is cleared, because UpdatePage does nothing once
                // IsDrag is false.
                UpdatePage( endPoint );
                IsDrag = false;

                
            }
            catch( Exception ex ) {
                throw;
            }
        }

        /// <summary>
        /// Button under the last left press, or null. It gates drag start in PreviewMouseMove and
        /// is cleared by DragOver.
        /// </summary>
        public Button CurrentButton;

        private void m_Canvas_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e ) {
            try {
                if( e.LeftButton == MouseButtonState.Pressed ) {
                    Point clickPoint = e.GetPosition( (Canvas)sender );
                    HitTestResult o_Result = VisualTreeHelper.HitTest( (Canvas)sender, clickPoint );
                    // A null hit passes null on; FindVisualParent returns null for it.
                    CurrentButton = DragUtils.FindVisualParent<Button>( o_Result?.VisualHit );
                    bool isViewTag = false;
                    if( o_Result != null ) {
                        ListBoxItem clickItem = DragUtils.FindVisualParent<ListBoxItem>( o_Result.VisualHit );
                        if( clickItem != null ) {
                            App o_Result_App = clickItem.Content as App;
                            // A press on a real app records the drag target and does not start a
                            // pan. A press on the placeholder or empty space starts one with
                            // IsDrag true.
                            if( o_Result_App != null && o_Result_App.Name != "添加" ) {
                                isViewTag = true;
                                CurrentDragTarget = o_Result_App;
                                CurrentDragItem = clickItem;
                            }
                            else
                            {
                                CurrentDragTarget = new App();
                                CurrentDragItem = new ListBoxItem();
                            }
                        }
                    }
                    if( !isViewTag ) {
                        StartPoint = e.GetPosition( m_Canvas );
                        oldX = StartPoint.X;
                        IsDrag = true;
                    }
                }
            }
            catch( Exception ex ) {
                throw;
            }
        }
        #endregion

        //更新箭头显示
        private void UpdatePage( Point CurrentPosition ) {
            if( IsDrag ) {
                if( CurrentPage != null && CurrentPage.PageNum > 0 ) {
                    // The strip is first put back at the current page offset of
                    // -width×(PageNum-1), undoing the incremental pan shifts.
                    Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( CurrentPage.PageNum - 1 ) );
                }
                // Example: width 800, page 2, oldX 600 and a release at 350 give moveValue 250, so
                // the strip goes to -1600 and page 3 is selected.
                moveValue = oldX - CurrentPosition.X;
                if( moveValue > 0 ) {
                    if( Math.Abs( moveValue ) > 200 ) {
                        // A left swipe on the last page wraps to page 1 at offset 0.
                        if( CurrentPage != null && CurrentPage.PageNum != ListPage.Count ) {
                            // SetLeft is called directly because the CurrentPage setter skips
                            // repositioning while IsDrag is true.
                            Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( CurrentPage.PageNum ) );
                            CurrentPage = ListPage.Where( a => a.PageNum == CurrentPage.PageNum + 1 ).First();
                            CurrentPage.IsSelected = true;
                        }
                        else {
                            if( ListPage.Count() > 0 ) {
                                Canvas.SetLeft( m_Canvas.Children[0], 0 );
                                CurrentPage = ListPage.Where( a => a.PageNum == 1 ).First();
                                CurrentPage.IsSelected = true;
                            }
                        }
                    }
                    else {
                        if( ListPage.Count() > 0 ) {
                            CurrentPage = ListPage.Where( a => a.PageNum == CurrentPage.PageNum ).First();
                            CurrentPage.IsSelected = true;
                        }
                    }
                }
                else if( Math.Abs( moveValue ) == 0 ){
                    if( CurrentPage != null ) {                        
                        CurrentPage.IsSelected = true;
                    }
                }
                else {
                    if( Math.Abs( moveValue ) > 200 ) {
                        if( CurrentPage != null && CurrentPage.PageNum != 1 ) {
                            // Moves to the previous page: from page 3 the offset becomes -width×1,
                            // the position of page 2.
                            Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( CurrentPage.PageNum - 2 ) );
                            CurrentPage = ListPage.Where( a => a.PageNum == CurrentPage.PageNum - 1 ).First();
                        }
                        else {
                            if( ListPage.Count() > 0 ) {
                                // A right swipe on page 1 wraps to the last page at
                                // -width×(Count-1).
                                Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( ListPage.Count - 1 ) );
                                CurrentPage = ListPage.Where( a => a.PageNum == ListPage.Count ).First();
                            }
                        }
                    }
                    else {
                        if( ListPage.Count() > 0 ) {
                            CurrentPage = ListPage.Where( a => a.PageNum == CurrentPage.PageNum ).First();
                        }
                        if( CurrentPage != null ) {
                            CurrentPage.IsSelected = true;
                        }
                    }
                }
                // Resets the swipe distance and re-marks whichever page is now current as
                // selected.
                moveValue = 0;
                if(CurrentPage!=null)
                {
                    CurrentPage.IsSelected = true;
                }
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Adds login, app-centre and network-state subscriptions before the base class
        /// subscriptions.
        /// </summary>
        protected override void EventSubscribe() {
            eventAggregator.GetEvent<LoginSuccessEvent>().Subscribe( LoginSuccess );
            eventAggregator.GetEvent<OpenAppCenterEvent>().Subscribe( OpenAppCenter );
            eventAggregator.GetEvent<NetworkStateChangedEvent>().Subscribe( NetworkStateChanged );
            base.EventSubscribe();
        }
        #endregion

        private void NetworkStateChanged( int state ) {
            // Stores the new state only when it differs. State 0 is the only value that allows
            // loading, opening apps and the app centre.
            if( NetworkState != state) {
                NetworkState = state;
            }
        }

        #region 应用中心
        private void OpenAppCenter( object obj ) {
            try {
                // obj is the view model published by OpenWebApp; the AppCenter dialog is modal and
                // blocks until closed.
                if( NetworkState == 0 ) {
                       AppCenter objectAppCenter = new AppCenter( ( AppViewModel )obj );
                    objectAppCenter.ShowDialog();
                }
                else {
                    MessageAlert tipInfo = new MessageAlert( 0, "脱机模式提醒", "您当前以脱机模式登录，不能使用该功能，请以联机模式登录系统;" );
                    tipInfo.ShowDialog();
                }
            }
            catch( Exception ex ) {
                throw new Exception( ex.Message );
            }
        }
        #endregion

        #region 应用程序
        /// <summary>
        /// Online logins queue InitCommand and then LoadLocalAppDataCommand at the same dispatcher
        /// priority, so the canvas is wired before pages load. loginUser must be set first because
        /// the load reads its UserName and ID.
        /// </summary>
        private void LoginSuccess( HQ_User user ) {
            if( NetworkState == 0 ) {
                //同步应用
                loginUser = user;

                InitCommand.Execute( CurrentWindow );
                LoadLocalAppDataCommand.Execute( null );
            }
            else {
                // Offline logins load nothing and only hide the busy indicator.
                BusyVisibility = Visibility.Collapsed;
            }
        }

        public HQ_User loginUser { get; set; }

        public ICommand LoadLocalAppDataCommand {
            get {
                // The load is queued on the dispatcher, so it runs after the InitCommand work
                // queued just before it in LoginSuccess.
                return new DelegateCommand( () => {
                    Application.Current.Dispatcher.BeginInvoke( new Action( () => {
                        LoadLocalAppData( loginUser );
                    } ) );
                } );
            }
        }

        private ObservableCollection<App> m_ListApp;
        public ObservableCollection<App> ListApp {
            get {
                return m_ListApp;
            }
            set {
                m_ListApp = value;
                RaisePropertyChangedEvent( "ListApp" );
            }
        }

        /// <summary>
        /// Pages bound to the view and rebuilt by CommonPagerMethod. UpdatePage and the CurrentPage
        /// setter rely on PageNum running 1..Count.
        /// </summary>
        private ObservableCollection<PageModel> m_ListPage;
        public ObservableCollection<PageModel> ListPage {
            get {
                return m_ListPage;
            }
            set {
                m_ListPage = value;
                RaisePropertyChangedEvent( "ListPage" );
            }
        }

        /// <summary>
        /// Loads local apps for the user, then fetches the server catalogue, reconciles the two,
        /// paginates the local list and selects page 1.
        /// </summary>
        private void LoadLocalAppData( HQ_User user ) {
            BLL_HQ_App appBLL = new BLL_HQ_App();
            ListApp = new ObservableCollection<App>();
            ListPage = new ObservableCollection<PageModel>();
            Application.Current.Dispatcher.BeginInvoke( new Action( () => {
                //本地App集合

                List<App> lstResult = appBLL.GetListApp( user.UserName ).ToList().Count == 0 ? new List<App>() : appBLL.GetListApp( user.UserName ).ToList();
                // The user's locally stored apps become the working list that is paginated below.
                m_TempListApp = lstResult;

                // Runs synchronously and fills ObsApp and ObsTempApp before they are checked
                // below.
                LoadServerAppData();

                if( ObsApp.Count > 0 ) {
                    string sIsShowNewbieGuide = GetUriByKey( "IsShowNewbieGuide" );
                    // Boolean.Parse accepts only "true" or "false" (any case) and throws on other
                    // configured values.
                    if( Boolean.Parse(sIsShowNewbieGuide)) {
                        PublishCommand.Execute( null );
                    }

                    if( m_TempListApp.Count > 0 ) {
                        //同步数据库数据
                        SynchronousApp( ObsApp );
                    }
                    else {
                        // With no local apps, apps the server marks installed are copied into the
                        // working list and the local store, skipping duplicate AppIDs.
                        if( ObsApp.Where(k=>k.IsInstall).ToList().Count>0 ) {
                            foreach( App item in ObsApp ) {
                                if( item.IsInstall ) {
                                    if( m_TempListApp.Where( a => a.AppID == item.AppID ).Count() == 0 ) {
                                        m_TempListApp.Add( item );
                                        appBLL.InsertApp( item );
                                    }
                                }
                            }
                        }
                        else {
                            BusyVisibility = Visibility.Hidden;
                        }
                    }
                }
                else {
                    BusyVisibility = Visibility.Hidden;
                }

                this.CommonPagerMethod( ListPage, m_TempListApp, AppViewModel.PageNumber );
                // ListPage[0] always exists here because CommonPagerMethod adds at least one page.
                CurrentPage = ListPage[0];

                BusyVisibility = Visibility.Collapsed;
            } ) );
        }

        /// <summary>
        /// 通用分页方法
        /// </summary>
        /// <param name="obsDataSource">当前分页"物理内存页Page"对象集合</param>
        /// <param name="lstAppDataSource">需要分页的应用集合</param>
        /// <param name="iPageNumber">每一"物理内存页Page"显示的数据记录数量</param>
        private void CommonPagerMethod( ObservableCollection<PageModel> obsDataSource, List<App> lstAppDataSource, int iPageNumber ) {
            if( obsDataSource == null ) {
                obsDataSource = new ObservableCollection<PageModel>();
            }
            else {
                obsDataSource.Clear();
            }

            // An empty or null source gives one page holding only the "添加" placeholder.
            if( lstAppDataSource == null || lstAppDataSource.Count == 0 ) {
                m_PageModel = new PageModel();
                m_PageModel.AppList = new ObservableCollection<App>();
                m_PageModel.PageNum = 1;
                obsDataSource.Add( m_PageModel );
                obsDataSource[0].AppList.Add( new App() { Name = "添加" } );
            }
            else {
                int totalCount = lstAppDataSource.Count;
                // Both inner branches give quotient+1, so pageCount is total/size+1 when total ≥
                // size, else 1. For example, 45 apps at 20 per page give 3 pages, and 40 apps also
                // give 3.
                int pageCount = (totalCount / iPageNumber >= 1) ? (((totalCount % iPageNumber) > 0) ? ((totalCount / iPageNumber) + 1) : ((totalCount / iPageNumber) + 1)) : 1;
                int loop = 0;
                for( int i = 1; i <= pageCount; i++ ) {
                    m_PageModel = new PageModel();
                    m_PageModel.AppList = new ObservableCollection<App>();
                    m_PageModel.PageNum = i;
                    obsDataSource.Add( m_PageModel );
                }

                // Items fill each page to iPageNumber before moving on, and the placeholder goes
                // on the page current after the last item. With 45 apps, pages hold 20, 20 and 5
                // plus the placeholder; with 40, page 3 holds only the placeholder. The loop stops
                // if Application.Current becomes null.
                for( int i = 0; i < totalCount  && Application.Current!=null; i++ ) {
                    if( !( obsDataSource[loop].AppList.Count > iPageNumber ) ) {
                        obsDataSource[loop].AppList.Add( lstAppDataSource[i] );
                    }

                    if( obsDataSource[loop].AppList.Count % iPageNumber == 0 ) {
                        loop++;
                    }
                    if( i == totalCount - 1 ) {
                        obsDataSource[loop].AppList.Add( new App() { Name = "添加" } );
                    }
                }
            }
        }

        private UserControl m_Window;
        public UserControl CurrentWindow {
            get {
                return m_Window;
            }
            set {
                m_Window = value;
                RaisePropertyChangedEvent( "CurrentWindow" );
            }
        }

        private PageModel m_CurrentPage;
        public PageModel CurrentPage {
            get {
                return m_CurrentPage;
            }
            // Ignores null and the same page. When not dragging, the strip moves to
            // -width×(PageNum-1); for example, width 800 and page 3 give -1600. Needs m_Canvas
            // from InitCommand and a "listPage" ListBox in the view.
            set {
                if( m_CurrentPage != value && value != null ) {
                    if( !IsDrag ) {
                        if( value.PageNum == 1 ) {
                            Canvas.SetLeft( m_Canvas.Children[0], 0 );
                        }
                        else if( value.PageNum == ListPage.Count ) {
                            Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( ListPage.Count - 1 ) );
                        }
                        else {
                            Canvas.SetLeft( m_Canvas.Children[0], -m_Canvas.ActualWidth * ( value.PageNum - 1 ) );
                        }
                    }
                    m_CurrentPage = value;
                    ListBox o_PageListBox = ( ListBox )CurrentWindow.FindName( "listPage" );
                    // The page is marked selected only once the page ListBox already shows items.
                    if( o_PageListBox.Items.Count > 0 ) {
                        m_CurrentPage.IsSelected = true;
                    }
                    RaisePropertyChangedEvent( "CurrentPage" );
                }
            }
        }

        /// <summary>
        /// Working list of the user's apps, shared by pagination, install, uninstall, sync and
        /// catalogue parsing.
        /// </summary>
        public List<App> m_TempListApp { get; set; }

        /// <summary>
        /// Ends as the last page created by CommonPagerMethod; timerLoad_Elapsed checks it for the
        /// placeholder.
        /// </summary>
        public PageModel m_PageModel { get; set; }

        /// <summary>
        /// Number of apps per page before moving to the next one; the placeholder is added on top
        /// of this count.
        /// </summary>
        public const int PageNumber = 20; 
        #endregion

        #region 数据同步
        /// <summary>
        /// Adds one working-list app per tick to the page at tempPageCount, advancing the page when
        /// it reaches PageNumber items. Once all apps are added it disposes the timer, adds the
        /// placeholder to the last page and reloads server data. The timer is stopped while each
        /// tick runs.
        /// </summary>
        private void timerLoad_Elapsed( object sender, ElapsedEventArgs e ) {
            timerLoad.Stop();
            try {
                if( itemCount < m_TempListApp.Count ) {
                    Dispatcher d = Application.Current.Dispatcher;
                    d.BeginInvoke( new Action( () => {
                        if( itemCount < m_TempListApp.Count ) {
                            if( ListPage.Count > tempPageCount ) {
                                if( !( ListPage[tempPageCount].AppList.Count > AppViewModel.PageNumber ) ) {
                                    ListPage[tempPageCount].AppList.Add( m_TempListApp[itemCount] );
                                }

                                if( ListPage[tempPageCount].AppList.Count % AppViewModel.PageNumber == 0 ) {
                                    if( ListPage[tempPageCount].AppList.Where( a => a.Name == "添加" ).Count() == 0 ) {
                                        ListPage[tempPageCount].AppList.Add( new App() { Name = "添加" } );
                                    }
                                    tempPageCount++;
                                }
                            }
                        }
                        itemCount++;
                    } ) );
                }
                else {
                    timerLoad.Stop();
                    timerLoad.Dispose();
                    Dispatcher d = Application.Current.Dispatcher;
                    d.BeginInvoke( new Action( () => {
                        if( m_PageModel.AppList.Where( a => a.Name == "添加" ).Count() == 0 ) {
                            m_PageModel.AppList.Add( new App() { Name = "添加" } );
                            itemCount = 0;
                            LoadServerAppData();
                        }
                    } ) );
                }
            }
            catch( Exception ex ) {
                timerLoad.Stop();
                timerLoad.Dispose();
                throw new Exception( ex.Message );
            }

            //重新启动
            timerLoad.Start();
        }
        private TimeSpan tsUnload = TimeSpan.FromSeconds( 0.1 );
        private System.Timers.Timer timerLoad = new System.Timers.Timer();
        /// <summary>
        /// Index of the next working-list app to add; it is advanced inside the dispatcher action.
        /// </summary>
        private int itemCount = 0;
        /// <summary>
        /// Index of the page currently being filled by the timer.
        /// </summary>
        private int tempPageCount = 0;

        private Visibility m_BusyVisibility;
        /// <summary>
        /// Visible while server data loads; set Hidden or Collapsed once loading or syncing
        /// finishes or fails.
        /// </summary>
        public Visibility BusyVisibility {
            get {
                return m_BusyVisibility;
            }
            set {
                m_BusyVisibility = value;
                RaisePropertyChangedEvent( "BusyVisibility" );
            }
        }

        private List<App> m_obsApp = new List<App>();
        /// <summary>
        /// Catalogue shown to the user: the full parsed list, or a top-eight selection after a
        /// filter command.
        /// </summary>
        public List<App> ObsApp {
            get {
                return m_obsApp;
            }
            set {
                m_obsApp = value;
                RaisePropertyChangedEvent( "ObsApp" );
            }
        }

        private List<App> m_obsTempApp;
        /// <summary>
        /// Full parsed catalogue kept so the filter commands can select from it without refetching.
        /// </summary>
        public List<App> ObsTempApp {
            get {
                return m_obsTempApp;
            }
            set {
                m_obsTempApp = value;
                RaisePropertyChangedEvent( "ObsTempApp" );
            }
        }

        /// <summary>
        /// Fetches the catalogue with action=Find using the cookie credentials and hands the JSON
        /// to GetAppList. Nothing happens without cookies, and any failure only hides the busy
        /// indicator.
        /// </summary>
        void LoadServerAppData() {
            try {
                string UserName = string.Empty;
                string PassWord = string.Empty;
                if( ObsCookieCollection.Count > 0 ) {
                    BusyVisibility = Visibility.Visible;
                    string sCookieInfo = ObsCookieCollection[ObsCookieCollection.Count > 1 ? 1 : 0].Value;
                    string[] sCookieValue = sCookieInfo.Split( '&' );
                    //如果第二个Cookie解析数组为空,则将地一个cookie解析赋给字符串数组sCookieValue
                    if( sCookieValue.Length < 10 ) {
                        string sCookieFirstValue = ObsCookieCollection[0].Value;
                        sCookieValue = sCookieFirstValue.Split( '&' );
                    }
                    int iIndex;
                    for( iIndex = 0; iIndex < sCookieValue.Count(); iIndex++ ) {
                        if( sCookieValue[iIndex].Contains( "loginUserName" ) ) {
                            UserName = sCookieValue[iIndex].Split( '=' )[1];
                        }
                        if( sCookieValue[iIndex].Contains( "loginPassWord" ) ) {
                            PassWord = sCookieValue[iIndex].Split( '=' )[1];
                        }

                        if( !string.IsNullOrEmpty( UserName ) && !string.IsNullOrEmpty( PassWord ) )
                            break;
                    }

                    StringBuilder strUrl = new StringBuilder( GetUriByKey( "WebAPI_App_Path" ) );
                    strUrl.Append( "?action=Find" );
                    strUrl.Append( "&UserName=" + UserName );
                    strUrl.Append( "&PassWord=" + PassWord );
                    strUrl.Append( "&UserID=" + loginUser.ID );

                    StringBuilder jsonResult = CallWebAPI( strUrl );

                    GetAppList( jsonResult.ToString() );
                }
            }
            catch( Exception ex ) {
                BusyVisibility = Visibility.Hidden;
            }
        }

        private string m_IsLoadOver = "false";
        /// <summary>
        /// Holds the strings "true" or "false"; it is reset to "false" after each sync.
        /// </summary>
        public string IsLoadOver {
            get {
                return m_IsLoadOver;
            }
            set {
                m_IsLoadOver = value;
                RaisePropertyChangedEvent( "IsLoadOver" );
            }
        }

        #region 同步应用
        public ICommand SynchronousAppCommand {
            get {
                // The non-generic command ignores the list passed by SynchronousApp; Synchronous
                // reads ObsApp directly.
                return new DelegateCommand( () => {
                    Application.Current.Dispatcher.BeginInvoke( new Action( () => {
                        Synchronous();
                        IsLoadOver = "false";
                        BusyVisibility = Visibility.Hidden;
                    } ) );
                } );
            }
        }

        public ICommand PublishCommand {
            get {
                return new DelegateCommand( () => {
                    Application.Current.Dispatcher.BeginInvoke( new Action( () => {
                        eventAggregator.GetEvent<ShowNewbieGuideEvent>().Publish( loginUser );
                    } ) );
                } );
            }
        }

        //同步本地应用和服务器端应用
        private void Synchronous() {
            bool intToBool = true;
            try {
                if( ObsApp.Where( k => k.IsInstall ).ToList().Count > 0 ) {
                    foreach( App item in ObsApp ) {
                        if( item.IsInstall != intToBool ) {
                            //更新数据
                            if( m_TempListApp.Where( a => a.AppID == item.AppID ).Count() > 0 ) {
                                ParameterizedThreadStart parstart = new ParameterizedThreadStart( DeleteDate );
                                Thread threadWork = new Thread( parstart );
                                object obj = item;
                                threadWork.Start( obj );
                            }
                        }
                        else {
                            if( item.IsInstall == true ) {
                                //添加
                                if( m_TempListApp.Where( a => a.AppID == item.AppID ).Count() == 0 ) {
                                    ParameterizedThreadStart parstart = new ParameterizedThreadStart( AddData );
                                    Thread threadWork = new Thread( parstart );
                                    object obj = item;
                                    threadWork.Start( obj );
                                }
                            }
                        }
                    }
                }
            }
            catch( Exception ex ) {
                throw new Exception( ex.Message );
            }

        }

        /// <summary>
        /// 添加应用数据方法
        /// </summary>
        private void AddData( object obj ) {
            App app = ( App )obj;
            Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                    delegate() {
                    if( m_TempListApp.Where( a => a.AppID == app.AppID ).Count() == 0 ) {
                        BLL_HQ_App appBLL = new BLL_HQ_App();
                        appBLL.InsertApp( app );
                    }
                }
            ) );

            Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                    delegate() {

                    if( m_TempListApp.Where( a => a.AppID == app.AppID ).Count() == 0 ) {
                        m_TempListApp.Add( app );
                        if(CurrentPage==null) {
                            CurrentPage = new PageModel();
                        }
                        CurrentPage.AppList.Insert( 0, app );
                    }
                    BusyVisibility = Visibility.Hidden;
                }
            ) );
        }

        /// <summary>
        /// Deletes from the local store first, then removes the app from the working list and the
        /// current page only; a copy on another page remains there.
        /// </summary>
        private void DeleteDate( object obj ) {
            App app = ( App )obj;
            Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                    delegate() {
                    BLL_HQ_App appBLL = new BLL_HQ_App();
                    appBLL.DeleteApp( app );
                }
            ) );
            Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action(
                    delegate() {                  
                    m_TempListApp.Remove( app );
                    CurrentPage.AppList.Remove( app );
                }
            ) );
        }

        public void SynchronousApp( List<App> serverObsApp ) {
            try {
                // Runs the sync command; the list argument does not reach Synchronous.
                SynchronousAppCommand.Execute( serverObsApp );
            }
            catch( Exception ex ) {
                throw;
            }
        }
        #endregion

        #region Json解析
        /// <summary>
        /// Parses the catalogue JSON into fresh ObsApp and ObsTempApp lists, only when isLogin is
        /// "true". Any parse error ends parsing silently, leaving the apps parsed so far.
        /// </summary>
        void GetAppList( string jsonResult ) {
            try {
                JsonObject jsonObject = new JsonObject( jsonResult.ToString() );
                ObsApp = new List<App>();
                ObsTempApp = new List<App>();
                if( jsonObject["isLogin"].Value == "true" ) {
                    for( int i = 0; i < jsonObject["msg"].Items.Count; i++ ) {
                        App app = new App();
                        app.AppID = jsonObject["msg"].Items[i]["ID"].Value;
                        // An AppID already held locally reuses that local instance, marked
                        // installed, so removals by reference affect both the catalogue and the
                        // pages.
                        if( m_TempListApp.Where( a => a.AppID == app.AppID ).Count() > 0 ) {
                            //如果存在
                            app = m_TempListApp.Where( a => a.AppID == app.AppID ).First();
                            app.IsInstall = true;
                            ObsApp.Add( app );
                            ObsTempApp.Add( app );
                        }
                        else {
                            app.Name = jsonObject["msg"].Items[i]["Name"].Value;
                            app.IsExe = bool.Parse( jsonObject["msg"].Items[i]["IsExe"].Value );
                            int iPageStyle = int.Parse( jsonObject["msg"].Items[i]["PageStyle"].Value );
                            app.PageStyle = iPageStyle;
                            string sPath;
                            if( iPageStyle == 2 ) {
                                sPath = "http://www.zennolio.com/User/App/DetailsFull.aspx?ID=";
                            }
                            else {
                                sPath = "http://www.zennolio.com/User/App/Details.aspx?ID=";
                            }
                            app.AppPath = sPath + app.AppID;
                            app.UserName = loginUser.UserName;
                            string remark = jsonObject["msg"].Items[i]["Remark"].Value;
                            // Remarks longer than 15 characters are cut: a 20-character remark
                            // becomes its first 15 characters plus "...".
                            if( remark.Length > 15 ) {
                                remark = remark.Substring( 0, 15 );
                                remark += "...";
                            }
                            app.Remark = remark;
                            // The server score is halved; "9" becomes 4.5.
                            app.Score = decimal.Parse( jsonObject["msg"].Items[i]["Score"].Value ) / 2;
                            app.Recommend = bool.Parse( jsonObject["msg"].Items[i]["Recommend"].Value );
                            app.InstallCount = int.Parse( jsonObject["msg"].Items[i]["InstallCount"].Value );
                            app.GroupID = int.Parse( jsonObject["msg"].Items[i]["GroupID"].Value );
                            // IsState 0 means not installed; any other integer means installed.
                            app.IsInstall = int.Parse( jsonObject["msg"].Items[i]["IsState"].Value ) == 0 ? false : true;
                            // A space is inserted at position 10, so a date part of 10 characters
                            // followed directly by the time parses as separate date and time.
                            string sInsertDate = jsonObject["msg"].Items[i]["AddTime"].Value.Insert( 10, " " );
                            app.AddTime = DateTime.Parse( sInsertDate );
                            string sPicurlValue;
                            // The exact value "|||||" means no picture and gets a default relative
                            // path; otherwise the last '|'-separated segment is used.
                            if( jsonObject["msg"].Items[i]["Picurl"].Value == "|||||" ) {
                                sPicurlValue = "/AppFiles/AppS64/sucai.png";
                            }
                            else {
                                sPicurlValue = jsonObject["msg"].Items[i]["Picurl"].Value.Split( '|' ).Last();
                            }
                            // Relative picture paths get a fixed host prefix; the image bytes are
                            // then loaded for each new app.
                            if( !sPicurlValue.Contains( "http://" ) ) {
                                sPicurlValue = "http://app.zennolio.com"+ sPicurlValue ;
                            }
                            app.Picurl = sPicurlValue;
                            app.Image = ViewModelBase<HQ_User>.BitmapToBytes( sPicurlValue );
                            ObsApp.Add( app );
                            ObsTempApp.Add( app );
                        }

                    }
                }
            }
            catch( Exception ex ) {
            }
        }

        /// <summary>
        /// 拖动应用
        /// </summary>
        internal static class DragUtils {
            /// <summary>
            /// Returns the first visual ancestor of type T, including obj itself, or null when obj
            /// is null or no ancestor matches.
            /// </summary>
            public static T FindVisualParent<T>( DependencyObject obj ) where T : class {
                while( obj != null ) {
                    if( obj is T )
                        return obj as T;

                    obj = VisualTreeHelper.GetParent( obj );
                }

                return default( T );
            }
        }
        #endregion
        #endregion
    }
}
