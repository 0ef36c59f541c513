/*
 * Adorner that shows one UIElement on top of the element it decorates. The constructor registers
 * the child as both a logical and a visual child, so WPF layout and rendering include it.
 * Measuring reports the adorned element's rendered size, and arranging stretches the child across
 * the whole adorner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SortListView.Extention
{
    public class UIElementAdorner : Adorner
    {
        //child是装饰器中显示的子元素
        UIElement child;

        //构造函数，element是Adorner装饰的对象，child是装饰器中显示的子元素
        public UIElementAdorner(UIElement element, UIElement child): base(element)
        {
            this.child = child;
            this.AddLogicalChild(child);
            this.AddVisualChild(child);
        }
        //获取装饰器中的子元素个数
        protected override int VisualChildrenCount
        {
            get
            {
                // There is always exactly one child, and GetVisualChild returns it for any index.
                return 1;
            }
        }
        /// <summary>  
        /// 获取装饰器的子元素。装饰器有且只有一个子元素。  
        /// </summary>  
        protected override Visual GetVisualChild(int index)
        {
            return child;
        }
        //测量装饰器的大小  
        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            // The adorner takes the adorned element's size, whatever size the child asks for.
            return AdornedElement.RenderSize;
        }
        //摆放装饰器及其子元素的位置  
        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
        //父类FrameworkElement中LogicalChildren属性的重写，获取一个枚举对象，该对象包含用作当前元素的逻辑子级的元素  
        protected override IEnumerator LogicalChildren
        {
            get
            {
                ArrayList list = new ArrayList();
                list.Add(child);
                return list.GetEnumerator();
            }
        }
        public UIElement Child
        {
            get
            {
                return this.child;
            }
        }
    }
}
