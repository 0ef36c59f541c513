/*
 * Runs a four-step guide drawn as an overlay over its host window, each step framing one region
 * with a white border, a copy of that region's pixels, an arrow and a text panel. On a Prism
 * ShowNewbieGuideEvent it looks up the Window that contains it, refills four static text builders
 * and captures images of the four regions. It then draws step one; Next and Last move the static
 * step counter Cnt between 1 and 4 and redraw the matching step. CurrentWindow must be set before
 * CutImage, and CutImage must run before any step draws. Step, texts and images live in static
 * fields, so every instance shares them; Close writes a config flag and hides the overlay.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using System.Windows;
using System.Text;
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Media;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Configuration;
using System.Windows.Resources;
using System.Threading;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace Zennolio.Module.NewbieGuide.Views
{
    /// <summary>
    /// UCNewbieGuide.xaml 的交互逻辑
    /// </summary>
    public partial class UCNewbieGuide : UserControl
    {
        #region 成员变量

        /// <summary>
        /// 软件设置
        /// </summary>
        public static StringBuilder SettingMessage = new StringBuilder();
        /// <summary>
        /// 应用选择
        /// </summary>
        public static StringBuilder AppMessage = new StringBuilder();
        /// <summary>
        /// 页码跳转
        /// </summary>
        public static StringBuilder PageMessage = new StringBuilder();
        /// <summary>
        /// 底部功能
        /// </summary>
        public static StringBuilder BottomMessage = new StringBuilder();
        /// <summary>
        /// 引导步骤计数器
        /// </summary>
        public static int Cnt = 1;

        //按顺序保存新手引导文字说明图片的四个变量
        public static BitmapSource OneImage, TwoImage, ThreeImage, FourImage;
        //个人中心、网盘、电子白板、工具箱图片
        public static BitmapImage PersonalCenterImage, WebDiskImage, BlackBoardImage, ToolBoxImage;

        private CustomPointModel cpmPersonalCenter = new CustomPointModel();
        private CustomPointModel cpmWebDisk = new CustomPointModel();
        private CustomPointModel cpmBlackBoard = new CustomPointModel();
        private CustomPointModel cpmToolBox = new CustomPointModel();
        /// <summary>
        /// 获得窗体句柄，使用GetDesktopWindow获取电脑的全屏句柄
        /// </summary>
        /// <returns>窗体句柄</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow(); 

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);//获得设备场景

        /// <summary>
        /// Creates an in-memory DC matching the screen DC; CutMethod selects its target bitmap into
        /// it and copies pixels there with BitBlt.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        static extern bool BitBlt(
    IntPtr hdcDest,  //  目标设备的句柄
    int xDest,  // 目标对象的左上角的X坐标
    int yDest,  // 目标对象的左上角的Y坐标
    int wDest,  // 目标对象的矩形的宽度
    int hDest,  // 目标对象的矩形的长度 
    IntPtr hdcSource,   // 源设备的句柄
    int xSrc,   // 源对象的左上角的X坐标
    int ySrc,  // 源对象的左上角的Y坐标
    CopyPixelOperation rop   // 光栅的操作值
    );
        [DllImport("gdi32")]
        static extern int DeleteObject(IntPtr o);
        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);//删除DC
        [DllImport("user32.dll")]
        static extern bool ReleaseDC(
    IntPtr hWnd, // 窗口的句柄
    IntPtr hDc  // 设备场景的句柄
    );//释放

        /// <summary>
        /// Set by ShowNewbieGuide to the Window found above this control. Every name lookup
        /// (UCSettingRegion, UCAppRegion, bottomStackPanel, UCNewbieGuideRegion) runs against it,
        /// so while it is null those lookups throw.
        /// </summary>
        private Window currentWindow;
        /// <summary>
        /// 当前窗体实例
        /// </summary>
        public Window CurrentWindow
        {
            get { return currentWindow; }
            set { currentWindow = value; }
        }
        #endregion


        #region 截图获取图片等操作
        /// <summary>
        /// 保存为图片
        /// </summary>
        /// <param name="p_FrameworkElement">要保存的对象</param>
        /// <param name="p_FileName">保存图片名</param>
        private void SaveToImage(FrameworkElement p_FrameworkElement, string p_FileName)
        {
            // The NewbieGuide folder under the exe's startup directory is created on first use;
            // the file name is joined onto it.
            if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide"))
            {
                Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide");
            }
            FileStream _FileStream = new FileStream(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide\\" + p_FileName, FileMode.OpenOrCreate);
            // Bitmap size is the element's laid-out size cut to whole numbers. At 96 DPI one
            // device-independent unit is one pixel, so an element measuring 120.7 x 80.4 gives a
            // 120 x 80 PNG.
            RenderTargetBitmap _RenderTargetBitmap = new RenderTargetBitmap((int)p_FrameworkElement.ActualWidth, (int)p_FrameworkElement.ActualHeight, 96, 96, PixelFormats.Default);
            _RenderTargetBitmap.Render(p_FrameworkElement);
            BitmapEncoder _BitmapEncoder = new PngBitmapEncoder();
            _BitmapEncoder.Frames.Add(BitmapFrame.Create(_RenderTargetBitmap));
            // The PNG encoder writes its single frame into the open stream, which is closed right
            // after.
            _BitmapEncoder.Save(_FileStream);
            _FileStream.Close();
            _FileStream.Dispose();
        }
        /// <summary>
        /// 保存为图片
        /// </summary>
        /// <param name="p_FrameworkElement">要保存的对象</param>
        /// <param name="p_FileName">保存图片名</param>
        private void SaveToImage(FrameworkElement p_FrameworkElement, string p_FileName,int value)
        {
            if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide"))
            {
                Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide");
            }
            FileStream _FileStream = new FileStream(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide\\" + p_FileName, FileMode.OpenOrCreate);
            // Works like the two-argument overload but adds value pixels to both dimensions; a 100
            // x 40 element with value 4 gives a 104 x 44 bitmap.
            RenderTargetBitmap _RenderTargetBitmap = new RenderTargetBitmap((int)p_FrameworkElement.ActualWidth + value, (int)p_FrameworkElement.ActualHeight + value, 96, 96, PixelFormats.Default);
            _RenderTargetBitmap.Render(p_FrameworkElement);
            BitmapEncoder _BitmapEncoder = new PngBitmapEncoder();
            _BitmapEncoder.Frames.Add(BitmapFrame.Create(_RenderTargetBitmap));
            _BitmapEncoder.Save(_FileStream);
            _FileStream.Close();
            _FileStream.Dispose();
        }
        /// <summary>
        /// 截取界面从计算点开始的矩形大小的区域，然后保存为图片
        /// </summary>
        public void CutImage()
        {
            // Fills OneImage, ThreeImage and FourImage from the screen and TwoImage from a PNG
            // file. The steps run in order 1 to 4, and the catch swallows any failure, so images
            // after the failing step keep whatever they held from an earlier show, or null.
            try
            {
                int x = 0;
                int y = 0;
                int w = 0;
                int h = 0;
                // CalculationPoint returns screen coordinates, the same space CutMethod reads from
                // the desktop DC.
                CustomPointModel point = CalculationPoint(1);
                x = (int)point.point.X; y = (int)point.point.Y; w = point.width; h = point.height;
                OneImage = ToBitmapSource(CutMethod(x, y, w, h));

                CustomPointModel point1 = CalculationPoint(2);
                x = (int)point1.point.X; y = (int)point1.point.Y; w = point1.width; h = point1.height;
                // A positive width is only possible once case 2 of CalculationPoint has got past
                // its SaveToImage call, so TwoImage.png has just been written. With width zero,
                // TwoImage keeps its earlier value.
                if (point1.width > 0)
                    TwoImage = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\NewbieGuide\\TwoImage.png"));

                CustomPointModel point3 = CalculationPoint(3);
                x = (int)point3.point.X; y = (int)point3.point.Y; w = point3.width; h = point3.height;
                ThreeImage = ToBitmapSource(CutMethod(x, y, w, h));

                CustomPointModel point2 = CalculationPoint(4);
                x = (int)point2.point.X; y = (int)point2.point.Y; w = point2.width; h = point2.height;
                FourImage = ToBitmapSource(CutMethod(x, y, w, h));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 截图方法，指定从x,y开始的width,height长度的图片
        /// </summary>
        /// <param name="cutX">X的坐标</param>
        private Bitmap CutMethod(int cutX, int cutY, int width, int height)
        {
            // Copies the width x height rectangle whose top-left is (cutX, cutY) on the whole
            // desktop. Steps: take the desktop's DC, make a compatible memory DC and bitmap,
            // select the bitmap, blit the screen into it, then wrap it as a GDI+ Bitmap. After
            // that everything is released in reverse order.
            IntPtr handle = GetDesktopWindow();
            IntPtr hdc = GetWindowDC(handle);
            IntPtr memhdc = CreateCompatibleDC(hdc);
            IntPtr hBitmap = CreateCompatibleBitmap(hdc, width, height);
            // SelectObject returns the DC's previous bitmap. It is put back before hBitmap is
            // deleted, because GDI does not delete a bitmap that is still selected into a DC.
            IntPtr oldbmp = SelectObject(memhdc, hBitmap);
            bool retValue = BitBlt(memhdc, 0, 0, width, height, hdc, cutX, cutY, CopyPixelOperation.SourceCopy | (CopyPixelOperation)0x40000000);//CopyPixelOperation.CaptureBlt=  (TRGB)0x40000000
            // The GDI+ Bitmap is built while hBitmap still exists; only then is the handle
            // deleted.
            Bitmap bmp = Bitmap.FromHbitmap(hBitmap);
            SelectObject(memhdc, oldbmp);
            DeleteObject(hBitmap);
            DeleteDC(memhdc);
            // The desktop DC came from GetWindowDC, so it is handed back with ReleaseDC. Only the
            // memory DC this method created is destroyed, with DeleteDC.
            ReleaseDC(handle, hdc);
            return bmp;
        }
        /// <summary>
        /// 将Bitmap转为BitmapSource 
        /// </summary>
        public static BitmapSource ToBitmapSource(Bitmap bmp)
        {
            // Returns null on any failure. A null bmp throws inside the try, so the method returns
            // null and the cleanup calls see a zero handle and a null bitmap.
            BitmapSource result = null;
            IntPtr hBitmap = IntPtr.Zero;
            try
            {
                // GetHbitmap makes a fresh GDI bitmap handle from the GDI+ image; it is the handle
                // freed by DeleteObject below.
                hBitmap = bmp.GetHbitmap();
                result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                result = null;
            }
            // The GDI copy and the screenshot are freed once WPF holds the pixels.
            DeleteObject(hBitmap);
            bmp?.Dispose();
            return result;
        }
        #endregion



        #region 计算方法

        /// <summary>
        /// 计算要截图的点
        /// </summary>
        public CustomPointModel CalculationPoint(int i)
        {
            // Returned unchanged for any i other than 1 to 4, or when a lookup fails, so callers
            // get a zero point and a zero size. Points are on the screen, where CutMethod copies from.
            CustomPointModel point = new CustomPointModel();
            try
            {
                switch (i)
                {
                    case 1:
                        {
                            // Step one frames topBorder inside the content of the settings region.
                            // A missing name makes the next dereference throw, which the catch
                            // turns into the zero model.
                            ContentControl highestUCSetting = CurrentWindow.FindName("UCSettingRegion") as ContentControl;
                            UserControl ucSetting = highestUCSetting.Content as UserControl;
                            Border topBorder = ucSetting.FindName("topBorder") as Border;
                            Window findWindow = Window.GetWindow(topBorder);
                            // PointToScreen gives device pixels on the screen. The origin is cut
                            // to whole pixels so it matches the int arguments of CutMethod.
                            Point borderOrigin = topBorder.PointToScreen(new Point(0, 0));
                            Point pAppBorderPoint = new Point((int)borderOrigin.X, ((int)borderOrigin.Y));
                            CustomPointModel cpm = new CustomPointModel();
                            cpm.point = pAppBorderPoint;
                            // Size comes from the explicitly set Width and Height properties, not
                            // from ActualWidth and ActualHeight as in cases 3 and 4.
                            cpm.width = (int)topBorder.Width;
                            cpm.height = (int)topBorder.Height;
                            point = cpm;
                        }
                        break;
                    case 2:
                        {
                            // Path to the first app tile: first item container of listPage, its
                            // ContentPresenter, the DataTemplate's listApp list, that list's first
                            // container, then the template's button. An empty list makes Items[0]
                            // throw, which returns the zero model.
                            ContentControl highestUCApp = CurrentWindow.FindName("UCAppRegion") as ContentControl;
                            UserControl ucApp = highestUCApp.Content as UserControl;
                            ListBox listbox = ucApp.FindName("listPage") as ListBox;
                            // ContainerFromItem returns null for an item whose container has not
                            // been generated, and that also leaves the zero model.
                            FrameworkElement f1 = listbox.ItemContainerGenerator.ContainerFromItem(listbox.Items[0]) as FrameworkElement;
                            if (f1 != null && f1 is ListBoxItem)
                            {
                                ListBoxItem itemContainer = f1 as ListBoxItem;
                                ContentPresenter p = FindVisualChild<ContentPresenter>(itemContainer);
                                DataTemplate d1 = p.ContentTemplate;
                                ListBox listBoxApp = (ListBox)d1.FindName("listApp", p);
                                FrameworkElement f2 = listBoxApp.ItemContainerGenerator.ContainerFromItem(listBoxApp.Items[0]) as FrameworkElement;
                                // Saves the whole first tile container as TwoImage.png before the
                                // button is measured. CutImage relies on this file being written
                                // whenever a non-zero width comes back.
                                SaveToImage(f2, "TwoImage.png"); 
                                ContentPresenter p2 = FindVisualChild<ContentPresenter>(f2);
                                DataTemplate d2 = p2.ContentTemplate;
                                Button btn = (Button)d2.FindName("button", p2);
                                Window appwin = CurrentWindow;
                                Point borderOrigin = btn.PointToScreen(new Point(0, 0));
                                Point pAppBorderPoint = new Point((int)borderOrigin.X, ((int)borderOrigin.Y));
                                CustomPointModel cpm = new CustomPointModel();
                                cpm.point = pAppBorderPoint;
                                cpm.width = (int)btn.Width;
                                cpm.height = (int)btn.Height;
                                point = cpm;
                            }
                        }
                        break;
                    case 3:
                        {
                            ContentControl highestUCApp = CurrentWindow.FindName("UCAppRegion") as ContentControl;
                            UserControl ucApp = highestUCApp.Content as UserControl;
                            // Step three frames pageBorder. The listbox lookup must also succeed:
                            // if either name is missing, the exception is caught and the zero
                            // model returned.
                            Border pagebd = ucApp.FindName("pageBorder") as Border;
                            ListBox listbox = ucApp.FindName("listbox") as ListBox;
                            FrameworkElement f1 = listbox.ItemContainerGenerator.ContainerFromItem(listbox.Items[0]) as FrameworkElement;
                            Window findWindow = Window.GetWindow(pagebd);
                            Point borderOrigin = pagebd.PointToScreen(new Point(0, 0));
                            Point pAppBorderPoint = new Point((int)borderOrigin.X, ((int)borderOrigin.Y));
                            CustomPointModel cpm = new CustomPointModel();
                            cpm.point = pAppBorderPoint;
                            // Uses the laid-out size, so a border sized by its container is
                            // captured as it is drawn.
                            cpm.width = (int)pagebd.ActualWidth;
                            cpm.height = (int)pagebd.ActualHeight;
                            point = cpm;
                        }
                        break;
                    case 4:
                        {
                            // Step four frames the bottom panel, widened by 10 on each side and
                            // trimmed by 10 at top and bottom. A panel at screen (100, 600) sized
                            // 400 x 60 gives point (90, 610), width 420, height 40.
                            StackPanel StackPanelBottom = CurrentWindow.FindName("bottomStackPanel") as StackPanel;
                            Point borderOrigin = StackPanelBottom.PointToScreen(new Point(0, 0));
                            Point pAppBorderPoint = new Point((int)borderOrigin.X - 10, ((int)borderOrigin.Y + 10));
                            CustomPointModel cpm = new CustomPointModel();
                            cpm.point = pAppBorderPoint;
                            cpm.width = (int)StackPanelBottom.ActualWidth + 20;
                            cpm.height = (int)StackPanelBottom.ActualHeight - 20;
                            point = cpm;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // The partly built result is never assigned on failure, since point only changes
                // on the last line of each case; callers get the zero model.
                return point;
            }
            return point;
        }
        #endregion



        #region 初始化界面


        public UCNewbieGuide()
        {
            // InitializeComponent must run first so the named elements used later exist.
            // LoadCommand only queues work, so the constructor returns before the subscription is
            // made.
            this.InitializeComponent();
            LoadCommand.Execute(null);
        }

        #region 快捷键命令

        /// <summary>
        /// 载入事件
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                // Each read of the property builds a new DelegateCommand. Executing it queues the
                // subscription on the dispatcher at ApplicationIdle, after pending layout and
                // input, instead of running it at once.
                return new DelegateCommand<object>(obj =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Action(() =>
                        {
                            // Inside the Visual Studio designer the process is devenv. There the
                            // method returns before touching the service locator, which has no
                            // container at design time.
                            if (System.Diagnostics.Process.GetCurrentProcess().ProcessName == "devenv")//设计模式
                                return;
                            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                            // Each run of this command adds one more subscription, so
                            // ShowNewbieGuide runs once per subscription whenever the event is
                            // published.
                            eventAggregator.GetEvent<ShowNewbieGuideEvent>().Subscribe(ShowNewbieGuide);
                        }));
                    });
            }
        }

        /// <summary>
        /// 显示初始化窗体
        /// </summary>
        void ShowNewbieGuide(object obj)
        {
            // The search starts at this control and climbs the visual tree. If the control is not
            // yet inside a window, nothing is set and the guide is not shown.
            Window window = FindVisualParent<Window>(this);
            if (window != null)
            {
                CurrentWindow = window;
                InitCommand.Execute(null);
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public ICommand InitCommand
        {
            get
            {
                return new DelegateCommand<object>(obj =>
                    {
                        // Queued at ApplicationIdle, so texts, captures and drawing happen after
                        // pending layout and render work, and positions are read from a window
                        // that is already laid out.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Action(() =>
                        {
                            // Clearing first keeps repeated shows from appending the same text a
                            // second time to the static builders.
                            SettingMessage.Clear();
                            AppMessage.Clear();
                            PageMessage.Clear();
                            BottomMessage.Clear();
                            // Each show starts at step one: the back button hidden, the next one shown.
                            btnLast.Visibility = Visibility.Hidden;
                            btnGuide.Visibility = Visibility.Visible;
                            Cnt = 1;
                            SettingMessage.Append("1. 单击换肤,弹出系统预置的皮肤可供选择，支持自定义;\r\n");
                            SettingMessage.Append("2. 单击设置,弹出下拉菜单,共包含三项内容:\r\n");
                            SettingMessage.Append("   1). 注销,用于注销当前登录用户,也可用于其它用户的切换;\r\n");
                            SettingMessage.Append("   2). 设置,用于设置关闭提示、开机启动、自定义下载路径等;\r\n");
                            SettingMessage.Append("   3). 关于,软件厂商信息、软件版本等;\r\n");
                            SettingMessage.Append("3. 最小化：软件最小化到系统托盘,在托盘中双击或右键即可还原;\r\n");
                            SettingMessage.Append("4. 关闭：退出软件,初次使用系统会提示用户是否最小化到托盘;");

                            //AppMessage
                            AppMessage.Append("1. 单击某应用,弹出应用界面；右键单击应用图标可打开和卸载应用;\r\n");
                            AppMessage.Append("2. 应用图标可拖动排序;\r\n");
                            AppMessage.Append("3. 单击[添加],打开应用市场,在应用市场中可选择应用进行安装;");
                            //PageMessage
                            PageMessage.Append("1. 单击指定页码按钮,可以导航到指定页,也可以通过左右滑动进行翻页;\r\n");
                            PageMessage.Append("2. 页码数量会根据应用的内容和窗口大小自动调整;");
                            //BottomMessage
                            BottomMessage.Append("1. 个人中心\r\n");
                            BottomMessage.Append("   用于设置个人信息,如密码、年级、版本等基础信息的设置;\r\n");
                            BottomMessage.Append("2. 网盘\r\n");
                            BottomMessage.Append("   用于教学资源的网络存储，可上传、下载、预览、文件目录管理等;\r\n");
                            BottomMessage.Append("3. 电子白板\r\n");
                            BottomMessage.Append("   可代替旧式的黑板完成教学任务,并且使用更加方便快捷、自动存储等;\r\n");
                            BottomMessage.Append("4. 工具箱\r\n");
                            BottomMessage.Append("   工具箱中包含了最基本的工具,如计算器、写字板、画图、在线翻译等;");
                            // CutImage must come before Init, because Init reads OneImage. While
                            // this control is hidden, as after Close, the captures do not contain
                            // the guide's own frame.
                            CutImage();
                            Init();
                        }));
                    });
            }
        }
        #endregion


        #region  查找Visual
        /// <summary>
        /// 查找可视Parent
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            // Returns obj itself when it is already a T, otherwise the nearest visual ancestor of
            // type T, or null when the root is passed without a match.
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }

            return null;
        }

        /// <summary>
        /// 查找可视Child
        /// </summary>
        /// <typeparam name="childItem">子元素类型</typeparam>
        /// <param name="obj">对象</param>
        private static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first, pre-order search: each child is tested before its own children, so the
            // first match in visual order wins. Returns null when no descendant has the type.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child); if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            try
            {
                // Removes any frame left from an earlier step before step one's frame is added.
                LayoutRoot.Children.Clear();
                ContentControl highestUCSetting = CurrentWindow.FindName("UCSettingRegion") as ContentControl;
                UserControl ucSetting = highestUCSetting.Content as UserControl;
                Border topBorder = ucSetting.FindName("topBorder") as Border;
                // Here the position is relative to the host window, not the screen, because it
                // becomes a Margin of a child of LayoutRoot; CalculationPoint used screen pixels
                // for the capture.
                Point borderOrigin = topBorder.TransformToAncestor(CurrentWindow).Transform(new Point(0, 0));
                double border = 2;
                txtMessageInfo.Text = SettingMessage.ToString();
                Grid grid = new Grid();
                grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                grid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // The frame sits 2 units outside the border on every side. A topBorder at (300, 5)
                // sized 200 x 40 gives a grid at margin (298, 3) sized 204 x 44, with the capture
                // centred inside at its own pixel size.
                grid.Margin = new Thickness(borderOrigin.X - border, borderOrigin.Y - border, 0, 0);
                grid.Width = topBorder.Width + border * 2;
                grid.Height = topBorder.Height + border * 2;

                // The arrow sits left of the frame and just under it: in the example its right
                // edge is at x 298 and its top at y 3 + 44 = 47.
                gridArrow.Margin = new Thickness(borderOrigin.X - border - gridArrow.ActualWidth, borderOrigin.Y - border + grid.Height, 0, 0);
                SetImageVisibility(imageArrowRT);

                // The text panel goes right under the arrow, its right edge also at the frame's
                // left edge. It is placed with the explicit Width property, while the arrow uses
                // its ActualWidth.
                gridMessageInfo.Margin = new Thickness(borderOrigin.X - border - gridMessageInfo.Width, borderOrigin.Y - border + grid.Height + gridArrow.ActualHeight, 0, 0);
                

                Border bd = new Border();
                bd.CornerRadius = new CornerRadius(3);
                bd.BorderBrush = new SolidColorBrush(Colors.White);
                bd.BorderThickness = new Thickness(border);
                grid.Children.Add(bd);
                Image image = new Image();
                // Stretch None draws OneImage at its pixel size, so at 96 DPI it lines up with the
                // border it was captured from.
                image.Stretch = System.Windows.Media.Stretch.None;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                image.Source = OneImage;
                grid.Children.Add(image);
                LayoutRoot.Children.Add(grid);

                var HighestUCNewbieGuide = CurrentWindow.FindName("UCNewbieGuideRegion") as ContentControl;
                // Showing the region and the guide, hidden by an earlier Close, is the last step, so
                // if any lookup above fails they keep their previous visibility.
                HighestUCNewbieGuide.Visibility = System.Windows.Visibility.Visible;
                this.Visibility = System.Windows.Visibility.Visible;

            }
            catch (Exception)
            {
            }
        }
        #endregion



        #region 辅助方法

        #region appsettings
        public static string GetUriByKey(string key)
        {
            try
            {
                // Reads the exe's own configuration file. Any failure, including a key that is not
                // present, returns an empty string.
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection appsSection = (AppSettingsSection)configuration.GetSection("appSettings");
                return appsSection.Settings[key].Value;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Saved to the exe's appSettings by the settings window's own method, which tells the user
        /// when the file cannot be written.
        /// </summary>
        public static void ChangeConfiguration(string Key, string Value)
        {
            // Passes the pair through to the shared settings helper unchanged.
            Zennolio.Common.Custom.SystemSetting.ChangeConfiguration(Key, Value);
        }
        #endregion

        #region 截图
        private static BitmapSource CopyScreen(int left, int top, int width, int height)
        {
            // Another way to capture: GDI+ CopyFromScreen copies the screen rectangle at (left,
            // top) to the origin of a 32-bit ARGB bitmap of the given size. The using blocks
            // dispose the Graphics and the Bitmap once the BitmapSource has been built.
            using (Bitmap screenBmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(screenBmp))
                {
                    g.CopyFromScreen(left, top, 0, 0, screenBmp.Size);
                    return Imaging.CreateBitmapSourceFromHBitmap(screenBmp.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
            }
        }

        #endregion

        #region SetVisibility
        private void SetImageVisibility(Image img)
        {
            // Chooses by the element's Name: exactly one of the four arrow images becomes Visible
            // and the other three Hidden, so they keep their layout space. An unknown name changes
            // nothing.
            switch (img.Name)
            {
                case "imageArrowRT":
                    {
                        imageArrowRT.Visibility = Visibility.Visible;
                        imageArrowRB.Visibility = Visibility.Hidden;
                        imageArrowLT.Visibility = Visibility.Hidden;
                        imageArrowLB.Visibility = Visibility.Hidden;
                    }; break;
                case "imageArrowRB":
                    {
                        imageArrowRB.Visibility = Visibility.Visible;
                        imageArrowRT.Visibility = Visibility.Hidden;
                        imageArrowLT.Visibility = Visibility.Hidden;
                        imageArrowLB.Visibility = Visibility.Hidden;
                    }; break;
                case "imageArrowLT":
                    {
                        imageArrowLT.Visibility = Visibility.Visible;
                        imageArrowRB.Visibility = Visibility.Hidden;
                        imageArrowRT.Visibility = Visibility.Hidden;
                        imageArrowLB.Visibility = Visibility.Hidden;
                    }; break;
                case "imageArrowLB":
                    {
                        imageArrowLB.Visibility = Visibility.Visible;
                        imageArrowRB.Visibility = Visibility.Hidden;
                        imageArrowLT.Visibility = Visibility.Hidden;
                        imageArrowRT.Visibility = Visibility.Hidden;
                    }; break;
                default:
                    break;
            }
        }
        #endregion



        #endregion



        #region 按钮事件
        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            Last();
        }

        private void btnGuide_Click(object sender, RoutedEventArgs e)
        {
            Next();
        }

        private void btnIKnow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region Put in event

        private void Close()
        {
            //更改配置文件，不再显示新手引导
            ChangeConfiguration("IsShowNewbieGuide", "false");
            // Only the frame and the control's visibility are reset here; Cnt and the arrow states
            // stay until InitCommand resets them on the next show.
            LayoutRoot.Children.Clear();
            this.Visibility = System.Windows.Visibility.Hidden;
        }
        private void Next()
        {

            // Cnt only climbs from 1 to 4, and at 4 a click does nothing. The next button is
            // hidden as soon as step 4 is reached, so it cannot be clicked there.
            if (Cnt < 4)
            {
                Cnt++;
                if (Cnt== 4)
                {
                    btnGuide.Visibility = Visibility.Hidden;
                }
                // The previous step's frame is removed before the new step adds its own to
                // LayoutRoot.
                LayoutRoot.Children.Clear();
                switch (Cnt)
                {
                    case 1:
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            // Joining the current thread with a timeout just blocks it for about
                            // 50 ms, since a thread cannot end while it waits on itself. The
                            // layout then settles a little before positions are read.
                            Thread.CurrentThread.Join(50);
                            Init();
                        }));
                        break;
                    case 2:
                        {
                            SetImageVisibility(imageArrowLT);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                           {
                               SetImageVisibility(imageArrowLT);
                               Thread.CurrentThread.Join(50);
                               // InitTwo has no try block of its own, so a failed lookup throws
                               // out through Next or Last to the click handler.
                               InitTwo(this);
                           }));
                        }
                        break;
                    case 3:
                        {
                            SetImageVisibility(imageArrowLB);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                SetImageVisibility(imageArrowLB);
                                Thread.CurrentThread.Join(50);
                                InitThree(this);
                            }));
                        }
                        break;
                    case 4:
                        {
                            SetImageVisibility(imageArrowRB);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                SetImageVisibility(imageArrowRB);
                                Thread.CurrentThread.Join(50);
                                InitFour(this);
                            }));
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 点击“上一步”之后的操作
        /// </summary>
        private void Last()
        {
            // Cnt only falls from 4 to 1, and at 1 a click does nothing. Besides LayoutRoot, the
            // named Canvas is cleared too.
            if (Cnt > 1)
            {
                Cnt--;
                LayoutRoot.Children.Clear();
                Canvas.Children.Clear();
                switch (Cnt)
                {
                    case 3:
                        {
                            SetImageVisibility(imageArrowLB);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                SetImageVisibility(imageArrowLB);
                                Thread.CurrentThread.Join(50);
                                InitThree(this);
                            }));
                        }
                        break;
                    case 2:
                        {
                            SetImageVisibility(imageArrowLT);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                SetImageVisibility(imageArrowLT);
                                Thread.CurrentThread.Join(50);
                                InitTwo(this);
                            }));
                        }
                        break;
                    case 1:
                        {
                            // Going back to step one redraws it with Init, which re-reads OneImage
                            // and the settings text and shows the right-top arrow.
                            SetImageVisibility(imageArrowRT);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                SetImageVisibility(imageArrowRT);
                                Thread.CurrentThread.Join(50);
                                Init();
                            }));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion



        #region 点击下一步之后的实现

        #region 说明图片2
        private void InitTwo(UCNewbieGuide usercontrol)
        {
            // Follows the same tile path as case 2 of CalculationPoint, so the frame lands on the
            // button whose tile was saved as TwoImage.
            ContentControl highestUCApp = CurrentWindow.FindName("UCAppRegion") as ContentControl;
            UserControl ucApp = highestUCApp.Content as UserControl;
            ListBox listbox = ucApp.FindName("listPage") as ListBox;
            FrameworkElement f1 = listbox.ItemContainerGenerator.ContainerFromItem(listbox.Items[0]) as FrameworkElement;
            if (f1 != null && f1 is ListBoxItem)
            {
                ListBoxItem itemContainer = f1 as ListBoxItem;
                ContentPresenter p = FindVisualChild<ContentPresenter>(itemContainer);
                DataTemplate d1 = p.ContentTemplate;
                ListBox listBoxApp = (ListBox)d1.FindName("listApp", p);
                FrameworkElement f2 = listBoxApp.ItemContainerGenerator.ContainerFromItem(listBoxApp.Items[0]) as FrameworkElement;
                // The first tile's container may not be generated yet: the step then shows no frame.
                if (f2 == null)
                    return;
                ContentPresenter p2 = FindVisualChild<ContentPresenter>(f2);
                DataTemplate d2 = p2.ContentTemplate;
                Button btn = (Button)d2.FindName("button", p2);
                Window appwin = usercontrol.CurrentWindow;
                Window findWindow = Window.GetWindow(btn);
                // A position relative to the window, used for margins; the capture path used
                // screen pixels.
                Point borderOrigin = btn.TransformToAncestor(appwin).Transform(new Point(0, 0));
                double border = 2;
                usercontrol.txtMessageInfo.Text = AppMessage.ToString();
                Grid grid = new Grid();
                grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                grid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                grid.Margin = new Thickness(borderOrigin.X - border, borderOrigin.Y - border, 0, 0);
                grid.Width = btn.Width + border * 2;
                grid.Height = btn.Height + border * 2;

                double x = 0;
                double y = 0;
                double left = 0;
                double bottom = 0;

                // The arrow starts just right of the frame, its top at the frame's vertical
                // middle. A button at (40, 120) sized 80 x 80 gives a frame of 84 x 84 at (38,
                // 118), with the arrow at x = 40 + 84 = 124 and y = 120 + 42 = 162.
                x = borderOrigin.X + grid.Width;
                y = borderOrigin.Y + grid.Height / 2;
                usercontrol.SetImageVisibility(usercontrol.imageArrowLT);
                usercontrol.gridArrow.Margin = new Thickness(x, y, left, bottom);
                // The text panel shares the arrow's left edge and starts right below it.
                usercontrol.gridMessageInfo.Margin = new Thickness(x, y + usercontrol.gridArrow.ActualHeight, 0, 0);

                Border bd = new Border();
                bd.CornerRadius = new CornerRadius(3);
                bd.BorderBrush = new SolidColorBrush(Colors.White);
                bd.BorderThickness = new Thickness(border);
                grid.Children.Add(bd);
                Image image = new Image();
                image.Stretch = System.Windows.Media.Stretch.None;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                // TwoImage is the rendered tile container, which can be larger than the framed
                // button; Stretch None centres it at full size.
                image.Source = TwoImage;
                grid.Children.Add(image);
                usercontrol.LayoutRoot.Children.Add(grid);
            }
        }
        #endregion

        #region 说明图片3
        private void InitThree(UCNewbieGuide usercontrol)
        {
            ContentControl highestUCApp = CurrentWindow.FindName("UCAppRegion") as ContentControl;
            UserControl ucApp = highestUCApp.Content as UserControl;
            Border pagebd = ucApp.FindName("pageBorder") as Border;
            Window appwin = usercontrol.CurrentWindow;
            Window findWindow = Window.GetWindow(pagebd);
            // Same border as case 3 of CalculationPoint, read in window coordinates.
            Point borderOrigin = pagebd.TransformToAncestor(appwin).Transform(new Point(0, 0));
            double border = 2;
            usercontrol.txtMessageInfo.Text = PageMessage.ToString();
            Grid grid = new Grid();
            grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            grid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            grid.Margin = new Thickness(borderOrigin.X - border, borderOrigin.Y - border, 0, 0);
            grid.Width = pagebd.ActualWidth + border * 2;
            grid.Height = pagebd.ActualHeight + border * 2;

            double x = 0;
            double y = 0;
            double left = 0;
            double bottom = 0;
            // The arrow sits above the frame at its horizontal middle, with the text panel above
            // the arrow and shifted left by a third of its width. A border at (500, 700) sized 300
            // x 30, a 60-high arrow and a 240 x 100 panel give arrow (652, 640) and panel (572,
            // 540).
            x = borderOrigin.X + grid.Width / 2;
            y = borderOrigin.Y - usercontrol.gridArrow.ActualHeight; ;
            usercontrol.gridArrow.Margin = new Thickness(x, y, left, bottom);


            usercontrol.gridMessageInfo.Margin = new Thickness(x - usercontrol.gridMessageInfo.ActualWidth / 3, y - usercontrol.gridMessageInfo.ActualHeight, left, bottom);

            Border bd = new Border();
            bd.CornerRadius = new CornerRadius(3);
            bd.BorderBrush = new SolidColorBrush(Colors.White);
            bd.BorderThickness = new Thickness(border);
            grid.Children.Add(bd);
            Image image = new Image();
            image.Stretch = System.Windows.Media.Stretch.None;
            image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            image.Source = ThreeImage;
            grid.Children.Add(image);
            usercontrol.LayoutRoot.Children.Add(grid);
        }
        #endregion

        #region 说明图片4
        private void InitFour(UCNewbieGuide usercontrol)
        {
            StackPanel StackPanelBottom = usercontrol.CurrentWindow.FindName("bottomStackPanel") as StackPanel;
            Window bottomWin = usercontrol.CurrentWindow;
            Window findWindow = Window.GetWindow(StackPanelBottom);
            Point borderOrigin = StackPanelBottom.TransformToAncestor(bottomWin).Transform(new Point(0, 0));
            double border = 2;
            usercontrol.txtMessageInfo.Text = BottomMessage.ToString();
            Grid grid = new Grid();
            grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            grid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // Uses the same 10-unit offsets as case 4 of CalculationPoint, then adds the 2-unit
            // frame. A panel at (100, 600) sized 400 x 60 gives margin (88, 608) and size 424 x
            // 44, enclosing the 420 x 40 capture at (90, 610).
            grid.Margin = new Thickness(borderOrigin.X - border - 10, borderOrigin.Y - border + 10, 0, 0);
            grid.Width = StackPanelBottom.ActualWidth + border * 2 + 20;
            grid.Height = StackPanelBottom.ActualHeight + border * 2 - 20;

            double x = 0;
            double y = 0;
            double left = 0;
            double bottom = 0;
            x = borderOrigin.X + grid.Width / 2;
            // The arrow's bottom ends 20 above the panel's top, centred on the frame: in the
            // example x = 100 + 212 = 312.
            y = (borderOrigin.Y - usercontrol.gridArrow.ActualHeight) - 20;
            usercontrol.gridArrow.Margin = new Thickness(x, y, left, bottom);
            // The text panel is lifted by its own height plus the arrow's height again, which
            // leaves a gap of one arrow height between panel and arrow. It is also shifted left by
            // a third of its explicit Width.
            usercontrol.gridMessageInfo.Margin = new Thickness(x - usercontrol.gridMessageInfo.Width / 3, (y - usercontrol.gridMessageInfo.ActualHeight - usercontrol.gridArrow.ActualHeight), left, bottom);

            Border bd = new Border();
            bd.CornerRadius = new CornerRadius(3);
            bd.BorderBrush = new SolidColorBrush(Colors.White);
            bd.BorderThickness = new Thickness(border);
            grid.Children.Add(bd);
            Image image = new Image();
            image.Stretch = System.Windows.Media.Stretch.None;
            image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            image.Source = FourImage;
            grid.Children.Add(image);
            usercontrol.LayoutRoot.Children.Add(grid);
        }
        #endregion

        #endregion

        #endregion
    }
}
