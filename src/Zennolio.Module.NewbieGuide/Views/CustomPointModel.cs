/*
 * Plain data holder pairing a WPF Point with integer width and height.
 */
using System.Windows;

namespace Zennolio.Module.NewbieGuide.Views {
	public class CustomPointModel {
		public Point point { get; set; }
		public int width { get; set; }
		public int height { get; set; }
	}
}
