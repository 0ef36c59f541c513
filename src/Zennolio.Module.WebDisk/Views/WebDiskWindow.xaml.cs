/*
 * Code-behind for the web disk window. It binds to a WebDiskViewModel (the parameterless
 * constructor shares one through DiskInstance) and turns mouse and keyboard events into view model
 * changes and commands. Rows carry IsSelect and IsEdit flags, and the handlers treat a row with
 * IsEdit false as the one being renamed. A mouse release outside a TextBox, Enter or Escape ends
 * that edit by setting IsEdit back to true on the first such row. The title bar handlers minimize,
 * maximize, close, drag and detect double clicks, and the maximized state decides which of
 * btnAllRAR and btnAllMore is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zennolio.Common.Model;
using Zennolio.Module.WebDisk.Custom;
using Zennolio.Module.WebDisk.Utils;
using Zennolio.Module.WebDisk.ViewModel;

namespace Zennolio.Module.WebDisk.Views
{
    public partial class WebDiskWindow : Window
    {
        /// <summary>
        /// View model shared with the XAML through DataContext; every handler reads and changes the
        /// file list through it.
        /// </summary>
        private WebDiskViewModel WebDiskVM;
        /// <summary>
        /// Set to 1 by a non-empty drag selection and back to 0 by the next mouse press on the
        /// list, which also clears IsSelectAll.
        /// </summary>
        private int model = 0;

        /// <summary>
        /// Reuses the static DiskInstance, creating it on first use, so windows opened this way
        /// share one view model and its file list.
        /// </summary>
        public WebDiskWindow()
        {
            this.InitializeComponent();
            if (WebDiskViewModel.DiskInstance == null)
                WebDiskViewModel.DiskInstance = new WebDiskViewModel();
            WebDiskVM = WebDiskViewModel.DiskInstance;
            this.DataContext = WebDiskVM;
        }

        

        /// <summary>
        /// Binds to the given view model; DiskInstance is neither read nor set here.
        /// </summary>
        public WebDiskWindow(WebDiskViewModel webDiskViewModel)
        {
            this.InitializeComponent();
            WebDiskVM = webDiskViewModel;
            this.DataContext = WebDiskVM;
        }

        /// <summary>
        /// When the drag covers as many items as the list holds, only IsSelectAll is set; otherwise
        /// each row's IsSelect follows whether its ID is among the dragged items. With five rows,
        /// dragging all five sets IsSelectAll, while dragging two marks those two and unselects the
        /// other three.
        /// </summary>
        private void listPage_DragSelected(object sender, DragSelectedEventArgs e)
        {
            try
            {
                // An empty drag changes nothing, not even model.
                if (e.SelectedItems.Count > 0)
                {
                    model = 1;
                    List<HQ_WebDiskFile> ListHQ_WebDiskFile = Zennolio.Module.WebDisk.Utils.Utils.ConvertIListToList<HQ_WebDiskFile>(e.SelectedItems);
                    if (ListHQ_WebDiskFile != null)
                    {
                        if (ListHQ_WebDiskFile.Count > 0 && ListHQ_WebDiskFile.Count == WebDiskVM.ListHQ_WebDiskFile.Count)
                        {
                            WebDiskVM.IsSelectAll = true;
                        }
                        else
                        {
                            foreach (var item in WebDiskVM.ListHQ_WebDiskFile)
                            {
                                if (ListHQ_WebDiskFile.Where(a => a.ID == item.ID).Count() > 0)
                                {
                                    item.IsSelect = true;
                                }
                                else
                                {
                                    item.IsSelect = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        /// <summary>
        /// A preview event runs before the list's own press handling, so after a drag selection the
        /// first new click clears select-all before any new selection starts.
        /// </summary>
        private void listPage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (model == 1)
            {
                WebDiskVM.IsSelectAll = false;
                model = 0;
            }
        }

        /// <summary>
        /// Hit-tests the release point and, unless it falls inside a TextBox, ends the rename in
        /// progress; a click inside the name box keeps editing.
        /// </summary>
        private void listPage_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(sender as DragSelectListBox);
            HitTestResult result = VisualTreeHelper.HitTest(sender as DragSelectListBox, p);
            if (result != null)
            {
                TextBox buttons = DragUtils.FindVisualParent<TextBox>(result.VisualHit);
                if (buttons == null)
                {
                    if (WebDiskVM.ListHQ_WebDiskFile != null)
                    {
                        if (WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).Count() > 0)
                        {
                            // Only the first row with IsEdit false leaves edit mode per release.
                            WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).First().IsEdit=true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as listPage_PreviewMouseLeftButtonUp, applied to releases on the ListView.
        /// </summary>
        private void listFile_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(sender as ListView);
            HitTestResult result = VisualTreeHelper.HitTest(sender as ListView, p);
            if (result != null)
            {
                TextBox buttons = DragUtils.FindVisualParent<TextBox>(result.VisualHit);
                if (buttons == null)
                {
                    if (WebDiskVM.ListHQ_WebDiskFile != null)
                    {
                        if (WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).Count() > 0)
                        {
                            WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).First().IsEdit = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SearchCommand is run with a null parameter, so the box text is stored in
        /// ObjectEntity.Name before it runs.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                WebDiskVM.ObjectEntity.Name = (sender as TextBox).Text;
                WebDiskVM.SearchCommand.Execute(null);
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Toggles between Maximized and Normal; the tooltip names what the next click does.
        /// Maximized shows btnAllRAR directly and hides btnAllMore, while in Normal size btnAllRAR
        /// is collapsed and reached through btnAllMore.
        /// </summary>
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            btnMax.ToolTip = WindowState == WindowState.Maximized ? "还原" : "最大化";
            if (WindowState == WindowState.Maximized)
            {
                btnAllRAR.Visibility = Visibility.Visible;
                btnAllMore.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnAllRAR.Visibility = Visibility.Collapsed;
                btnAllMore.Visibility = Visibility.Visible;
            }
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Toggles btnAllRAR and moves focus to it.
        /// </summary>
        private void btnAllMore_Click(object sender, RoutedEventArgs e)
        {
            if (btnAllRAR.Visibility == Visibility.Collapsed)
            {
                btnAllRAR.Visibility = Visibility.Visible;
            }
            else
            {
                btnAllRAR.Visibility = Visibility.Collapsed;
            }
            btnAllRAR.Focus();
        }
        /// <summary>
        /// Press counter for the gridTop double-click check; each press's timer resets it to 0.
        /// </summary>
        int i = 0;
        /// <summary>
        /// Each press increments i and starts its own 300 ms timer that resets i to 0. Two presses
        /// within 300 ms give i = 1, then 2, and the even count toggles maximize through
        /// btnMax_Click; a lone press leaves i at 1 until its timer clears it.
        /// </summary>
        private void gridTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            i++;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += delegate(object s, EventArgs e1)
            {
                // Disabling the timer in its first tick makes it fire only once.
                timer.IsEnabled = false;
                i = 0;
            };
            timer.IsEnabled = true;
            if (i%2==0)
            {
                btnMax_Click(sender, e);
            }
        }

        /// <summary>
        /// The first press on a name box only focuses it and marks the event handled, so the
        /// TextBox's own press handling does not place the caret and undo the SelectAll that
        /// GotFocus runs.
        /// </summary>
        private void txtFileName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtFileName = (e.Source as TextBox);
            txtFileName.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Re-attaches the focusing press handler once the box loses focus, so the next click on it
        /// selects the whole name again.
        /// </summary>
        private void txtFileName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtFileName = (e.Source as TextBox);
            txtFileName.PreviewMouseDown+=new MouseButtonEventHandler(txtFileName_PreviewMouseDown);
        }

        /// <summary>
        /// Selects the whole name and detaches the press handler, so clicks position the caret
        /// normally while the box keeps focus. Removing a new delegate instance works because
        /// delegates compare by target and method.
        /// </summary>
        private void txtFileName_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtFileName = (e.Source as TextBox);
            txtFileName.SelectAll();
            txtFileName.PreviewMouseDown -= new MouseButtonEventHandler(txtFileName_PreviewMouseDown);
        }

        /// <summary>
        /// Enter commits the rename and Escape cancels it; both find the row being edited as the
        /// first with IsEdit false.
        /// </summary>
        private void txtFileName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.IsNullOrEmpty((sender as TextBox).Text))
                {
                    // An empty name only shows a message; the edit is still closed below.
                    MessageBox.Show("文件名不允许为空,请重新输入");
                }
                else
                {
                    // A rename is only sent when some row is selected.
                    if (WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsSelect == true).Count() > 0)
                    {
                        string reName = (sender as TextBox).Text;
                        List<HQ_WebDiskFile> editingFiles = WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).ToList();
                        if (editingFiles.Count > 0)
                        {
                            HQ_WebDiskFile editingFile = WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).First();
                            // A row whose ID is "temp" is handed to LostFocus without the typed
                            // name, instead of to ReName, which takes the ID and the new name.
                            if (editingFile.ID == "temp")
                            {
                                WebDiskVM.LostFocus(editingFile);
                            }
                            else
                            {
                                WebDiskVM.ReName(editingFile.ID, reName);
                            }
                        }
                    }
                }
                // Runs after either outcome, empty name included, so Enter always takes the first
                // edited row out of edit mode.
                if (WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).Count() > 0)
                {
                    WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).First().IsEdit = true;
                }
            }
            else if (e.Key == Key.Escape)                //转义字符 编辑状态 取消编辑状态
            {
                List<HQ_WebDiskFile> editingFiles = WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).ToList();
                if (editingFiles.Count > 0)
                {
                    // Escape on a "temp" row removes it from both ListHQ_WebDiskFile and
                    // ListOriginalHQ_WebDiskFile; any other row just leaves edit mode without
                    // ReName being called.
                    if (editingFiles.Where(a => a.ID == "temp").Count() > 0)
                    {
                        List<HQ_WebDiskFile> tempFiles = WebDiskVM.ListHQ_WebDiskFile.Where(a => a.ID == "temp").ToList();
                        // tempFiles is a ToList snapshot, so First() still returns the removed row
                        // when its ID is passed to DeleteModel.
                        WebDiskVM.ListHQ_WebDiskFile.Remove(tempFiles.First());
                        WebDiskVM.DeleteModel(WebDiskVM.ListOriginalHQ_WebDiskFile, tempFiles.First().ID);
                    }
                    else
                    {
                        WebDiskVM.ListHQ_WebDiskFile.Where(a => a.IsEdit == false).First().IsEdit = true;
                    }
                }
            }
            
        }

        private void ShowRightKeyMenu(object sender, MouseButtonEventArgs e)
        {
            // A press on a file's name only focuses it, so the row under the mouse is selected
            // here first: the menu acts on the selection.
            ListBox list = (ListBox)sender;
            ListBoxItem row = list.ContainerFromElement((DependencyObject)e.OriginalSource) as ListBoxItem;
            // ContainerFromElement yields null when the press is outside any row, and the popup
            // then opens on the current selection.
            if (row != null && !row.IsSelected)
                list.SelectedItem = row.DataContext;
            AppPopup.IsOpen = true;
        }

        /// <summary>
        /// Clicking the photo opens the user info popup.
        /// </summary>
        private void imagePhoto_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UserWebDiskInfoPopup.IsOpen = true;
        }

        /// <summary>
        /// The context menu closes as soon as the mouse leaves it.
        /// </summary>
        private void AppPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            AppPopup.IsOpen = false;
        }

        /// <summary>
        /// Finds the ListViewItem around the clicked button and runs OpenWebDiskFolderCommand with
        /// that row's HQ_WebDiskFile.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            var buttons = DragUtils.FindVisualParent<ListViewItem>(button);
            HQ_WebDiskFile hQWebDiskFile = (buttons.DataContext as HQ_WebDiskFile);
            WebDiskVM.OpenWebDiskFolderCommand.Execute(hQWebDiskFile);
        }

        /// <summary>
        /// Same lookup, but the row's data is a FileTransfer passed to OpenDownLoadFolderCommand.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            var buttons = DragUtils.FindVisualParent<ListViewItem>(button);
            FileTransfer fileTransfer = (buttons.DataContext as FileTransfer);
            WebDiskVM.OpenDownLoadFolderCommand.Execute(fileTransfer);
        }

        /// <summary>
        /// Passes the row's FileTransfer to DeleteDownLoadFileCommand.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            var buttons = DragUtils.FindVisualParent<ListViewItem>(button);
            FileTransfer fileTransfer = (buttons.DataContext as FileTransfer);
            WebDiskVM.DeleteDownLoadFileCommand.Execute(fileTransfer);
        }
    

    }
}
