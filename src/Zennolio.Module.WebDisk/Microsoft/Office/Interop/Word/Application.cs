/*
 * Declares local, type-equivalent copies of the Word COM interfaces and enums that OfficeToXps
 * uses. ComImport together with TypeIdentifier lets the runtime match them to Word's own types by
 * Guid. Calls go through IDispatch using the DispIds given, so every DispId and enum value must
 * equal Word's.
 */
namespace Microsoft.Office.Interop.Word {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Word's application object, reached through IDispatch by these dispatch ids.
    /// </summary>
    [Guid("00020970-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [TypeIdentifier]
    public interface _Application {
        [DispId(6)]
        Documents Documents { get; }
        /// <summary>
        /// All three arguments are optional; OfficeToXps passes wdDoNotSaveChanges and Type.Missing
        /// for the rest.
        /// </summary>
        [DispId(1105)]
        void Quit([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
    }

    [Guid("0002096C-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [TypeIdentifier]
    public interface Documents {
        /// <summary>
        /// The arguments after ReadOnly are left out, so Word takes its defaults for them.
        /// </summary>
        [DispId(19)]
        _Document Open([In, MarshalAs(UnmanagedType.Struct)] ref object FileName, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ReadOnly);
    }

    /// <summary>
    /// These values reach Word as plain numbers, so each must equal Word's constant;
    /// wdDoNotSaveChanges (0) closes or quits without saving.
    /// </summary>
    public enum WdSaveOptions {
        wdDoNotSaveChanges = 0,
        wdPromptToSaveChanges = -2,
        wdSaveChanges = -1
    }

    /// <summary>
    /// 18 selects XPS as the output of ExportAsFixedFormat.
    /// </summary>
    public enum WdExportFormat {
        wdExportFormatPDF = 17,
        wdExportFormatXPS = 18
    }

    public enum WdExportOptimizeFor {
        wdExportOptimizeForPrint = 0,
        wdExportOptimizeForOnScreen = 1
    }

    public enum WdExportRange {
        wdExportAllDocument = 0,
        wdExportSelection = 1,
        wdExportCurrentPage = 2,
        wdExportFromTo = 3
    }

    public enum WdExportItem {
        wdExportDocumentContent = 0,
        wdExportDocumentWithMarkup = 7
    }

    public enum WdExportCreateBookmarks {
        wdExportCreateNoBookmarks = 0,
        wdExportCreateHeadingBookmarks = 1,
        wdExportCreateWordBookmarks = 2
    }
}
