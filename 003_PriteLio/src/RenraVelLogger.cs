using System;
using log4net;

namespace RenraVelLogging
{
	/// <summary>
	/// The light-cycle network scripts' logger: log4net's logger named after the calling class.
	/// </summary>
	public class RenraVelLogger
	{
		protected readonly ILog log;

		public RenraVelLogger(Type type)
		{
			log = LogManager.GetLogger(type);
		}

		public void Debug(object message) { log.Debug(message); }
		public void DebugFormat(string format, params object[] args) { log.DebugFormat(format, args); }
		public void Info(object message) { log.Info(message); }
		public void InfoFormat(string format, params object[] args) { log.InfoFormat(format, args); }
		public void ErrorFormat(string format, params object[] args) { log.ErrorFormat(format, args); }
	}
}
