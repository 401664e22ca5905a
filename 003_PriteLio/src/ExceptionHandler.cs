/*
 * Logs exceptions the AppDomain reports as unhandled. Start subscribes and OnDisable unsubscribes,
 * while the handler logs the message and stack trace for a CLR Exception and the raw object
 * otherwise.
 */
using System;
using UnityEngine;

public class ExceptionHandler : CnBehaviour
{
    public override void Start()
    {
        AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        Logger.LogWarning("ExceptionHandler is listening...");
    }

    public override void OnDisable()
    {
        // Unsubscribing stops the domain from calling this component after it is disabled.
        AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
        Logger.LogError("ExceptionHandler ended");
    }

    private void HandleUnhandledException(System.Object sender, UnhandledExceptionEventArgs e)
    {
        if (e.ExceptionObject is Exception exception)
        {
            Logger.LogError($"Unhandled Exception: {exception.Message}\n{exception.StackTrace}");
        }
        else
        {
            Logger.LogError($"Non-CLR exception caught: {e.ExceptionObject}");
        }
    }
}
