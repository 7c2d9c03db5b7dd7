/*
 * Gathers version details of installed application files and sends them to remote REST services.
 * File_DataInfo reflects over one assembly and the .NET assemblies beside it to build an
 * ApplicationData. InfoTs_Modulos scans a product folder tree into a SystemInfo. Both
 * InfoTs_Modulos overloads post through Request_Tsus, and InfoTs_Data posts through
 * Request_IntegrationTpPlus. Each request helper tries its base URLs in turn, logs each failure
 * and returns default(T) when every URL fails.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.Library.Helpers
{
    public static class UpdateCommonsHelper
	{
		internal static Guid CONST_Client = Guid.Parse("3e88d71f-b04f-4ef9-8257-e3bfb2aaf416");
		internal static Guid CONST_Server = Guid.Parse("86f2b69f-e3df-4897-9846-ad40898b2cce");

		#region privates methods

		/// <summary>
		/// Only Server and Client map to a product id; any other enum value yields Guid.Empty.
		/// </summary>
		internal static Guid Get_IdProduto(eUpdateInfo eUpdtInfo)
		{
			switch (eUpdtInfo)
			{
				case eUpdateInfo.Server: return CONST_Server;
				case eUpdateInfo.Client: return CONST_Client;
			}

			return Guid.Empty;
		}
		/// <summary>
		/// Any id other than the client id maps to Server, Guid.Empty included.
		/// </summary>
		internal static eUpdateInfo Get_UpdateInfo(this Guid idProduto)
		{
			if (idProduto == CONST_Client)
			{
				return eUpdateInfo.Client;
			}
			else
			{
				return eUpdateInfo.Server;
			}
		}
		/// <summary>
		/// Returns null instead of throwing when the file's version resource cannot be read, so
		/// callers treat null as "skip this file".
		/// </summary>
		internal static FileVersionInfo File_Exist(string sFileExe)
		{
			try { return FileVersionInfo.GetVersionInfo(sFileExe); }
			catch { return null; }
		}

		#endregion


		#region Rest Helper Request Methods


		internal static T Request_IntegrationTpPlus<T>(RestHelper.Verbs eVerb, Logger log, string service, object value = null, Dictionary<string, string> headersTs = null)
		{
			List<string> urls = new List<string>()
			{
				"http://integration.example/integrationtpplus/apits/v1/"
			};
			// The first URL that answers without throwing wins; later URLs are tried only after a
			// failure.
			foreach (string uri in urls)
			{
				try
				{
					return RestHelper.DoRequest<T>(eVerb, uri, service, value, "", headersTs?.ToArray());
				}
				catch (Exception ex)
				{
					// The log entry holds the full URL, the indented JSON body and the headers so
					// a failed call can be replayed.
					log.Error(ex, uri + service + (value == null ? string.Empty : "\nJson Raw:\n" + JsonConvert.SerializeObject(value, Formatting.Indented)) + (headersTs == null ? string.Empty : "\nParams Header:\n" + string.Join("\n", from a in headersTs select a.Key + " = " + a.Value)));
				}
			}
			// Reached only when every URL threw; for bool this is false, so a failed post looks
			// the same as a false reply.
			return default;
		}
		internal static T Request_Tsus<T>(RestHelper.Verbs eVerb, Logger log, string service, object value = null, Dictionary<string, string> headersTs = null)
		{
			List<string> urls = new List<string>()
			{
				"http://updates1.example/tsusrest/Service.svc/",
				"http://updates2.example/tsusrest/Service.svc/"
			};
			foreach (string uri in urls)
			{
				try
				{
					return RestHelper.DoRequest<T>(eVerb, uri, service, value, "", headersTs?.ToArray());
				}
				catch (Exception ex)
				{
					log.Error(ex, uri + service + (value == null ? string.Empty : "\nJson Raw:\n" + JsonConvert.SerializeObject(value, Formatting.Indented)) + (headersTs == null ? string.Empty : "\nParams Header:\n" + string.Join("\n", from a in headersTs select a.Key + " = " + a.Value)));
				}
			}
			return default;
		}


		#endregion


		/// <summary>
		/// Loads the assembly at sLocationFile to read its identity, then adds each sibling .dll or
		/// .exe that loads as a .NET assembly and carries a GuidAttribute. Returns null when the
		/// main file's version resource cannot be read.
		/// </summary>
		public static ApplicationData File_DataInfo(string sLocationFile)
		{
			Assembly myAssembly = Assembly.LoadFile(sLocationFile);
			string path = Path.GetDirectoryName(sLocationFile);

			if (myAssembly == null) { return null; }

			// The product attribute name is preferred; the assembly's short name is the fallback.
			string name = ((AssemblyProductAttribute)myAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true).FirstOrDefault())?.Product ?? myAssembly.GetName().Name;
			object guidAttribute = myAssembly.GetCustomAttributes(typeof(GuidAttribute), true).FirstOrDefault();
			FileVersionInfo versionInfo = File_Exist(myAssembly.Location);
            
			if (versionInfo != null)
			{
				ApplicationData result = new ApplicationData()
				{
					Id = guidAttribute != null ? ((GuidAttribute)guidAttribute).Value : string.Empty,
					Name = name,
					Version = versionInfo.ProductVersion ?? myAssembly.GetName().Version.ToString(),
					Assemblies = new List<AssemblyData>()
				};


				foreach (string file in Directory.GetFiles(path))
				{
					FileInfo info = new FileInfo(file);
					// The extension test is case-sensitive, so "X.DLL" is not scanned.
					if (info.Extension.Equals(".dll") || info.Extension.Equals(".exe"))
					{
						if (info.Name.StartsWith(""))
						{
							// Native binaries throw BadImageFormatException and are skipped.
							try { myAssembly = Assembly.UnsafeLoadFrom(file); } catch (BadImageFormatException) { continue; }
							if (myAssembly != null && myAssembly.GetCustomAttributes(typeof(GuidAttribute), true).FirstOrDefault() != null)
							{
								// The main file's versionInfo is no longer needed, so the variable
								// is reused.
								versionInfo = File_Exist(myAssembly.Location);
								if (versionInfo != null)
								{
									result.Assemblies.Add(
										new AssemblyData()
										{
											Id = ((GuidAttribute)myAssembly.GetCustomAttributes(typeof(GuidAttribute), true).First()).Value,
											Name = myAssembly.GetName().Name,
											Title = myAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true).Count() > 0 ? ((AssemblyTitleAttribute)myAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true).First()).Title : string.Empty,
											Version = versionInfo.ProductVersion ?? myAssembly.GetName().Version.ToString(),
											Path = myAssembly.Location
										}
									);
								}
							}
						}
					}
				}

				return result;
			}

			return null;
		}

		


		/// <summary>
		/// Errors are written to the console rather than thrown, so callers never see a failure.
		/// </summary>
		public static void InfoTs_Data(DataInfo data, Logger log)
		{
			try
			{
				if (data != null)
				{
					Request_IntegrationTpPlus<bool>(RestHelper.Verbs.POST, log, "company/DataInfo", data);
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
		}
		public static void InfoTs_Modulos(SystemInfo data, Logger log)
		{
			try
			{
				if (data?.Modules?.Any() == true)
				{
					Request_Tsus<bool>(RestHelper.Verbs.POST, log, "updateclientmodulesinfo", data);
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
		}
		/// <summary>
		/// Scans only the immediate subdirectories of pathRoot (of pathRoot\sources when a debugger
		/// is attached), not pathRoot itself.
		/// </summary>
		public static void InfoTs_Modulos(string pathRoot, Guid HoldingId, eUpdateInfo eUpdtInfo, Logger log)
		{
			try
			{
				string searchPattern = string.Empty;
				string nameKey = string.Empty;
				string[] directories = null;


				switch (eUpdtInfo)
				{
					case eUpdateInfo.Server:
						searchPattern = "*.dll";
						// For Server, "FenteDex.Orders.Api.dll" qualifies because its lowercased
						// name contains ".api".
						nameKey = ".api";

						directories = Directory.GetDirectories(Path.Combine(pathRoot, (Debugger.IsAttached ? "sources" : string.Empty)));
 						break;

					case eUpdateInfo.Client:
						searchPattern = "*.exe";

						directories = Directory.GetDirectories(Path.Combine(pathRoot, (Debugger.IsAttached ? "sources" : string.Empty)));
						break;
				}

				SystemInfo data = new SystemInfo()
				{
					Clientid = HoldingId.ToString(),
					Build = 0,
					IsConveniencia = false,
					ProductId = Get_IdProduto(eUpdtInfo).ToString(),
					ClientCrt = 0
				};


				// Enum values other than Server and Client leave searchPattern empty, so no
				// modules are gathered and nothing is posted.
				if (directories != null && !string.IsNullOrEmpty(searchPattern))
				{
					foreach (string dir in directories)
					{
						// Names must start with "FenteDex." in any case; each directory's files
						// are sorted by name, but directories keep GetDirectories order.
						List<FileInfo> files = (new DirectoryInfo(dir)).GetFiles(searchPattern).Where(a => a.Name.StartsWith("FenteDex.", StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(nameKey) || a.Name.ToLower().Contains(nameKey))).OrderBy(a => a.Name).ToList();

						foreach (FileInfo file in files)
						{
							FileVersionInfo versionInfo = File_Exist(file.FullName);
							if (versionInfo != null)
							{
								data.Modules.Add(new ModuleInfo()
								{
									Name = file.Name,
									MachineName = Environment.MachineName,
									GuidProduct = Get_IdProduto(eUpdtInfo).ToString(),
									Version = versionInfo.ProductVersion,
									IsDisabled = false
								});
							}
						}
					}
				}

				// Posting is skipped when no file produced version info.
				if (data.Modules.Any())
				{
					Request_Tsus<bool>(RestHelper.Verbs.POST, log, "updateclientmodulesinfo", data);
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
		}
	}
}
