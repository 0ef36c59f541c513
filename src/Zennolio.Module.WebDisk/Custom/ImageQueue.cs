/*
 * Loads images on one background thread and hands each finished bitmap back on the UI thread.
 * Queue adds an Image/URL pair to a shared queue under a lock and signals an AutoResetEvent.
 * DownloadImage, started by the static constructor, takes one item per pass, fetches its bytes
 * through Utils.GetImageStream, a CustWebClient or a FileStream, and decodes them into a frozen
 * BitmapImage. The bitmap is raised through the static OnComplete event on the Image's dispatcher,
 * so subscribers get the target Image, its URL and the bitmap. A load that fails or is skipped
 * raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zennolio.Module.WebDisk.Utils;
using System.Net;
using System.Net.Security;

namespace Zennolio.Module.WebDisk.Custom
{
    public static class ImageQueue
    {
        /// <summary>
        /// One queued request: the Image to fill and the URL to load it from.
        /// </summary>
        class ImageQueueInfo
        {
            private Image _image;
            public Image image
            {
                get { return _image; }
                set { _image = value; }
            }
            private string _url;
            public string url
            {
                get { return _url; }
                set { _url = value; }
            }
            private byte[] _imageStream;
            public byte[] ImageStream
            {
                get { return _imageStream; }
                set { _imageStream = value; }
            }

        }
        static void wc_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
        }
        public delegate void CompleteDelegate(Image i, string u, BitmapImage b);
        public static event CompleteDelegate OnComplete;
        /// <summary>
        /// Shared between Queue callers and the worker thread; Enqueue and Dequeue both run under a
        /// lock on this object.
        /// </summary>
        static Queue<ImageQueueInfo> Stacks = new Queue<ImageQueueInfo>();

        static AutoResetEvent autoEvent;
        static Action<ImageQueueInfo, BitmapImage> act;
        static ImageQueue()
        {
            // Starts signaled, so the worker's first WaitOne returns at once. Each Queue call sets
            // it again to wake the worker.
            autoEvent = new AutoResetEvent(true);
            // As a background thread it does not keep the process alive once the foreground
            // threads end.
            Thread t = new Thread(DownloadImage) { Name = "下载图片", IsBackground = true };
            t.Start();
        }

        private static void DownloadImage()
        {
            while (true)
            {
                ImageQueueInfo j = null;
                lock (Stacks)
                {
                    if (Stacks.Count > 0)
                        j = Stacks.Dequeue();
                }
                BitmapImage bmp = null;
                // Only URLs containing one of these extensions anywhere are loaded, so "a.png?x=1"
                // qualifies. Other items are still dequeued, but they are dropped without notice.
                if (j != null && (j.url.Contains(".jpg") || j.url.Contains(".ico") || j.url.Contains(".gif") || j.url.Contains(".bmp") || j.url.Contains(".png")))
                {
                    Uri uri = new Uri(j.url);
                    try
                    {
                        // URLs without this marker go through Utils.GetImageStream. URLs with it
                        // are fetched by scheme: http through CustWebClient and file through
                        // FileStream. Any other scheme leaves bmp null, and nothing is raised.
                        if (!j.url.Contains("disk.example"))
                        {
                            byte[] bArray = new Utils.Utils().GetImageStream(j.url);
                            using (MemoryStream stream = new MemoryStream(bArray))
                            {
                                bmp = new BitmapImage();
                                bmp.BeginInit();
                                // OnLoad decodes the whole image during EndInit, so the stream can
                                // be disposed when the using block ends.
                                bmp.CacheOption = BitmapCacheOption.OnLoad;
                                bmp.StreamSource = stream;
                                bmp.EndInit();
                            }
                        }
                        else
                        {
                            if (string.Equals("http", uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                            {
                                CustWebClient wc = new CustWebClient();
                                using (MemoryStream stream = new MemoryStream(wc.DownloadData(uri)))
                                {
                                    bmp = new BitmapImage();
                                    bmp.BeginInit();
                                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                                    bmp.StreamSource = stream;
                                    bmp.EndInit();
                                }
                            }
                            else if (string.Equals("file", uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                            {
                                using (FileStream fs = new FileStream(j.url, FileMode.Open))
                                {
                                    bmp = new BitmapImage();
                                    bmp.BeginInit();
                                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                                    bmp.StreamSource = fs;
                                    bmp.EndInit();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A download or decode error drops the item. continue also skips the wait
                        // below, so the loop moves straight to the next item.
                        continue;
                    }
                    if (bmp != null)
                    {

                        // Freezing lets the UI thread use a bitmap that this worker thread
                        // created.
                        if (bmp.CanFreeze) bmp.Freeze();

                        // Raises OnComplete on the image's dispatcher, so handlers run on the UI
                        // thread.
                        j.image.Dispatcher.BeginInvoke(new Action<ImageQueueInfo, BitmapImage>((i, b) =>
                        {
                            if (OnComplete != null)
                            {
                                OnComplete(i.image, i.url, b);
                            }
                        }), j, bmp);
                    }
                }
                // Waits only when the queue is empty. An item queued after this check has already
                // called Set, so WaitOne returns at once and the item is not left waiting.
                if (Stacks.Count == 0)
                    autoEvent.WaitOne();
            }
        }

        /// <summary>
        /// Can be called from any thread. Null or empty URLs are ignored, and a repeated URL is
        /// queued again as a new request.
        /// </summary>
        public static void Queue(Image img, String url)
        {
            if (string.IsNullOrEmpty(url)) return;
            lock (Stacks)
            {
                Stacks.Enqueue(new ImageQueueInfo() { url = url, image = img });
                autoEvent.Set();
            }
        }
    }

    /// <summary>
    /// WebClient whose requests give up after 30000 ms (30 s), both while waiting for the response
    /// and while reading the body.
    /// </summary>
    public class CustWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast to HttpWebRequest holds for http URIs, and ImageQueue uses this client only
            // for those.
            HttpWebRequest hw = ((HttpWebRequest)base.GetWebRequest(address));
            hw.Timeout = 30000;
            hw.ReadWriteTimeout = 30000;
            return hw;
        }
    }
}
