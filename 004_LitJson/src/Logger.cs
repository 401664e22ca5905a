/*
 * Static logging front end that writes to System.Console or Unity's Debug log according to one
 * shared mode, and can also queue messages as URLs for a web page. The mode is lazily set to Off
 * on first use unless SetMode ran earlier. SendLogToServer filters messages and enqueues them only
 * when launchType equals SafaryOSLaunchType, and the StartYieldingLogs coroutine drains that queue
 * through Application.ExternalCall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Logger : MonoBehaviour
{
    public enum Mode
    {
        Off,
        Console,
        Debug
    }

    private const int SafaryOSLaunchType = 2;

    /// <summary>
    /// Shared by every method; the first logging call runs InitMode unless SetMode has already set
    /// inited.
    /// </summary>
    private static Mode mode;
    private static bool inited = false;

    /// <summary>
    /// Always picks Off; the value SetMode stores in PlayerPrefs is not read back here.
    /// </summary>
    private static void InitMode()
    {
        mode = Mode.Off;
        inited = true;
    }

    public static void Log (object message)
    {
        if(!inited)
        {
            InitMode();
        }

        if(mode == Mode.Off)
        {
            return;
        }

        // Dropped before printing and before the server queue.
        if(message.ToString().Contains("Packet 3100"))
        {
            return;
        }

        switch(mode)
        {
            case Mode.Console:
                System.Console.Write(message.ToString());
                break;

            case Mode.Debug:
                UnityEngine.Debug.Log(message);
                break;
        }

        SendLogToServer(message.ToString(), "Log");
    }

    public static void LogWarning(object message)
    {
        if(!inited)
        {
            InitMode();
        }

        if(mode == Mode.Off)
        {
            return;
        }

        string messageToSend = message.ToString();

        switch(mode)
        {
            case Mode.Console:
                System.Console.Write(messageToSend);
                break;

            case Mode.Debug:
                UnityEngine.Debug.LogWarning(messageToSend);
                break;
        }

        SendLogToServer(messageToSend, "Warning");
    }

    public static void LogError(object message)
    {
        if(!inited)
        {
            InitMode();
        }

        // No mode check: errors reach Debug.LogError even when the mode is Off.
        UnityEngine.Debug.LogError(message);
        SendLogToServer(message.ToString(), "Error");
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if(!inited)
        {
            InitMode();
        }

        if(message.ToString().Contains("Packet 3100"))
        {
            return;
        }

        // This overload has no Off check, so in Off mode the message skips printing but still goes
        // to SendLogToServer.
        switch(mode)
        {
            case Mode.Console:
                System.Console.Write(message.ToString() + "@" + context.ToString());
                break;

            case Mode.Debug:
                UnityEngine.Debug.Log(message, context);
                // Returns, unlike the other cases, so in Debug mode this overload sends nothing to
                // the server.
                return;
        }

        SendLogToServer(message.ToString() + " Context: " + context.ToString(), "Log");
    }

   
    public static void LogError(object message, UnityEngine.Object context)
    {
        if(!inited)
        {
            InitMode();
        }

        // With mode Off neither case matches, but the message still reaches SendLogToServer.
        switch(mode)
        {
            case Mode.Console:
                System.Console.Write("ERROR: " + message.ToString() + "@" + context.ToString());
                break;

            case Mode.Debug:
                UnityEngine.Debug.LogError(message, context);
                break;
        }

        SendLogToServer(message.ToString() + " Context: " + context.ToString(), "Error");
    }

    public static void SetMode(Mode m)
    {
        mode = m;
        // Stored as the enum's int under DebugLogging; setting inited keeps InitMode from
        // resetting the mode to Off.
        PlayerPrefs.SetInt("DebugLogging", (int)mode);
        inited = true;
    }

    public static Mode GetMode()
    {
        if(!inited)
        {
            InitMode();
        }

        return mode;
    }

    /// <summary>
    /// Yielding the WWW waits for the request; the outcome goes straight to Unity's log rather than
    /// through Logger, so it never queues itself.
    /// </summary>
    static System.Collections.IEnumerator SendRequest(WWW www) 
	{
		yield return www; // Wait until the download is done		

		if (!String.IsNullOrEmpty(www.error)) 		
		{
			UnityEngine.Debug.LogError("Error sending log: " + www.error);
		}
		else 
		{
			UnityEngine.Debug.Log("Log successfully sent to server.");
		}
	}

    #region Old Methods

    public static void InsertTable(int id, string effName, int stickTransform, string sound)
    {
    }

    #endregion

    #region Temporal test methods

    public static void TestYield()
    {   
        
    }

    public static DateTime lastGCTime = DateTime.MinValue;
    public static int localID = 0;
    /// <summary>
    /// Starts at -1, so nothing is queued until it is set to SafaryOSLaunchType.
    /// </summary>
    public static int launchType = -1;
    public static bool isboolstater = false;
    public static Queue<string> logMessageQueue = new Queue<string>(); 
    public static void LogThrottleTest()
    {
       
       
    }
    public static System.Collections.IEnumerator StartYieldingLogs()
    {
        // When launchType differs this waits a single frame; the loop below runs either way.
        if (launchType != SafaryOSLaunchType)
        {
            yield return null;
        }

        {
            while (true)
            {   // logMessageQueue 큐에 저장되어있는 메시지 개체를 가져와 삭제한다.
                // Each URL goes to the page's recv_logger function 25 ms apart, so ten queued
                // messages take about a quarter second.
                while (logMessageQueue.Count > 0) // Loop until we have Dequeued all of the requests
                {
                    string dequed = logMessageQueue.Dequeue();
                    UnityEngine.Application.ExternalCall("recv_logger", dequed);
                    yield return new WaitForSeconds(0.025f); // Pause a little so that we do not spam the server
                    
                }
                // An empty queue is rechecked every 50 ms; the coroutine never finishes by itself.
                yield return new WaitForSeconds(0.05f); // Pause for a little until we check if we have any new requests to send
            }
            
        }
    }

    private static void SendLogToServer(string logMessage, string logType)
    {
        // The prefix filters run before the launch-type check, and a filtered message is never
        // queued.
        if (logMessage.StartsWith("LoadWWW: Map_"))
        {
            return;
        }
        // 무한 페러럴 로드 되는 이유로 예외 리소스 추가
        else if (logMessage.StartsWith("m_LoadWWWClasses[name] = www.assetBundle Map_"))
        {
            return;
        }
        // 무한 페러럴 로드 되는 이유로 예외 리소스 추가
        else if (logMessage.Contains("DongResources_"))
        {
            return;
        }
        // 세이파리 OS 가 아니면 종료
        if(launchType != SafaryOSLaunchType)
        {
            return;
        }
        // 메시지를 가져와 요청에 저장
        logMessageQueue.Enqueue("http://127.0.0.1/api.php?string=" + logMessage + "?logtype=" + logType);
    }

    /// <summary>
    /// Checks the argument, not the launchType field, so it works before that field is set.
    /// </summary>
    public static void ClearLogsFromServer(int _launchType)
    {
        // 세이파리 OS 가 아니면 종료
        if (_launchType != SafaryOSLaunchType)
        {
            return;
        }
        UnityEngine.Application.ExternalCall("recv_logger", "http://127.0.0.1/clear_string.php");
    }
    #endregion
    
}
