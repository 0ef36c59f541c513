// Working replacement of Prism 4's regions (Microsoft.Practices.Prism.Regions): a ContentControl
// named as a region by the RegionName attached property shows the view registered under that name,
// created through the ServiceLocator, whichever of the two comes first.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionManager : IRegionManager
    {
        private static readonly Dictionary<string, Type> views = new Dictionary<string, Type>();
        private static readonly Dictionary<string, ContentControl> regions = new Dictionary<string, ContentControl>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ContentControl control && e.NewValue is string name)
            {
                regions[name] = control;
                Show(name);
            }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            views[regionName] = viewType;
            Show(regionName);
            return this;
        }

        private static void Show(string name)
        {
            if (regions.TryGetValue(name, out ContentControl control) && views.TryGetValue(name, out Type viewType)
                && (control.Content == null || control.Content.GetType() != viewType))
            {
                control.Content = ServiceLocator.Current.GetInstance(viewType);
            }
        }
    }
}
