/*
 * Result codes: OK is zero and the rest number upward from one, so reordering members changes
 * their stored values.
 */
namespace Zennolio.Module.WebDisk.Custom
{
    public enum ConversionResult
    {
        OK = 0,
        InvalidFilePath,
        InvalidFileExtension,
        UnexpectedError,

        ErrorUnableToInitializeOfficeApp,
        ErrorUnableToOpenOfficeFile,
        ErrorUnableToAccessOfficeInterop,

        ErrorUnableToExportToXps,

    }
}
