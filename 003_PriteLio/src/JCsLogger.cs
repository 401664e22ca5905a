using System;

/// <summary>
/// The light-cycle game scripts' logger: the network scripts' logger (log4net's logger named after the calling
/// class), with warnings.
/// </summary>
public class JCsLogger : RenraVelLogging.RenraVelLogger
{
	public JCsLogger(Type type) : base(type)
	{
	}

	public void WarnFormat(string format, params object[] args) { log.WarnFormat(format, args); }
}
