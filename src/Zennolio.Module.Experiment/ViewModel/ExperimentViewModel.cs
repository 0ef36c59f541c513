/*
 * Drives a slide-down panel of lab tools and each tool's download, install and launch cycle. Show
 * and hide requests arrive as aggregator events; showing screenshots the desktop around the anchor
 * element and animates the height of the view's named border. Each of the eleven tools has an
 * integer state: 0 idle, 1 downloading, 2 installed. InitCommand seeds these states from registry
 * markers, and each assignment to CurrentToolName advances one of them by starting a WebClient
 * download, cancelling it, or launching the tool. Download callbacks feed the per-button progress
 * bars and extract the archive into Lab under the startup folder, and ExtractSuccess then deletes
 * the zip and writes the registry marker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VELRINIX.OnlinePreview.Service.zip;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Custom;
using Zennolio.Module.Experiment.Enum;
using Application = System.Windows.Application;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using Forms = System.Windows.Forms;
using System.Drawing;

namespace Zennolio.Module.Experiment.ViewModel
{
    /// <summary>
    /// 仿真实验ViewModel
    /// </summary>
    public class ExperimentViewModel : ViewModelBase<object>
    {
        #region Fields

        /// <summary>
        /// Win32 entry points for the desktop capture in CutMethod, used in a fixed order: take the
        /// desktop window DC, create a compatible memory DC and bitmap, select the bitmap, BitBlt
        /// the pixels, then restore, delete and release in reverse order.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, CopyPixelOperation rop);

        [DllImport("gdi32", EntryPoint = "DeleteObject")]
        private static extern int DeleteObject(IntPtr o);

        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern int DeleteDC(IntPtr hdc);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDc);

        /// <summary>
        /// Top-left corner of the anchor element in the host Window's coordinates. It is set on
        /// each show before Init reads it to choose the screenshot split row and the thumb margins.
        /// </summary>
        private Point m_ControlPoint;
        private Visibility m_ToolboxVisibility = Visibility.Collapsed;
        private Visibility m_IsShowProcess;
        /// <summary>
        /// The last tool chosen. The CurrentToolName setter acts on it at once, and DownAppCommand
        /// and OpenCommand read it again when their dispatched work runs.
        /// </summary>
        private ToolsEnum m_CurrentToolName;
        /// <summary>
        /// Download percentages from 0 to 100, bound to the progress bars. For the first eleven,
        /// the suffix matches ToolsEnum.AppN and the state property that DownloadChanged pairs with
        /// it.
        /// </summary>
        private int m_ProcessValue_btn1;
        private int m_ProcessValue_btn2;
        private int m_ProcessValue_btn3;
        private int m_ProcessValue_btn4;
        private int m_ProcessValue_btn5;
        private int m_ProcessValue_btn6;
        private int m_ProcessValue_btn7;
        private int m_ProcessValue_btn8;
        private int m_ProcessValue_btn9;
        private int m_ProcessValue_btn10;
        private int m_ProcessValue_btn11;
        private int m_ProcessValue_btn12;
        /// <summary>
        /// 总进度数
        /// </summary>
        public int m_ProcessValue = 100;
        
        /// <summary>
        /// 下载线程集合
        /// </summary> 
        public List<Thread> ObsThread = new List<Thread>();
        //具体进度控制
        private Visibility m_IsShowProcess_btn1 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn2 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn3 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn4 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn5 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn6 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn7 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn8 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn9 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn10 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn11 = Visibility.Collapsed;
        private Visibility m_IsShowProcess_btn12 = Visibility.Collapsed;

        #endregion

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExperimentViewModel()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userControl"></param>
        public ExperimentViewModel(UserControl userControl)
        {
            // The view must be assigned before subscribing, because every show and hide handler
            // looks up elements through UCExperiment. Setting ProcessValue to 100 collapses the
            // overall progress bar. InitCommand queues the registry check on the dispatcher, so
            // the tool states are filled in after the constructor returns.
            UCExperiment = userControl;
            //订阅事件
            EventSubscribe();

            //初始化进度条控制
            ProcessValue = 100;

            //初始化安装按钮
            InitCommand.Execute(null);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The view whose named elements (border, imgTop, imgBottom, gridSecond, imageThumb) are
        /// found through FindName. The show and hide paths dereference it without a null check.
        /// </summary>
        private UserControl ucExperiment;

        /// <summary>
        /// 仿真实验Usercontrol
        /// </summary>
        public UserControl UCExperiment
        {
            get { return ucExperiment; }
            set { ucExperiment = value; }
        }


        /// <summary>
        /// Expanded height of the border. The first show with a value of 0 captures it from
        /// ActualHeight. Later shows use it as the animation target and hides use it as the start,
        /// so while it is still 0 a hide animates from 0 to 0.
        /// </summary>
        private double rectHeight;

        /// <summary>
        /// 仿真实验高度
        /// </summary>
        public double borderHeight
        {
            get { return rectHeight; }
            set { rectHeight = value; }
        }

        /// <summary>
        /// 控制程序输入
        /// </summary>
        public Point ControlPoint
        {
            get { return m_ControlPoint; }
            set
            {
                m_ControlPoint = value;
                RaisePropertyChangedEvent("ControlPoint");
            }
        }

        /// <summary>
        /// 工具显示隐藏
        /// </summary>
        public Visibility ToolboxVisibility
        {
            get { return m_ToolboxVisibility; }
            set
            {
                m_ToolboxVisibility = value;
                RaisePropertyChangedEvent("ToolboxVisibility");
            }

        }

        #endregion

        #region Init
        /// <summary>
        /// 订阅事件
        /// </summary>
        protected override void EventSubscribe()
        {
            // The show and hide handlers queue their WPF work on the application dispatcher
            // themselves, so these events can be published from any thread.
            eventAggregator.GetEvent<ShowExperimentEvent>().Subscribe(ShowExperiment);
            eventAggregator.GetEvent<HideExperimentEvent>().Subscribe(HideExperiment);
            eventAggregator.GetEvent<NetworkStateChangedEvent>().Subscribe(NetworkStateChanged);
        }

        /// <summary>
        /// 网络状态发生改变时触发
        /// </summary>
        /// <param name="state"></param>
        private void NetworkStateChanged(int state)
        {
            // Stores only a changed value. DownAppCommand treats NetworkState 0 as online and any
            // other value as offline.
            if (NetworkState != state)
            {
                NetworkState = state;
            }
        }

        /// <summary>
        /// 隐藏仿真实验
        /// </summary>
        /// <param name="obj"></param>
        private void HideExperiment(object obj)
        {
            Debug.WriteLine($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}:隐藏仿真实验");
            // The event payload is passed along, but the hide command's delegate takes no
            // parameter and never reads it.
            HideExperimentCommand.Execute(obj);
        }

        /// <summary>
        /// 隐藏仿真实验
        /// </summary>
        public ICommand HideExperimentCommand
        {
            get
            {
                // Every get builds a new command instance. HideExperiment executes it immediately,
                // so no instance is kept between calls.
                return new DelegateCommand<FrameworkElement>(delegate
                {
                    // The animation touches WPF elements, so it is queued on the UI dispatcher and
                    // starts after Execute returns, not inside it.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {

                        DoubleAnimation myDoubleAnimation = new DoubleAnimation();
                        // Completed is hooked before Begin so that the host region is hidden only
                        // after the 0.3-second collapse finishes. Hiding it right away would
                        // remove the panel before the animation could be seen.
                        myDoubleAnimation.Completed += myDoubleAnimation_Completed;
                        // Starts from the cached expanded height instead of the border's current
                        // size, which keeps hide symmetric with the show animation that targets
                        // the same value.
                        myDoubleAnimation.From = borderHeight;
                        myDoubleAnimation.To = 0;
                        var border = UCExperiment.FindName("border") as Border;
                        myDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                        // The target is resolved by name in the name scope of UCExperiment, which
                        // is why Begin is called with UCExperiment as the containing element.
                        Storyboard.SetTargetName(myDoubleAnimation, border.Name);
                        Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath(Border.HeightProperty));
                        Storyboard storyboard = new Storyboard();
                        storyboard.Children.Add(myDoubleAnimation);
                        storyboard.Begin(UCExperiment);

                    }));

                });
            }
        }

        //动画执行完成之后隐藏
        void myDoubleAnimation_Completed(object sender, EventArgs e)
        {
            // Climbs from the user control to its Window and hides the host region there. Hidden,
            // unlike Collapsed, keeps the region's layout slot.
            var window = FindVisualParent<Window>(UCExperiment);
            ContentControl ctrlMainViewRegion = window.FindName("UCExperimentRegion") as ContentControl;
            ctrlMainViewRegion.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns obj itself when it is already a T, otherwise the nearest visual ancestor of type
        /// T, or null after passing the root without a match. For example, starting from a control
        /// inside a Window, FindVisualParent&lt;Window&gt; climbs one parent at a time until it
        /// reaches the Window.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return null;
        }
        /// <summary>
        /// 显示仿真实验
        /// </summary>
        /// <param name="obj"></param>
        private void ShowExperiment(object obj)
        {
            Debug.WriteLine($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}:打开仿真实验");
            // The payload must be the FrameworkElement that the panel is anchored under. The cast
            // runs on the publisher's thread, before the command queues its work on the
            // dispatcher.
            ShowExperimentCommand.Execute((FrameworkElement)obj);
        }

        /// <summary>
        /// 显示仿真实验
        /// </summary>
        public ICommand ShowExperimentCommand
        {
            get
            {
                return new DelegateCommand<FrameworkElement>(delegate(FrameworkElement element)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        ControlPoint= new Point();
                        // ControlPoint must be set before Init, which reads it.
                        // TransformToAncestor maps the element's own origin (0,0) into the
                        // Window's coordinate space, giving the anchor's top-left corner.
                        ControlPoint = element.TransformToAncestor(FindVisualParent<Window>(UCExperiment)).Transform(new Point(0, 0));
                        ToolboxVisibility = Visibility.Visible;
                        var window = FindVisualParent<Window>(UCExperiment);
                        var experimentRegion = window.FindName("UCExperimentRegion") as ContentControl;
                        experimentRegion.Visibility = Visibility.Visible;
                        // Runs after the host region is made visible and before the grow
                        // animation, so the screenshot halves and thumb margin are recomputed for
                        // the current anchor on every show.
                        Init();

                        var border = UCExperiment.FindName("border") as Border;
                        DoubleAnimation myDoubleAnimation = new DoubleAnimation();
                        myDoubleAnimation.From = 0;
                        // The expanded height is captured only while borderHeight is still 0. By
                        // default the hide animation holds Height at 0 after it ends, so
                        // ActualHeight read on a later show would be 0; the cached value avoids
                        // that.
                        if (borderHeight > 0)
                        {
                            myDoubleAnimation.To = borderHeight;
                        }
                        else
                        {
                            myDoubleAnimation.To = border.ActualHeight;
                            borderHeight = border.ActualHeight;
                        }
                        myDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                        //设置动画要控制的对象
                        Storyboard.SetTargetName(myDoubleAnimation, border.Name);
                        //设置动画要控制的属性
                        Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath(Border.HeightProperty));
                        Storyboard storyboard = new Storyboard();
                        storyboard.Children.Add(myDoubleAnimation);
                        // Begin uses UCExperiment as the name-scope root, so that the border name
                        // set on the animation can be resolved.
                        storyboard.Begin(UCExperiment);
                    }));
                });
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The split row is 15 pixels below the anchor. Example: with the anchor at Y 200 on a
            // 1920x1080 primary screen, intHeight is 215, so imgTop gets a 1920x215 capture from
            // row 0 and imgBottom a 1920x865 capture starting at row 215.
            System.Drawing.Rectangle r = Screen.PrimaryScreen.Bounds;
            var p = ControlPoint;
            var intHeight = (int)(p.Y + 15);

            var imgTop = UCExperiment.FindName("imgTop") as Image;
            var imgBottom = UCExperiment.FindName("imgBottom") as Image;
            var gridSecond = UCExperiment.FindName("gridSecond") as Grid;
            var imgThumb = UCExperiment.FindName("imageThumb") as Image;
            //重新截图
            imgTop.Source = ToBitmapSource(CutMethod(0, 0, r.Width, intHeight));
            imgBottom.Source = ToBitmapSource(CutMethod(0, intHeight, r.Width, r.Height - intHeight));
            //设置遮罩宽度程实验宽度
            gridSecond.Width = r.Width;
            // Margins on both sides place the thumb relative to the anchor. With X 300 and a
            // screen width of 1920, the left margin is 326 and the right margin is 1575, leaving a
            // 19-pixel span between them.
            imgThumb.Margin = new Thickness(p.X + 26, 0, r.Width - p.X - 45, 0);
        }
        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="cutX"></param>
        /// <param name="cutY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Bitmap CutMethod(int cutX, int cutY, int width, int height)
        {
            //创建与显示内存兼容的内存DC
            IntPtr pDesk = GetDesktopWindow();
            // The desktop window DC is the copy source. It is borrowed through GetWindowDC, so it
            // is returned with ReleaseDC at the end rather than deleted like the memory DC.
            IntPtr pDc = GetWindowDC(pDesk);
            // The memory DC and the bitmap are created compatible with the screen DC so BitBlt
            // copies pixels in the same format. The destination always starts at 0,0 and covers
            // width by height pixels, taken from the source starting at row cutY.
            IntPtr pMemDc = CreateCompatibleDC(pDc);
            //创建兼容位图
            IntPtr pBitMap = CreateCompatibleBitmap(pDc, width, height);
            //将兼容DC现在的兼容位图选进设备
            IntPtr pStruct = SelectObject(pMemDc, pBitMap);
            //把屏幕图Bitblt到内存设备环境，最后一个参数一定要是SRCCOPY
            BitBlt(pMemDc, 0, 0, width, height, pDc, 0, cutY, CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt);
            //转换为IMAGE
            Bitmap cutBitmap = System.Drawing.Image.FromHbitmap(pBitMap);
            //还原兼容位图
            SelectObject(pMemDc, pStruct);
            //删除兼容位图
            DeleteObject(pBitMap);
            //删除兼容内存DC
            DeleteDC(pMemDc);
            // Cleanup follows GDI ownership rules. The original object is selected back before
            // DeleteObject, because a bitmap still selected into a DC is not deleted. The memory
            // DC is then deleted, and the borrowed window DC is released last.
            ReleaseDC(pDesk, pDc);
            // The returned Bitmap does not depend on the deleted GDI bitmap, and the caller owns
            // it. Init hands it straight to ToBitmapSource, which disposes it.
            return cutBitmap;
        }

        /// <summary>
        /// 图片转化格式
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static BitmapSource ToBitmapSource(System.Drawing.Bitmap bmp)
        {
            BitmapSource result;
            IntPtr hBitmap = IntPtr.Zero;
            try
            {
                // GetHbitmap creates a separate GDI bitmap, and WPF copies its pixels into the
                // BitmapSource. Int32Rect.Empty selects the whole image.
                hBitmap = bmp.GetHbitmap();
                result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                // Any failure yields null, and Init then assigns null as the Image source, which
                // leaves that image empty.
                result = null;
            }
            // The GDI copy and the screenshot are freed once WPF holds the pixels.
            DeleteObject(hBitmap);
            // Ownership of bmp passes to this method, so callers must not use the Bitmap after the
            // call.
            bmp.Dispose();
            return result;
        }


        /// <summary>
        /// 打开仿真实验
        /// </summary>
        public ICommand OpenExperimentCommand
        {
            get
            {
                return new DelegateCommand<FrameworkElement>(delegate(FrameworkElement element)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        // Only publishes ShowExperimentEvent with the clicked element. The actual
                        // show runs in ShowExperiment of each subscriber, this instance included.
                        eventAggregator.GetEvent<ShowExperimentEvent>().Publish(element);
                    }));

                });
            }
        }

        #endregion

        #region ToolCommand  && ToolUpdate

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess
        {
            get { return m_IsShowProcess; }
            set
            {
                m_IsShowProcess = value;
                RaisePropertyChangedEvent("IsShowProcess");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue
        {
            get { return m_ProcessValue; }
            set
            {
                m_ProcessValue = value;
                RaisePropertyChangedEvent("ProcessValue");
                // Only the exact value 100 collapses the overall bar. The constructor sets 100, so
                // the bar starts hidden, and any other value leaves its visibility unchanged.
                if (value == 100)
                {
                    IsShowProcess = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 打开应用程序
        /// </summary>
        public ICommand OpenAppCommand
        {
            get
            {
                return new DelegateCommand<object>(delegate(object toolsEnum)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        // 保存工具名称
                        CurrentToolName = (ToolsEnum)toolsEnum;
                    }));

                });
            }
        }

        /// <summary>
        /// 下载应用程序
        /// </summary>
        public ICommand DownAppCommand
        {
            get
            {
                return new DelegateCommand<object>(delegate(object toolsEnum)
                {
                    // NetworkState 0 is the online case. Any other value shows the offline alert
                    // and resets the tool's state to 0, undoing the 1 that the CurrentToolName
                    // setter assigned just before this command ran.
                    if (NetworkState == 0)
                    {
                        //当前网络可用
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                        {
                            //创建目录

                            var newPath = Forms.Application.StartupPath + "\\Lab";

                            var curPath = string.Empty;
                            //文件储存路劲
                            var path = string.Empty;
                            //文件储存目录
                            var appDirName = string.Empty;
                            // CurrentToolName is read when the queued action runs. ToolsEnum.None
                            // or any other unmatched value leaves appDirName empty, so path
                            // becomes the Lab folder itself.
                            switch (CurrentToolName)
                            {
                                case ToolsEnum.App1:
                                    appDirName = "初中物理";
                                    break;
                                case ToolsEnum.App2:
                                    appDirName = "初中化学";
                                    break;
                                case ToolsEnum.App3:
                                    appDirName = "初中生物";
                                    break;
                                case ToolsEnum.App4:
                                    appDirName = "高中物理";
                                    break;
                                case ToolsEnum.App5:
                                    appDirName = "高中化学";
                                    break;
                                case ToolsEnum.App6:
                                    appDirName = "高中生物";
                                    break;
                                case ToolsEnum.App7:
                                    appDirName = "幼儿科学";
                                    break;
                                case ToolsEnum.App8:
                                    appDirName = "小学科学";
                                    break;
                                case ToolsEnum.App9:
                                    appDirName = "卡诺图";
                                    break;
                                case ToolsEnum.App10:
                                    appDirName = "数字逻辑";
                                    break;
                                case ToolsEnum.App11:
                                    appDirName = "几何软件";
                                    break;
                            }
                            // Lab subfolder named after the tool. DownloadChanged later builds the
                            // same path as the extraction target.
                            path = newPath + "\\" + appDirName;

                            //判断是否存在改文件夹，没有先创建
                            if (!Directory.Exists(path))
                            {
                                // CreateDirectory also creates the Lab parent if it is missing.
                                Directory.CreateDirectory(path);
                            }

                            // The bare folder name is passed on; ThreadMethod turns it into both
                            // the archive file name and the download URL.
                            DownLoadFile(appDirName);
                        }));
                    }
                    else
                    {
                        // 脱机模式
                        var showMessage = new MessageAlert(0, "脱机模式提醒", "您当前以脱机模式登录，不能安装该功能，请以联机模式登录系统;");
                        // ShowDialog blocks until the alert is closed, and the state reset below
                        // runs only after that.
                        showMessage.ShowDialog();
                        // 还原处理
                        switch (CurrentToolName)
                        {
                            // Sets the first tool back to idle; each case below does the same for
                            // its own tool.
                            case ToolsEnum.App1:
                                CZWLState = 0;
                                break;
                            case ToolsEnum.App2:
                                CZHXState = 0;
                                break;
                            case ToolsEnum.App3:
                                CZSWState = 0;
                                break;
                            case ToolsEnum.App4:
                                GZWLState = 0;
                                break;
                            case ToolsEnum.App5:
                                GZHXState = 0;
                                break;
                            case ToolsEnum.App6:
                                GZSWState = 0;
                                break;
                            case ToolsEnum.App7:
                                YEKXState = 0;
                                break;
                            case ToolsEnum.App8:
                                XXKXState = 0;
                                break;
                            case ToolsEnum.App9:
                                KNTState = 0;
                                break;
                            case ToolsEnum.App10:
                                SZLJState = 0;
                                break;
                            case ToolsEnum.App11:
                                JHRJState = 0;
                                break;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        protected void DownLoadFile(string appDirName)
        {
            try
            {
                // Each download gets its own thread, named after the tool folder and passed that
                // name as its parameter.
                var btThread = new ParameterizedThreadStart(ThreadMethod);
                var downLoadThread = new Thread(btThread);
                downLoadThread.Name = appDirName;
                downLoadThread.Start(appDirName);
                // The thread is added only after Start succeeds. This class adds to ObsThread and
                // never removes from it.
                ObsThread.Add(downLoadThread);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the message text
                // of the original exception.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Runs on the thread started by DownLoadFile, but only starts an asynchronous download and
        /// returns. WebClient then reports progress and completion through the two handlers wired
        /// here.
        /// </summary>
        public void ThreadMethod(object appDirName)
        {
            var client = new WebClient();
            client.DownloadProgressChanged += client_DownloadProgressChanged;
            client.DownloadFileCompleted += client_DownloadFileCompleted;
            //下载URL
            var appUri = GetUriByKey("ExperimentDownUri");
            var downLoadUri = string.Empty;
            var appName = appDirName + ".zip";

            var savePath = Forms.Application.StartupPath + "\\" + appName;
            downLoadUri = appUri + "//" + appName;
            // savePath is also passed as the userToken, so every progress and completion event
            // carries the archive path that DownloadChanged matches on.
            client.DownloadFileAsync(new Uri(downLoadUri), savePath, savePath);
        }

        /// <summary>
        /// 解压zip文件
        /// </summary>
        /// <param name="archivePath"></param>
        /// <param name="decompressionPath"></param>
        /// <param name="tool"></param>
        private void Extract(string archivePath, string decompressionPath, ToolsEnum tool)
        {
            // A new extractor is made for each archive. ExtractSuccess is handed over as the
            // callback, and it receives the tool value back so it knows which archive to clean up.
            var zipClass = new zipClass();
            zipClass.Extract(archivePath, decompressionPath, string.Empty, tool, ExtractSuccess);
        }

        /// <summary>
        /// 解压成功
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <param name="tool"></param>
        private void ExtractSuccess(string str, double value, ToolsEnum tool)
        {
            try
            {
                var path = Forms.Application.StartupPath;
                // Runs once per finished extraction. It deletes the downloaded zip from the
                // startup folder, writes the tool's registry marker so that InitCommand reports
                // the tool as installed next time, and hides its progress bar.
                switch (tool)
                {
                    case ToolsEnum.App1:
                        // Delete runs before the marker is written, so if Delete throws, the empty
                        // catch ends the method and neither the marker nor the bar update happens.
                        // A zip that is already missing does not throw.
                        File.Delete(path + "\\初中物理.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentJuniorPhysical.ToString());
                        IsShowProcess_btn1 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App2:
                        File.Delete(path + "\\初中化学.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentJuniorChemical.ToString());
                        IsShowProcess_btn2 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App3:
                        File.Delete(path + "\\初中生物.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentJuniorBiological.ToString());
                        IsShowProcess_btn3 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App4:
                        File.Delete(path + "\\高中物理.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentHighPhysical.ToString());
                        IsShowProcess_btn4 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App5:
                        File.Delete(path + "\\高中化学.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentHighChemical.ToString());
                        IsShowProcess_btn5 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App6:
                        File.Delete(path + "\\高中生物.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentHighBiological.ToString());
                        IsShowProcess_btn6 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App7:
                        File.Delete(path + "\\幼儿科学.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentYoungScience.ToString());
                        IsShowProcess_btn7 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App8:
                        File.Delete(path + "\\小学科学.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentPrimaryScience.ToString());
                        IsShowProcess_btn8 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App9:
                        File.Delete(path + "\\卡诺图.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentKarnaugh.ToString());
                        IsShowProcess_btn9 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App10:
                        File.Delete(path + "\\数字逻辑.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentLogic.ToString());
                        IsShowProcess_btn10 = Visibility.Collapsed;
                        break;
                    case ToolsEnum.App11:
                        File.Delete(path + "\\几何软件.zip");
                        writeRegeditKey(ExperimentEnum.ExperimentGeometric.ToString());
                        IsShowProcess_btn11 = Visibility.Collapsed;
                        break;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 下载文件进度变化事件
        /// </summary>
        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Progress events pass the save path from UserState to the shared router with
            // completed set to false.
            DownloadChanged(sender, (string)e.UserState, e.ProgressPercentage, false);
        }

        /// <summary>
        /// 下载完成事件 -- the file is complete and closed, so it is unpacked now, once
        /// </summary>
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Only a download that ends without cancellation or error reaches the router, with the
            // percentage forced to 100 and completed set to true. A download cancelled in the
            // state-0 branch of DownloadChanged stops here.
            if (!e.Cancelled && e.Error == null)
                DownloadChanged(sender, (string)e.UserState, 100, true);
        }

        /// <summary>
        /// Picks the branch by the first tool folder name found anywhere in curPath, checked in
        /// order from tool 1 to tool 11. State 0 means the user cancelled, so the sending WebClient
        /// is cancelled, disposed and its bar reset to 0. Otherwise the bar shows the percentage;
        /// on completion, the archive is extracted into Lab plus the folder name and the state
        /// becomes 2.
        /// </summary>
        private void DownloadChanged(object sender, string curPath, int progressPercentage, bool completed)
        {
            //获取应用保存路径
            var path = Forms.Application.StartupPath + "\\Lab";

            if (curPath.Contains("初中物理"))
            {
                if (CZWLState == 0)
                {
                    ProcessValue_btn1 = 0;
                    // sender is the WebClient that raised the event. Cancelling it makes its
                    // completion event report Cancelled, which client_DownloadFileCompleted
                    // filters out.
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    // While the state stays 1, each progress event only moves this tool's bar.
                    ProcessValue_btn1 = progressPercentage;
                    if (completed)
                    {
                        // Extract receives the zip path itself, taken from the userToken, and the
                        // Lab subfolder that DownAppCommand created.
                        Extract(curPath, path + "\\初中物理", ToolsEnum.App1);
                        // State 2 makes the next selection of this tool open it instead of
                        // downloading it again.
                        CZWLState = 2;
                    }
                }

            }
            else if (curPath.Contains("初中化学"))
            {
                // Same cancel-or-progress handling as the first tool, applied to ToolsEnum.App2
                // and its bar.
                if (CZHXState == 0)
                {
                    ProcessValue_btn2 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {

                    ProcessValue_btn2 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\初中化学", ToolsEnum.App2);
                        CZHXState = 2;
                    }
                }
            }
            else if (curPath.Contains("初中生物"))
            {
                // Same handling for ToolsEnum.App3, paired with ProcessValue_btn3.
                if (CZSWState == 0)
                {
                    ProcessValue_btn3 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn3 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\初中生物", ToolsEnum.App3);
                        CZSWState = 2;
                    }
                }
            }
            else if (curPath.Contains("高中物理"))
            {
                // Same handling for ToolsEnum.App4, paired with ProcessValue_btn4.
                if (GZWLState == 0)
                {
                    ProcessValue_btn4 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn4 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\高中物理", ToolsEnum.App4);
                        GZWLState = 2;
                    }
                }
            }
            else if (curPath.Contains("高中化学"))
            {
                // Same handling for ToolsEnum.App5, paired with ProcessValue_btn5.
                if (GZHXState == 0)
                {
                    ProcessValue_btn5 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn5 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\高中化学", ToolsEnum.App5);
                        GZHXState = 2;
                    }
                }
            }
            else if (curPath.Contains("高中生物"))
            {
                // Same handling for ToolsEnum.App6, paired with ProcessValue_btn6.
                if (GZSWState == 0)
                {
                    ProcessValue_btn6 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn6 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\高中生物", ToolsEnum.App6);
                        GZSWState = 2;
                    }
                }
            }
            else if (curPath.Contains("幼儿科学"))
            {
                // Same handling for ToolsEnum.App7, paired with ProcessValue_btn7.
                if (YEKXState == 0)
                {
                    ProcessValue_btn7 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn7 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\幼儿科学", ToolsEnum.App7);
                        YEKXState = 2;
                    }
                }
            }
            else if (curPath.Contains("小学科学"))
            {
                // Same handling for ToolsEnum.App8, paired with ProcessValue_btn8.
                if (XXKXState == 0)
                {
                    ProcessValue_btn8 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn8 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\小学科学", ToolsEnum.App8);
                        XXKXState = 2;
                    }
                }
            }
            else if (curPath.Contains("卡诺图"))
            {
                // Same handling for ToolsEnum.App9, paired with ProcessValue_btn9.
                if (KNTState == 0)
                {
                    ProcessValue_btn9 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn9 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\卡诺图", ToolsEnum.App9);
                        KNTState = 2;
                    }
                }
            }
            else if (curPath.Contains("数字逻辑"))
            {
                // Same handling for ToolsEnum.App10, paired with ProcessValue_btn10.
                if (SZLJState == 0)
                {
                    ProcessValue_btn10 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {

                    ProcessValue_btn10 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\数字逻辑", ToolsEnum.App10);
                        SZLJState = 2;
                    }
                }
            }
            else if (curPath.Contains("几何软件"))
            {
                // Last branch, for ToolsEnum.App11. A path that matches no folder name changes
                // nothing.
                if (JHRJState == 0)
                {
                    ProcessValue_btn11 = 0;
                    var client = sender as WebClient;
                    client.CancelAsync();
                    client.Dispose();
                }
                else
                {
                    ProcessValue_btn11 = progressPercentage;
                    if (completed)
                    {
                        Extract(curPath, path + "\\几何软件", ToolsEnum.App11);
                        JHRJState = 2;
                    }
                }
            }
        }

        /// <summary>
        /// 打开应用命令
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                // The parameter is ignored and CurrentToolName decides which tool runs. Each
                // tool's executable is labdig.exe in its own Lab subfolder, and a usage event
                // carrying the tool's ExperimentEnum value is published before launch.
                return new DelegateCommand<object>(delegate (object toolsEnum)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        var path = Forms.Application.StartupPath + "\\Lab";
                        var appPath = string.Empty;
                        switch (CurrentToolName)
                        {
                            case ToolsEnum.App1:
                                appPath = path + "\\初中物理\\labdig.exe";
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentJuniorPhysical);
                                break;
                            case ToolsEnum.App2:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentJuniorChemical);
                                appPath = path + "\\初中化学\\labdig.exe";
                                break;
                            case ToolsEnum.App3:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentJuniorBiological);
                                appPath = path + "\\初中生物\\labdig.exe";
                                break;
                            case ToolsEnum.App4:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentHighPhysical);
                                appPath = path + "\\高中物理\\labdig.exe";
                                break;
                            case ToolsEnum.App5:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentHighChemical);
                                appPath = path + "\\高中化学\\labdig.exe";
                                break;
                            case ToolsEnum.App6:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentHighBiological);
                                appPath = path + "\\高中生物\\labdig.exe";
                                break;
                            case ToolsEnum.App7:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentYoungScience);
                                appPath = path + "\\幼儿科学\\labdig.exe";
                                break;
                            case ToolsEnum.App8:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentPrimaryScience);
                                appPath = path + "\\小学科学\\labdig.exe";
                                break;
                            case ToolsEnum.App9:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentKarnaugh); 
                                appPath = path + "\\卡诺图\\labdig.exe";
                                break;
                            case ToolsEnum.App10:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentLogic);
                                appPath = path + "\\数字逻辑\\labdig.exe";
                                break;
                            case ToolsEnum.App11:
                                eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)ExperimentEnum.ExperimentGeometric);
                                appPath = path + "\\几何软件\\labdig.exe";
                                break;
                        }
                        // Takes the file name and cuts it at the first dot, so a path ending in
                        // labdig.exe gives labdig.
                        string processName = appPath.Split('\\').Last().Split('.').First();

                            try
                            {
                                Process[] allProcess = Process.GetProcesses();
                                // Every running process whose name contains that text is killed
                                // before launch. Because all tools share the same executable name,
                                // starting one tool also closes any tool that is already open.
                                if (allProcess.Where(a => a.ProcessName.Contains(processName)).Count() > 0)
                                {
                                    var SendProcess = Process.GetProcesses().Where(a => a.ProcessName.Contains(processName));
                                    foreach (Process process in SendProcess)
                                    {
                                        process.Kill();

                                    }
                                }
                                // 启动应用程序
                                Process.Start(new ProcessStartInfo(appPath)
                                {
                                    UseShellExecute = true,
                                    WorkingDirectory = path,
                                });

                                // Reached only after Process.Start returns without throwing. A
                                // failure jumps to the alert and skips this call.
                                ChangeConfiguration("IsOpenExperiment", "true");

                            }
                            catch (Exception)
                            {
                                // Any exception in this block, whether from listing, killing or
                                // starting processes, shows the same not-found alert.
                                var showMessage = new MessageAlert(0, "找开应用出错", "未找到相关资源!");
                                showMessage.ShowDialog();
                            }
                        }));

                });
            }
        }
        /// <summary>
        /// 当前选择的工具
        /// </summary>
        public ToolsEnum CurrentToolName
        {
            get { return m_CurrentToolName; }
            set
            {
                m_CurrentToolName = value;
                // The setter acts as the per-tool state machine. State 0 shows the bar, moves to 1
                // and starts the download. State 1 moves back to 0 and hides the bar, so the next
                // progress event cancels that tool's WebClient. State 2 launches the tool.
                // ToolsEnum.None is only stored.
                if (value != ToolsEnum.None)
                {
                    switch (value)
                    {
                        case ToolsEnum.App1:
                            switch (CZWLState)
                            {
                                case 0:
                                    IsShowProcess_btn1 = Visibility.Visible;
                                    // The state moves to 1 before DownAppCommand runs, because the
                                    // command's offline path resets this same state back to 0.
                                    CZWLState = 1;
                                    // DownAppCommand reads CurrentToolName, which was already
                                    // stored above, rather than the value passed here.
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    // Setting the state back to 0 is how an active download is
                                    // cancelled; DownloadChanged acts on the next event the client
                                    // raises.
                                    CZWLState = 0;
                                    IsShowProcess_btn1 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    // OpenCommand also reads CurrentToolName, so the argument
                                    // passed here has no effect.
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App2:
                            switch (CZHXState)
                            {
                                case 0:
                                    // Same three-state handling for the second tool, using
                                    // CZHXState and the second bar.
                                    IsShowProcess_btn2 = Visibility.Visible;
                                    CZHXState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    CZHXState = 0;
                                    IsShowProcess_btn2 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App3:
                            switch (CZSWState)
                            {
                                case 0:
                                    // Same three-state handling for the third tool.
                                    IsShowProcess_btn3 = Visibility.Visible;
                                    CZSWState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    CZSWState = 0;
                                    IsShowProcess_btn3 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App4:
                            switch (GZWLState)
                            {
                                case 0:
                                    // Same three-state handling for the fourth tool.
                                    IsShowProcess_btn4 = Visibility.Visible;
                                    GZWLState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    GZWLState = 0;
                                    IsShowProcess_btn4 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App5:
                            switch (GZHXState)
                            {
                                case 0:
                                    // Same three-state handling for the fifth tool.
                                    IsShowProcess_btn5 = Visibility.Visible;
                                    GZHXState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    GZHXState = 0;
                                    IsShowProcess_btn5 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App6:
                            switch (GZSWState)
                            {
                                case 0:
                                    // Same three-state handling for the sixth tool.
                                    IsShowProcess_btn6 = Visibility.Visible;
                                    GZSWState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    GZSWState = 0;
                                    IsShowProcess_btn6 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App7:
                            switch (YEKXState)
                            {
                                case 0:
                                    // Same three-state handling for the seventh tool.
                                    IsShowProcess_btn7 = Visibility.Visible;
                                    YEKXState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    YEKXState = 0;
                                    IsShowProcess_btn7 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App8:
                            switch (XXKXState)
                            {
                                case 0:
                                    // Same three-state handling for the eighth tool.
                                    IsShowProcess_btn8 = Visibility.Visible;
                                    XXKXState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    XXKXState = 0;
                                    IsShowProcess_btn8 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App9:
                            switch (KNTState)
                            {
                                case 0:
                                    // Same three-state handling for the ninth tool.
                                    IsShowProcess_btn9 = Visibility.Visible;
                                    KNTState = 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    KNTState = 0;
                                    IsShowProcess_btn9 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App10:
                            switch (SZLJState)
                            {
                                case 0:
                                    // Same three-state handling for the tenth tool.
                                    IsShowProcess_btn10 = Visibility.Visible;
                                    SZLJState= 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    SZLJState= 0;
                                    IsShowProcess_btn10 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                        case ToolsEnum.App11:
                            switch (JHRJState)
                            {
                                case 0:
                                    // Same three-state handling for the eleventh tool, the last
                                    // one this setter knows.
                                    IsShowProcess_btn11 = Visibility.Visible;
                                    JHRJState= 1;
                                    DownAppCommand.Execute(value);
                                    break;
                                case 1:
                                    JHRJState= 0;
                                    IsShowProcess_btn11 = Visibility.Collapsed;
                                    break;
                                case 2:
                                    OpenCommand.Execute(value);
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn1
        {
            get { return m_IsShowProcess_btn1; }
            set
            {
                // Shown when the first tool's download starts, and collapsed when the user cancels
                // it or ExtractSuccess finishes.
                m_IsShowProcess_btn1 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn1");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn1
        {
            get { return m_ProcessValue_btn1; }
            set
            {
                // Set by DownloadChanged to the WebClient percentage, to 100 on completion, or to
                // 0 on cancellation.
                m_ProcessValue_btn1 = value;
                RaisePropertyChangedEvent("ProcessValue_btn1");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn2
        {
            get { return m_IsShowProcess_btn2; }
            set
            {
                // Visibility of the second bar, toggled by the CurrentToolName setter and
                // ExtractSuccess just as for the first tool.
                m_IsShowProcess_btn2 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn2");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn2
        {
            get { return m_ProcessValue_btn2; }
            set
            {
                // Second tool's percentage, written only by DownloadChanged.
                m_ProcessValue_btn2 = value;
                RaisePropertyChangedEvent("ProcessValue_btn2");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn3
        {
            get { return m_IsShowProcess_btn3; }
            set
            {
                m_IsShowProcess_btn3 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn3");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn3
        {
            get { return m_ProcessValue_btn3; }
            set
            {
                m_ProcessValue_btn3 = value;
                RaisePropertyChangedEvent("ProcessValue_btn3");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn4
        {
            get { return m_IsShowProcess_btn4; }
            set
            {
                m_IsShowProcess_btn4 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn4");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn4
        {
            get { return m_ProcessValue_btn4; }
            set
            {
                m_ProcessValue_btn4 = value;
                RaisePropertyChangedEvent("ProcessValue_btn4");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn5
        {
            get { return m_IsShowProcess_btn5; }
            set
            {
                m_IsShowProcess_btn5 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn5");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn5
        {
            get { return m_ProcessValue_btn5; }
            set
            {
                m_ProcessValue_btn5 = value;
                RaisePropertyChangedEvent("ProcessValue_btn5");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn6
        {
            get { return m_IsShowProcess_btn6; }
            set
            {
                m_IsShowProcess_btn6 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn6");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn6
        {
            get { return m_ProcessValue_btn6; }
            set
            {
                m_ProcessValue_btn6 = value;
                RaisePropertyChangedEvent("ProcessValue_btn6");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn7
        {
            get { return m_IsShowProcess_btn7; }
            set
            {
                m_IsShowProcess_btn7 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn7");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn7
        {
            get { return m_ProcessValue_btn7; }
            set
            {
                m_ProcessValue_btn7 = value;
                RaisePropertyChangedEvent("ProcessValue_btn7");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn8
        {
            get { return m_IsShowProcess_btn8; }
            set
            {
                m_IsShowProcess_btn8 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn8");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn8
        {
            get { return m_ProcessValue_btn8; }
            set
            {
                m_ProcessValue_btn8 = value;
                RaisePropertyChangedEvent("ProcessValue_btn8");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn9
        {
            get { return m_IsShowProcess_btn9; }
            set
            {
                m_IsShowProcess_btn9 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn9");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn9
        {
            get { return m_ProcessValue_btn9; }
            set
            {
                m_ProcessValue_btn9 = value;
                RaisePropertyChangedEvent("ProcessValue_btn9");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn10
        {
            get { return m_IsShowProcess_btn10; }
            set
            {
                m_IsShowProcess_btn10 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn10");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn10
        {
            get { return m_ProcessValue_btn10; }
            set
            {
                m_ProcessValue_btn10 = value;
                RaisePropertyChangedEvent("ProcessValue_btn10");
            }
        }


        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn11
        {
            get { return m_IsShowProcess_btn11; }
            set
            {
                m_IsShowProcess_btn11 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn11");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn11
        {
            get { return m_ProcessValue_btn11; }
            set
            {
                m_ProcessValue_btn11 = value;
                RaisePropertyChangedEvent("ProcessValue_btn11");
            }
        }

        /// <summary>
        ///     进度条是否显示
        /// </summary>
        public Visibility IsShowProcess_btn12
        {
            get { return m_IsShowProcess_btn12; }
            set
            {
                m_IsShowProcess_btn12 = value;
                RaisePropertyChangedEvent("IsShowProcess_btn12");
            }
        }

        /// <summary>
        ///     进度条的值
        /// </summary>
        public int ProcessValue_btn12
        {
            get { return m_ProcessValue_btn12; }
            set
            {
                m_ProcessValue_btn12 = value;
                RaisePropertyChangedEvent("ProcessValue_btn12");
            }
        }
        #endregion

        #region 仿真实验工具

        #region 安装仿真实验工具
        /// <summary>
        /// 检查是否安装指定名称的仿真实验
        /// </summary>
        public ICommand InitCommand
        {
            get
            {
                return new DelegateCommand<object>(delegate (object obj)
                {
                    //检查是否已经安装
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        // Each tool's state becomes 2 if its registry marker subkey exists and 0
                        // otherwise. State 1 never comes from here, so re-running this command
                        // marks a tool that is still downloading as idle.
                        CZWLState = IsRegeditKeyExist(ExperimentEnum.ExperimentJuniorPhysical.ToString()) ? 2 : 0;
                        CZHXState = IsRegeditKeyExist(ExperimentEnum.ExperimentJuniorChemical.ToString()) ? 2 : 0;
                        CZSWState = IsRegeditKeyExist(ExperimentEnum.ExperimentJuniorBiological.ToString()) ? 2 : 0;
                        GZWLState = IsRegeditKeyExist(ExperimentEnum.ExperimentHighPhysical.ToString()) ? 2 : 0;
                        GZHXState = IsRegeditKeyExist(ExperimentEnum.ExperimentHighChemical.ToString()) ? 2 : 0;
                        GZSWState = IsRegeditKeyExist(ExperimentEnum.ExperimentHighBiological.ToString()) ? 2 : 0;
                        YEKXState = IsRegeditKeyExist(ExperimentEnum.ExperimentYoungScience.ToString()) ? 2 : 0;
                        XXKXState = IsRegeditKeyExist(ExperimentEnum.ExperimentPrimaryScience.ToString()) ? 2 : 0;
                        KNTState = IsRegeditKeyExist(ExperimentEnum.ExperimentKarnaugh.ToString()) ? 2 : 0;
                        SZLJState = IsRegeditKeyExist(ExperimentEnum.ExperimentLogic.ToString()) ? 2 : 0;
                        JHRJState = IsRegeditKeyExist(ExperimentEnum.ExperimentGeometric.ToString()) ? 2 : 0;
                    }));
                }
                    );
            }

        }

        /// <summary>
        /// 读取注册表
        /// </summary>
        /// <param name="ExperimentName"></param>
        /// <returns></returns>
        private bool IsRegeditKeyExist(string ExperimentName)
        {
            // CreateSubKey opens the key or creates it when absent, which needs write access to
            // LocalMachine. Any exception, including denied access, yields false, so the tool
            // shows as not installed.
            try
            {
                //注册表中LocalMachine
                var constRegistry = Microsoft.Win32.Registry.LocalMachine;
                //子项目
                var constLocalMachine = constRegistry.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\陕西教育人人通综合服务平台");
                var Experiment = constLocalMachine.CreateSubKey("Experiment");
                //获取所有实验仿真的数据
                var listName = Experiment.GetSubKeyNames();
                // Names are compared exactly, ordinal and case-sensitive, against the
                // ExperimentEnum name passed in.
                foreach (var keyName in listName)
                {
                    //如果存在改实验仿真
                    if (keyName == ExperimentName)
                    {
                        constRegistry.Close();
                        return true;
                    }
                }

                constRegistry.Close();
                // An empty Experiment key, or one without a matching subkey, gives false.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //安装成功之后写入注册表
        private void writeRegeditKey(string ItemKeyName)
        {
            try
            {
                // The marker is an empty subkey named after the ExperimentEnum value, placed under
                // Experiment beneath the application's key in Uninstall. This is exactly the path
                // IsRegeditKeyExist lists.
                var constRegistry = Microsoft.Win32.Registry.LocalMachine;
                // Any failure here, such as missing write access to LocalMachine, is swallowed,
                // and the next InitCommand then reports the tool as not installed.
                var regCheck = constRegistry.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall", true);
                var Item = regCheck.CreateSubKey("陕西教育人人通综合服务平台");
                var Tool = Item.CreateSubKey("Experiment");
                var Lab = Tool.CreateSubKey(ItemKeyName);

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 仿真实验下载与打开状态

        /// <summary>
        /// First tool's state: 0 idle, 1 downloading, 2 installed. InitCommand, the CurrentToolName
        /// setter, DownAppCommand's offline path and DownloadChanged all write it, and change
        /// notification exposes it to bindings.
        /// </summary>
        public int CZWLState
        {
            get { return m_CZWLState; }
            set
            {
                m_CZWLState = value;
                RaisePropertyChangedEvent("CZWLState");
            }
        }
        int m_CZWLState;

        /// <summary>
        /// Second tool's state, with the same three values and the same writers.
        /// </summary>
        public int CZHXState
        {
            get { return m_CZHXState; }
            set
            {
                m_CZHXState = value;
                RaisePropertyChangedEvent("CZHXState");
            }
        }
        int m_CZHXState;

        /// <summary>
        /// Third tool's state, with the same three values.
        /// </summary>
        public int CZSWState
        {
            get { return m_CZSWState; }
            set
            {
                m_CZSWState = value;
                RaisePropertyChangedEvent("CZSWState");
            }
        }
        int m_CZSWState;

        /// <summary>
        /// Fourth tool's state, with the same three values.
        /// </summary>
        public int GZWLState
        {
            get { return m_GZWLState; }
            set
            {
                m_GZWLState = value;
                RaisePropertyChangedEvent("GZWLState");
            }
        }
        int m_GZWLState;

        /// <summary>
        /// Fifth tool's state, with the same three values.
        /// </summary>
        public int GZHXState
        {
            get { return m_GZHXState; }
            set
            {
                m_GZHXState = value;
                RaisePropertyChangedEvent("GZHXState");
            }
        }
        int m_GZHXState;

        /// <summary>
        /// Sixth tool's state, with the same three values.
        /// </summary>
        public int GZSWState
        {
            get { return m_GZSWState; }
            set
            {
                m_GZSWState = value;
                RaisePropertyChangedEvent("GZSWState");
            }
        }
        public int m_GZSWState;

        /// <summary>
        /// Seventh tool's state, with the same three values.
        /// </summary>
        public int YEKXState
        {
            get { return m_YEKXState; }
            set
            {
                m_YEKXState = value;
                RaisePropertyChangedEvent("YEKXState");
            }
        }
        int m_YEKXState;

        /// <summary>
        /// Eighth tool's state, with the same three values.
        /// </summary>
        public int XXKXState
        {
            get { return m_XXKXState; }
            set
            {
                m_XXKXState = value;
                RaisePropertyChangedEvent("XXKXState");
            }
        }
        int m_XXKXState;

        /// <summary>
        /// Ninth tool's state, with the same three values.
        /// </summary>
        public int KNTState
        {
            get { return m_KNTState; }
            set
            {
                m_KNTState = value;
                RaisePropertyChangedEvent("KNTState");
            }
        }
        int m_KNTState;

        /// <summary>
        /// Tenth tool's state, with the same three values.
        /// </summary>
        public int SZLJState
        {
            get { return m_SZLJState; }
            set
            {
                m_SZLJState = value;
                RaisePropertyChangedEvent("SZLJState");
            }
        }
        int m_SZLJState;

        /// <summary>
        /// Eleventh tool's state, with the same three values. It is last in every switch over
        /// ToolsEnum in this class.
        /// </summary>
        public int JHRJState
        {
            get { return m_JHRJState; }
            set
            {
                m_JHRJState = value;
                RaisePropertyChangedEvent("JHRJState");
            }
        }
        int m_JHRJState;
        #endregion

        #endregion
    }
}
