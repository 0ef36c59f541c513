/*
 * Routed event arguments with a public field that carries an exception; the constructor just
 * forwards the event and source.
 */
using System;
using System.Windows;

namespace Zennolio.Module.Login.Custom
{
    public class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException;

        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {

        }
    }
}
