namespace de.obtatra.groupchat.GroupChat_Config
{
	using System;
	using System.ServiceProcess;

	/// <summary>
	/// Stops and starts a Windows service by its name. Where the service cannot be controlled
	/// (not installed, no rights, no service manager) the call answers false instead of throwing.
	/// </summary>
	public class ServiceInstaller
	{
		private static readonly TimeSpan tsTimeout = new TimeSpan(0, 0, 30);

		public static bool StopService(string strServiceName)
		{
			try
			{
				ServiceController objService = new ServiceController(strServiceName);
				objService.Stop();
				objService.WaitForStatus(ServiceControllerStatus.Stopped, tsTimeout);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool StartService(string strServiceName)
		{
			try
			{
				ServiceController objService = new ServiceController(strServiceName);
				objService.Start();
				objService.WaitForStatus(ServiceControllerStatus.Running, tsTimeout);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
