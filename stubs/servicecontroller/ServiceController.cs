// Stand-in for System.ServiceProcess.ServiceController, built into GroupChat Config in place of
// Mono's, which cannot control services (setting MachineName throws NotImplementedException).
// There is no Windows service manager here, so every service is unknown: Start, Stop and
// WaitForStatus fail with InvalidOperationException, as the framework's controller does for a
// service that is not installed.
namespace de.obtatra.groupchat
{
	using System;
	using System.ServiceProcess;

	public class ServiceController
	{
		public string MachineName = ".";
		public string ServiceName;

		public void Start()
		{
			throw NotFound();
		}

		public void Stop()
		{
			throw NotFound();
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus)
		{
			throw NotFound();
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
		{
			throw NotFound();
		}

		private Exception NotFound()
		{
			return new InvalidOperationException("Service " + ServiceName + " was not found on computer '" + MachineName + "'.");
		}
	}
}
