using System;
using log4net;

/// <summary>
/// The light-cycle game scripts' logger: log4net's logger named after the calling class.
/// </summary>
public class JCsLogger
{
	private readonly ILog log;

	public JCsLogger(Type type)
	{
		log = LogManager.GetLogger(type);
	}

	public void Debug(object message) { log.Debug(message); }
	public void DebugFormat(string format, params object[] args) { log.DebugFormat(format, args); }
	public void Info(object message) { log.Info(message); }
	public void WarnFormat(string format, params object[] args) { log.WarnFormat(format, args); }
}
