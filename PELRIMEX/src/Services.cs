/*
 * Queries, starts and stops Windows services by name through System.ServiceProcess. Each call
 * looks the service up again, comparing names without regard to case, and returns or reports false
 * when nothing matches. Errors are shown as a plain message unless silent is set.
 */
using System;
using System.ServiceProcess;
using Thr = PELRIMEX.Threads.Th;

namespace PELRIMEX {
	public static class Services {

		private static ServiceController GetService(string serviceName) {
			ServiceController[] services = ServiceController.GetServices();
			for(int i = 0, n = services.Length; i < n; ++i) if(services[i].ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase)) return services[i];
			return null;
		}

		public static bool IsRunning(string serviceName, bool silent = false) {
			try {
				ServiceControllerStatus status = ServiceControllerStatus.Stopped;
				// Polls up to 31 times at 100 ms intervals, about 3.1 s in all, and stops early on
				// Running or Stopped; a state still pending at the end gives false.
				for(uint cnt = 0; cnt <= 30; ++cnt) {
					// A fresh controller on each pass makes sure Status reflects the current
					// state.
					ServiceController s = GetService(serviceName);
					if(s == null) return false;
					Thr.Wait(100);
					status = s.Status;
					if(status == ServiceControllerStatus.Running || status == ServiceControllerStatus.Stopped) break;
				}
				return status == ServiceControllerStatus.Running;
			} catch(Exception x) {
				if(!silent) Interface.UI.Say(x.Message);
			}
			return false;
		}

		public static void Start(string serviceName, bool silent = false) {
			try {
				ServiceController s = GetService(serviceName);
				if(s == null) return;
				s.Start();
				// WaitForStatus throws if Running is not reached within 5 s, and that exception
				// goes to the catch below.
				s.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(5));
			} catch(Exception x) {
				if(!silent) Interface.UI.Say(x.Message);
			}
		}

		public static void Stop(string serviceName, bool silent = false) {
			try {
				ServiceController s = GetService(serviceName);
				if(s == null) return;
				s.Stop();
				s.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(5));
			} catch(Exception x) {
				if(!silent) Interface.UI.Say(x.Message);
			}
		}
	}
}
