/*
 * A control with no logic of its own that exposes a bindable SortDirection, so its template can
 * reflect ascending or descending order.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace SortListView.Extention {
    public class ListSortDecorator : Control {

        /// <summary>
        /// Pointing the default style key at this type makes WPF apply the style keyed by
        /// ListSortDecorator.
        /// </summary>
        static ListSortDecorator() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListSortDecorator), 
                new FrameworkPropertyMetadata(typeof(ListSortDecorator)));
        }
        
        /// <summary>
        /// It is registered without metadata, so the default is Ascending, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(ListSortDirection), typeof(ListSortDecorator));


        public ListSortDirection SortDirection {
            get { return (ListSortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
            
        }
    }
}
