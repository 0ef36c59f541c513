/*
 * Walks up the WPF visual tree from an element to the nearest element of a requested type, such as
 * the ListViewItem around a clicked button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zennolio.Module.WebDisk.Views
{
	internal static class DragUtils
	{
		/// <summary>
		/// 需求是这样的，越过某些不是我需要的父类对象，去找到指定的父类对象
		/// 比如我要找到ListViewItem，但是我传入的Source控件是ListViewItem里面的内容(比如按钮...)或者ListView，那么我如何得到ListViewItem对象？
		/// 这里是从一个元素往上找他的父类元素，最后得到我想要的。
		/// obj = VisualTreeHelper.GetParent(obj);可以这样类比，一直转接过去...最后得到父类元素
		/// 
		/// DependencyObject:表示依赖对象的基类...相对于UI元素，并且是VisualTreeHelper的参数类型，因此直接用即可
		/// obj as T：表示可以进行obj到T的类型转换
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject obj) where T : class
		{
			while (obj != null)
			{
				// The starting element is tested first, so it is returned as it is when it already
				// has type T.
				if (obj is T)
					return obj as T;

				obj = VisualTreeHelper.GetParent(obj);
			}
			// Null means the walk reached the root without finding a match.
			return null;
		}

	}
}
