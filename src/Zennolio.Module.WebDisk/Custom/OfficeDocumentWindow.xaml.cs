/*
 * Shows a preview of one file passed to LoadFile, which picks one of three hosts by the file name:
 * an image with wheel zoom and drag panning, a Flash control, or a document viewer fed from an XPS
 * file converted from an Office document. The constructor sizes the window and hooks Loaded and
 * SizeChanged, where native calls change the window style and clip it to a rounded rectangle. The
 * mouse handlers share the transform and translate objects and the dragStart point, so zoom and
 * pan build on each other.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.IO;
namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// OfficeDocumentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OfficeDocumentWindow : Window
    {
        /// <summary>
        /// Last pointer position relative to root; it is set on press and moved forward on every
        /// drag move, so each move adds only the distance since the previous event.
        /// </summary>
        private Point dragStart;

        public OfficeDocumentWindow()
        {
            this.InitializeComponent();
           
            // For a 1920 by 1080 primary screen this gives 1920*0.65-5 = 1243 wide and 1080*0.65-5
            // = 697 high.
            this.Width = SystemParameters.PrimaryScreenWidth*0.65-5;
            this.Height = SystemParameters.PrimaryScreenHeight * 0.65-5;
            this.Loaded += new RoutedEventHandler(OfficeDocumentWindow_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(OfficeDocumentWindow_SizeChanged);
        }

        void OfficeDocumentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //获取窗体句柄
            IntPtr wpfWindow = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // The region is rebuilt from the current ActualWidth and ActualHeight after every size
            // change, including maximize, so the rounded clip keeps matching the window; the last
            // argument asks for a repaint.
            NativeMethods.SetWindowRgn(wpfWindow, NativeMethods.CreateRoundRectRgn(0, 0, System.Convert.ToInt32(ActualWidth), System.Convert.ToInt32(ActualHeight), 5, 5), true);
        }

        /// <summary>
        /// Runs on Loaded because WindowInteropHelper has a native handle only once the window has
        /// been created.
        /// </summary>
        void OfficeDocumentWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //获取窗体句柄
            IntPtr wpfWindow = new System.Windows.Interop.WindowInteropHelper(this).Handle;

            long exstyle = NativeMethods.GetWindowLong(wpfWindow, -16);

            // Reads the value at index -16, clears the bits in the mask and writes it back,
            // leaving all other bits unchanged.
            NativeMethods.SetWindowLongA((int)wpfWindow, -16, (int)(exstyle & ~0xC0000L));

            NativeMethods.SetLayeredWindowAttributes(wpfWindow, 0x30201, 0, 2);

            NativeMethods.SetWindowRgn(wpfWindow, NativeMethods.CreateRoundRectRgn(0, 0, System.Convert.ToInt32(ActualWidth), System.Convert.ToInt32(ActualHeight), 5, 5), true);
        }
        public void LoadFile(string fileName)
        {
            try
            {
                // All three hosts are hidden first, so only the one that matches this file ends up
                // visible.
                ImageView.Visibility = Visibility.Hidden;
                winFormHost.Visibility = Visibility.Hidden;
                documentViewer.Visibility = Visibility.Hidden;
                txtTitle.Text = fileName;
                // Extensions are matched as case-sensitive substrings anywhere in the name, in
                // this order, so the first group that matches wins, and a name that matches none
                // leaves every host hidden.
                if (fileName.Contains(".jpg") || fileName.Contains(".png") || fileName.Contains(".gif") || fileName.Contains(".bmp")||fileName.Contains(".ico"))
                {
                    ImageView.Visibility = Visibility.Visible;
                    BitmapImage image = new BitmapImage(new Uri(fileName, UriKind.RelativeOrAbsolute));
                    image = image.Clone();
                    Photo.Source = image;
                }
                else if (fileName.Contains(".swf") || fileName.Contains(".flv"))
                {
                    winFormHost.Visibility = Visibility.Visible;
                    flashShow.Movie = fileName;
                }
                else if (fileName.Contains(".doc") || fileName.Contains(".docx") || fileName.Contains(".xls") || fileName.Contains(".xlsx") || fileName.Contains(".ppt") || fileName.Contains(".pptx"))
                {
                    documentViewer.Visibility = Visibility.Visible;
                    XpsDocument xpsDoc;
                    // Each conversion writes a file of its own, which the viewer reads its pages
                    // from until the window closes; then it is closed and deleted.
                    string xpsName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xps");
                    // The output name is passed by reference, so the viewer opens whatever path
                    // the converter hands back.
                    OfficeToXpsConversionResult result = OfficeToXps.ConvertToXps(fileName, ref xpsName);
                    // Only OK loads pages; every other result leaves the viewer shown but empty.
                    switch (result.Result)
                    {
                        case ConversionResult.OK:
                            xpsDoc = new XpsDocument(xpsName, FileAccess.Read);
                            documentViewer.Document = xpsDoc.GetFixedDocumentSequence();
                            Closed += (s, e) => { xpsDoc.Close(); File.Delete(xpsName); };
                            break;
                        case ConversionResult.InvalidFilePath:
                            break;
                        case ConversionResult.UnexpectedError:
                            break;
                        case ConversionResult.ErrorUnableToInitializeOfficeApp:
                            break;
                        case ConversionResult.ErrorUnableToOpenOfficeFile:
                            break;
                        case ConversionResult.ErrorUnableToAccessOfficeInterop:
                            break;
                        case ConversionResult.ErrorUnableToExportToXps:
                            break;
                        default:
                            break;
                    }
                }
                else if(fileName.Contains(".rar") || fileName.Contains(".zip"))
                {
                    // Archives get only a message box, with every host still hidden.
                    MessageBox.Show("压缩包预览功能暂未开发");  
                }
            }
            catch (Exception)
            {
                // Any exception thrown while loading, whatever its cause, ends up here and shows
                // this modal dialog.
                Zennolio.Common.Custom.MessageAlert messageWindow = new Zennolio.Common.Custom.MessageAlert(0, "用户提示", "对不起，您的终端尚未安装Office,请安装完成后再使用预览功能！");
                messageWindow.ShowDialog();
            }
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts DragMove, which moves the whole window while the button
            // is held.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        //关闭窗体
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //全屏或者还原
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
                this.WindowState = WindowState.Normal;
            else
            {
                this.WindowState = WindowState.Maximized;
            }

        }

        //鼠标滚轮放大或缩小
        private void Photo_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 获取鼠标当前位置
            Point pCurrent = e.GetPosition(Photo);
            // Each notch multiplies the scale by 1.2 or divides it by 1.2; from 1.0, scrolling
            // down gives 0.833, which the next line raises back to 1.0, so the image never shrinks
            // below its original size.
            double fScale = transform.ScaleX * (e.Delta > 0 ? 1.2 : 1 / 1.2);
            // 缩放限制
            fScale = Math.Max(fScale, 1.0f);
            // 设置图片放缩
            transform.ScaleX = fScale;
            transform.ScaleY = fScale;

            // 如果放缩到原始大小，则将图片恢复到初始位置
            if (fScale == 1.0f)
            {
                translate.X = 0.0f;
                translate.Y = 0.0f;
            }
            else
            {
                // 此处的原理是当鼠标滚轮滚动时，得到鼠标位置，然后鼠标位置不动进行缩放，因此需要将图片平移动相应的位置
                Point pNow = e.GetPosition(Photo);
                // Shifts the translation by the difference between the pointer positions read
                // before and after the scale change, to keep the point under the pointer where it
                // was.
                translate.X += (pNow.X - pCurrent.X);
                translate.Y += (pNow.Y - pCurrent.Y);
            }
        }
        //记录下图片被单击时的位置，以准备下面的拖动操作
        private void Photo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(root);
        }

        // 如果鼠标一直按住图片拖动，则进行拖动处理
        private void Photo_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Point now = e.GetPosition(root);
            // The pointer movement is divided by the current scale; at a scale of 2, a 10 pixel
            // drag moves translate by 5.
            translate.X += (now.X - dragStart.X) / transform.ScaleX;
            translate.Y += (now.Y - dragStart.Y) / transform.ScaleY;
            dragStart = now;
        }
    }
}
