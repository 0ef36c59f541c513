/*
 * Converts a .doc or .docx file to XPS by starting Word through COM, opening the document
 * read-only and exporting it. Each failure stage returns an OfficeToXpsConversionResult with its
 * own ConversionResult code and the exception message as text, so callers must check Result before
 * using ResultText as the XPS path. Once Word has started it is quit on every path, and an opened
 * document is closed without saving.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Word;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// Office文档转XPS -- Word opens the document read-only and exports it as XPS.
    /// </summary>
    public static class OfficeToXps
    {
        public static OfficeToXpsConversionResult ConvertToXps(string sourceFilePath, ref string resultFilePath)
        {
            // A missing file returns InvalidFilePath with the source path as the text.
            if (!File.Exists(sourceFilePath))
                return new OfficeToXpsConversionResult(ConversionResult.InvalidFilePath, sourceFilePath);
            // The check ignores case: "Report.DOCX" passes, while ".rtf" returns
            // InvalidFileExtension with ".rtf" as the text.
            string extension = Path.GetExtension(sourceFilePath).ToLowerInvariant();
            if (extension != ".doc" && extension != ".docx")
                return new OfficeToXpsConversionResult(ConversionResult.InvalidFileExtension, extension);
            Type wordType;
            try
            {
                // throwOnError true turns a missing Word registration into an exception, reported
                // as ErrorUnableToAccessOfficeInterop.
                wordType = Type.GetTypeFromProgID("Word.Application", true);
            }
            catch (Exception ex)
            {
                return new OfficeToXpsConversionResult(ConversionResult.ErrorUnableToAccessOfficeInterop, ex.Message);
            }
            _Application word;
            try
            {
                word = (_Application)Activator.CreateInstance(wordType);
            }
            catch (Exception ex)
            {
                return new OfficeToXpsConversionResult(ConversionResult.ErrorUnableToInitializeOfficeApp, ex.Message);
            }
            // Type.Missing fills optional COM arguments so Word uses its defaults; both values are
            // objects because the interop takes them by ref.
            object missing = Type.Missing;
            object doNotSave = WdSaveOptions.wdDoNotSaveChanges;
            try
            {
                _Document document;
                object fileName = sourceFilePath;
                object readOnly = true;
                try
                {
                    document = word.Documents.Open(ref fileName, ref missing, ref readOnly);
                }
                catch (Exception ex)
                {
                    return new OfficeToXpsConversionResult(ConversionResult.ErrorUnableToOpenOfficeFile, ex.Message);
                }
                try
                {
                    // Exports the whole document, optimized for print, into resultFilePath without
                    // opening it afterwards; the 1, 1 page range only applies to wdExportFromTo.
                    document.ExportAsFixedFormat(resultFilePath, WdExportFormat.wdExportFormatXPS, false, WdExportOptimizeFor.wdExportOptimizeForPrint,
                        WdExportRange.wdExportAllDocument, 1, 1, WdExportItem.wdExportDocumentContent, false, true,
                        WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref missing);
                }
                catch (Exception ex)
                {
                    return new OfficeToXpsConversionResult(ConversionResult.ErrorUnableToExportToXps, ex.Message);
                }
                finally
                {
                    // Runs after both a successful and a failed export, before the failure's
                    // return leaves the method.
                    document.Close(ref doNotSave, ref missing, ref missing);
                }
            }
            catch (Exception ex)
            {
                // Catches anything the inner handlers don't, including a failing Close; the outer
                // finally still quits Word.
                return new OfficeToXpsConversionResult(ConversionResult.UnexpectedError, ex.Message);
            }
            finally
            {
                // Also runs for the early return when Open fails, so Word is not left running
                // then.
                word.Quit(ref doNotSave, ref missing, ref missing);
            }
            // resultFilePath comes back unchanged even though it is passed by ref.
            return new OfficeToXpsConversionResult(ConversionResult.OK, resultFilePath);
        }
    }

    public class OfficeToXpsConversionResult
    {
        public OfficeToXpsConversionResult(ConversionResult result, string resultText)
        {
            Result = result;
            ResultText = resultText;
        }

        public ConversionResult Result { get; private set; }

        /// <summary>The XPS file when OK, else what went wrong.</summary>
        public string ResultText { get; private set; }
    }
}
