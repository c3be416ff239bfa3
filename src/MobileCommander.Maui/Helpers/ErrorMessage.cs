/*
 * Static helpers for reporting failures. WriteTraceMessage writes one line to
 * System.Diagnostics.Trace built from the failing method or identifier, its parent method, and the
 * exception's message and inner exception. A null exception leaves those last two parts empty.
 */
namespace MobileCommander.Maui.Helpers;

public class ErrorMessage
{
    public static void WriteDebugMessage(Exception? ex, string callingMethodOrIdentifier, string? parentMethod)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
        });
    }

    /// <summary>
    /// Method that allows writing the error message in the trace output.
    /// </summary>
    public static void WriteTraceMessage(Exception? ex, string callingMethodOrIdentifier, string? parentMethod)
    {
        System.Diagnostics.Trace.Write($"***** FAILED TO EXECUTE: {callingMethodOrIdentifier}" +
                                        $"**** Parent Method: {parentMethod}" +
                                        $"*** {ex?.Message}" +
                                        $"**** {ex?.InnerException} *****");
    }
}
