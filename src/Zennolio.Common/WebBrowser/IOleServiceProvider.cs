/*
 * Declares an OLE service-provider COM interface derived from IUnknown. QueryService asks for
 * interface riid of service guidService and, under PreserveSig, returns the raw HRESULT instead of
 * throwing, with ppvObject marshalled as IDispatch.
 */
using System;
using System.Windows;

namespace Zennolio.Common.WebBrowser
{
    [System.Runtime.InteropServices.ComImport,	System.Runtime.InteropServices.Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),	System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleServiceProvider
    {
        [System.Runtime.InteropServices.PreserveSig]
        int QueryService([System.Runtime.InteropServices.In] ref Guid guidService, [System.Runtime.InteropServices.In] ref Guid riid, [System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] out object ppvObject);
    }
}
