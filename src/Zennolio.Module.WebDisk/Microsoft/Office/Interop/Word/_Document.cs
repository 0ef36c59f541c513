/*
 * Declares a dispatch-only COM view of a Word document that lists just two members: closing the
 * document and exporting it to a fixed format. Because the interface is IDispatch-based, each call
 * is bound by its DispId rather than by vtable position, so declaring only a subset of the members
 * still works.
 */
namespace Microsoft.Office.Interop.Word {
    using System.Runtime.InteropServices;
    using System.Reflection;

    /// <summary>
    /// The Guid and TypeIdentifier attributes let the runtime treat this embedded type as
    /// equivalent to Word's own document interface.
    /// </summary>
    [Guid("0002096B-0000-0000-C000-000000000046")]
    [DefaultMember("Name")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [TypeIdentifier]
    public interface _Document {
        [DispId(1105)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
        /// <summary>
        /// Only OutputFileName and ExportFormat must be given; the defaults export the whole
        /// document, optimized for print, without opening it afterward.
        /// </summary>
        [DispId(552)]
        void ExportAsFixedFormat([In, MarshalAs(UnmanagedType.BStr)] string OutputFileName, [In] WdExportFormat ExportFormat, [In, Optional, DefaultParameterValue(false)] bool OpenAfterExport, [In, Optional, DefaultParameterValue(WdExportOptimizeFor.wdExportOptimizeForPrint)] WdExportOptimizeFor OptimizeFor, [In, Optional, DefaultParameterValue(WdExportRange.wdExportAllDocument)] WdExportRange Range, [In, Optional, DefaultParameterValue(1)] int From, [In, Optional, DefaultParameterValue(1)] int To, [In, Optional, DefaultParameterValue(WdExportItem.wdExportDocumentContent)] WdExportItem Item, [In, Optional, DefaultParameterValue(false)] bool IncludeDocProps, [In, Optional, DefaultParameterValue(true)] bool KeepIRM, [In, Optional, DefaultParameterValue(WdExportCreateBookmarks.wdExportCreateNoBookmarks)] WdExportCreateBookmarks CreateBookmarks, [In, Optional, DefaultParameterValue(true)] bool DocStructureTags, [In, Optional, DefaultParameterValue(true)] bool BitmapMissingFonts, [In, Optional, DefaultParameterValue(false)] bool UseISO19005_1, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FixedFormatExtClassPtr);
    }
}
