/*
 * Keeps a local copy of an installer current by downloading it in numbered chunks from a REST
 * update service, reassembling and MD5-checking it, and sharing chunks with other instances
 * through a SignalR hub. State lives on disk: Info_Instalador.json in each Server or Client folder
 * records the permitted module, the downloaded version and the installer path, and
 * Info_Chuncks.json in each version folder records chunk progress, so an interrupted download
 * resumes. A timer started through MQ_Start runs DoWork, which reconnects the hub, calls Update to
 * fetch and merge new versions, then sends CheckVersion for each stored installer. Hub messages
 * CheckVersion, ObtemChunkServer and ObtemChunkClient drive the peer exchange through the MQ_
 * handlers, which write and count chunk files with the same File_ helpers.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.Helpers
{
	public class UpdateHelper
	{
		/// <summary>
		/// Step in bytes by which Update_Download advances FilePosition per request;
		/// File_CreateChuncksFromFile reads 80 times this, 5,242,880 bytes, per block.
		/// </summary>
		private const int CONST_BufferSize = 64 * 1024;
		private const int CONST_BytesToMegaBytes = 1024 * 1024;
		/// <summary>
		/// Win32 error codes compared against the low 16 bits of an IOException's HRESULT in
		/// File_WriteContent_CanReadFile.
		/// </summary>
		private const int CONST_ERROR_SHARING_VIOLATION = 0x20;
		private const int CONST_ERROR_LOCK_VIOLATION = 0x21;
		private const string CONST_ExtensionJson = ".json";
		private const string CONST_ExtensionChunck = ".chunck";

		#region Atributos Privados
		/// <summary>
		/// Chooses the base of the update folder tree: Temp puts it under the system temp path, any
		/// other value under Path_RootApp.
		/// </summary>
		private enum_LocalFile _eLocal;
		private Guid? IdHolding { get; set; }
		/// <summary>
		/// Which side this instance runs as; File_Check requires a received update to match it and
		/// Update narrows the product list by it.
		/// </summary>
		private eUpdateInfo _eInitialize;
		/// <summary>
		/// Session id set by MQ_Start; sent as ClientId in hub messages and, once set, makes DoWork
		/// reconnect a dropped hub.
		/// </summary>
		private string IdSession { get; set; }
		private string Name_Module => Module?.Name ?? string.Empty;

		private HubConnection _hubUpdate;
		private Logger _logger;
		private AssemblyName Module { get; set; }
		/// <summary>
		/// Held by DoWork so a timer tick that fires while a previous one still runs returns at
		/// once instead of running concurrently.
		/// </summary>
		private readonly object _locker = new();
		private Timer _threadingTimer;
		/// <summary>
		/// Keeps the base directory's backslash-separated segments up to and including the first
		/// one equal to "tstool" in any case, e.g. C:\apps\TsTool\bin\ gives C:\apps\TsTool\; with
		/// no such segment every segment is kept.
		/// </summary>
		private string Path_RootApp
		{
			get
			{
				string[] arrayDir = AppDomain.CurrentDomain.BaseDirectory.Split(@"\");
				StringBuilder pathReturn = new StringBuilder();
				foreach (string i in arrayDir)
				{
					pathReturn.Append(i + @"\");
					if (i.ToLower().Equals("tstool"))
					{
						break;
					}
				}
				return pathReturn.ToString();
			}
		}
		private const string CONST_NomeArquivoJsonChuncks = "Info_Chuncks.json";
		#endregion

		#region Construtor
		/// <summary>
		/// Only stores its collaborators; no hub connection or timer starts here, MQ_Start does
		/// that.
		/// </summary>
		public UpdateHelper(HubConnection hubUpdate, Guid idHolding, AssemblyName modulo, enum_LocalFile eLocal = enum_LocalFile.Exe, eUpdateInfo eInitialize = eUpdateInfo.Server)
		{
			_hubUpdate = hubUpdate;
			_eLocal = eLocal;
			_eInitialize = eInitialize;
			IdHolding = idHolding;
			Module = modulo;
			_logger = LogManager.GetLogger(GetType().FullName);
		}
		#endregion

		#region Método de OPS
		#region Files
		/// <summary>
		/// Returns true when the update was dealt with here, either rejected by one of the checks
		/// (only written to the console) or found on disk and run; returns false only when every
		/// check passes but the installer file is not yet in its version folder, which callers read
		/// as still needing chunks.
		/// </summary>
		private bool File_Check(UpdateData data)
		{
			if (!File_IsModuloPermission(data.ProdutoId.Get_UpdateInfo()))
			{
				Console.Write("Modulo não permitido!");
			}
			else if (data.eUpdateInfo != _eInitialize)
			{
				Console.Write("Inicializador diferente do executavel de update!");
			}
			else if (!File_IsVersionApplicable(Module.Version.ToString(), data.Version))
			{
				Console.Write("Versão não aplicavel!");
			}
			else if (UpdateCommonsHelper.File_Exist(Path.Combine(Get_Path_Update_ProductId_Version(data.ProdutoId, data.Version), data.NameFile)) != null)
			{
				File_Execute(data);
			}
			else
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Deletes, non-recursively, every file in path ending in extension except one whose full
		/// path equals Name_Module_FileName_NOTDEL; the default empty string excludes nothing. A
		/// failing delete stops the loop and returns false, leaving earlier deletions done.
		/// </summary>
		private bool File_ClearAll(string path, string extension = ".exe", string Name_Module_FileName_NOTDEL = "")
		{
			try
			{
				Directory.GetFiles(path, $"*{extension}").ToList().ForEach(file =>
				{
					if (!file.Equals(Name_Module_FileName_NOTDEL))
					{
						File.Delete(file);
					}
				});
				return true;
			}
			catch (Exception e)
			{
				Console.Write(e);
				return false;
			}
		}
		private bool File_CreateChunck(UpdateData data)
		{
			try
			{
				// The nine-digit zero padding (position 42 becomes 000000042.chunck) makes ordinal
				// name order equal numeric order, which File_UnifyChunck and File_ReadMe_FileLost
				// rely on when sorting by name. ChunkData is written as text, the base64 form
				// File_UnifyChunck decodes.
				File.WriteAllText(Path.Combine(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version), $"{data.ChunkPosition:000000000}{CONST_ExtensionChunck}"), data.ChunkData);
				return true;
			}
			catch (Exception e)
			{
				Console.Write(e);
				return false;
			}
		}
		/// <summary>
		/// Splits a local file into raw byte chunk files of up to 5,242,880 bytes each, numbered
		/// from zero, in the chunk folder of the file's FileVersion; when File_Exist returns null
		/// nothing is written but true is still returned.
		/// </summary>
		private bool File_CreateChuncksFromFile(string fileName, Guid SoftwareId)
		{
			try
			{
				int count;
				byte[] data = new byte[CONST_BufferSize * 80];

				using (FileStream fs = new FileStream(fileName, FileMode.Open))
				{
					long fileAmount = 0;
					FileVersionInfo _fileExist = UpdateCommonsHelper.File_Exist(fileName);
					if (_fileExist != null)
					{
						while ((count = fs.Read(data, 0, data.Length)) != 0)
						{
							// Copies only the bytes actually read so the last, shorter block does
							// not carry leftovers of the previous read.
							byte[] data2 = new byte[count];
							Array.Copy(data, 0, data2, 0, count);

							File.WriteAllBytes(Path.Combine(Get_Path_Update_ProductId_Version_Chunck(SoftwareId, _fileExist.FileVersion), $"{fileAmount:000000000}{CONST_ExtensionChunck}"), data2);

							fileAmount++;
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Console.Write(e);
				return false;
			}
		}
		/// <summary>
		/// Writes data when given, else creates a default file on first use that claims
		/// ModuloPermission for the current module; in every case the result is read back from
		/// disk, so callers get a fresh object rather than the one they passed.
		/// </summary>
		private UpdateInfoVersion File_DataInfoJson_Instalador(eUpdateInfo eUpdtInfo, UpdateInfoVersion data = null, string sVersaoDownload = "")
		{
			string Name_JsonFile = "Info_Instalador.json";
			string sPath = Path.Combine(Get_Path_Update_Product(eUpdtInfo), Name_JsonFile);
			if (data != null)
			{
				File_WriteContent(sPath, data);
			}
			else if (!File.Exists(sPath))
			{
				File_WriteContent(sPath, new UpdateInfoVersion() { ModuloPermission = Name_Module, VersaoExe = string.Empty, VersaoDownload = sVersaoDownload });
			}
			return JsonConvert.DeserializeObject<UpdateInfoVersion>(File.ReadAllText(sPath));
		}
		/// <summary>
		/// Same write-or-create-then-read pattern for the version's chunk state. When sPathMove is
		/// set no default is created; the file, if present, is moved there and read from there, so
		/// the move target must exist afterwards or the read throws.
		/// </summary>
		private UpdateData File_DataInfoJson_Chunks(eUpdateInfo eUpdtInfo, string version, UpdateData data = null, string sPathMove = "")
		{
			string sPath = Path.Combine(Get_Path_Update_Product_Version(eUpdtInfo, version), CONST_NomeArquivoJsonChuncks);
			if (data != null)
			{
				File_WriteContent(sPath, data);
			}

			if (!File.Exists(sPath) && string.IsNullOrEmpty(sPathMove))
			{
				File_WriteContent(sPath, new UpdateData());
			}

			if (!string.IsNullOrEmpty(sPathMove))
			{
				if (File.Exists(sPath))
				{
					File.Move(sPath, sPathMove);
				}
				sPath = sPathMove;
			}
			return JsonConvert.DeserializeObject<UpdateData>(File.ReadAllText(sPath));
		}
		/// <summary>
		/// Applicability is checked again against the running module's version before running; the
		/// installer runs from a temp copy with data.CommandLine and this thread blocks until it
		/// exits.
		/// </summary>
		private void File_Execute(UpdateData data)
		{
			try
			{
				if (File_IsVersionApplicable(Module.Version.ToString(), data.Version))
				{
					string sTempPath = File_Temp(data);
					using Process proc = new Process();
					proc.StartInfo = new ProcessStartInfo { FileName = sTempPath, Arguments = data.CommandLine, RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false };
					proc.Start();
					// Starting asynchronous reads drains the redirected pipes; no handlers are
					// attached, so the output is discarded, but the child cannot stall on a full
					// pipe buffer.
					proc.BeginOutputReadLine();
					proc.BeginErrorReadLine();
					proc.WaitForExit();
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
		}
		/// <summary>
		/// The first module to find an empty ModuloPermission claims it and saves it; from then on
		/// only a module with the same name passes. A freshly created file already carries the
		/// caller's name.
		/// </summary>
		private bool File_IsModuloPermission(eUpdateInfo eUpdtInfo)
		{
			UpdateInfoVersion _info = File_DataInfoJson_Instalador(eUpdtInfo);
			if (string.IsNullOrEmpty(_info.ModuloPermission))
			{
				_info.ModuloPermission = Name_Module;
				File_DataInfoJson_Instalador(eUpdtInfo, _info);
			}

			return _info.ModuloPermission == Name_Module;
		}
		/// <summary>
		/// Returns true when version should replace currentversion. Differing part counts count as
		/// applicable, so an empty stored version ("" splits into one part) accepts any four-part
		/// version; with equal counts both need at least four numeric parts.
		/// </summary>
		private bool File_IsVersionApplicable(string currentversion, string version)
		{
			string[] versionToArray = currentversion.Split('.');
			string[] postVersionToArray = version.Split('.');

			if (versionToArray.Length != postVersionToArray.Length)
			{
				return true;
			}

			versionToArray[3] = versionToArray[3].PadLeft(2, '0');
			postVersionToArray[3] = postVersionToArray[3].PadLeft(2, '0');

			int versionBuild = Convert.ToInt32(versionToArray[0]);
			int versionFeature = Convert.ToInt32(versionToArray[1]);
			int versionBugfix = Convert.ToInt32(versionToArray[2] + versionToArray[3].Substring(0, versionToArray[3].Length - 2).PadLeft(2, '0'));
			int versionMinor = Convert.ToInt32(versionToArray[3].Substring(versionToArray[3].Length - 2, 2));

			int postVersionBuild = Convert.ToInt32(postVersionToArray[0]);
			int postVersionFeature = Convert.ToInt32(postVersionToArray[1]);
			int postVersionBugfix = Convert.ToInt32(postVersionToArray[2] + postVersionToArray[3].Substring(0, postVersionToArray[3].Length - 2).PadLeft(2, '0'));
			int postVersionMinor = Convert.ToInt32(postVersionToArray[3].Substring(postVersionToArray[3].Length - 2, 2));

			//Não é necessário atualizar o módulo
			if (versionBuild == postVersionBuild && versionFeature == postVersionFeature && versionMinor == postVersionMinor && versionBugfix == postVersionBugfix)
			{
				return false;
			}

			//Build maior que a  versão anterior faz update
			if (postVersionBuild > versionBuild)
			{
				return true;
			}
			//Build menor que a versão anterior não atualiza a versão
			else if (postVersionBuild < versionBuild)
			{
				return false;
			}

			//Build igual, feature maior, atualiza versão
			if (postVersionFeature > versionFeature)
			{
				return true;
			}
			//Build igual, feature menor, não atualiza versão
			else if (postVersionFeature < versionFeature)
			{
				return false;
			}

			//Build igual, feature igual, bugfix maior, atualiza a versão
			if (postVersionBugfix > versionBugfix)
			{
				return true;
			}
			//Build igual, feature igual, bugfix menor, não atualiza a versão
			else if (postVersionBugfix < versionBugfix)
			{
				return false;
			}

			//Build igual, feature igual, bugfix igual, minor maior, atualiza versão
			if (postVersionMinor > versionMinor)
			{
				return true;
			}
			//Build igual, feature igual, bugfix igual, minor menor, não atualiza a versão
			else if (postVersionMinor < versionMinor)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// Counts the numeric-named chunk files, in name order, up to the ChunkMax stored in
		/// Info_Chuncks.json (created empty when missing) and writes that count into
		/// dataChunck.ChunkPosition, the next position to fetch when chunks are contiguous from
		/// zero. Returns whether any chunk file exists. E.g. ChunkMax 5 with files 000000000 to
		/// 000000002 sets position 3.
		/// </summary>
		private bool File_ReadMe_FileLost(ref UpdateData dataChunck)
		{
			UpdateData _info = File_DataInfoJson_Chunks(dataChunck.ProdutoId.Get_UpdateInfo(), dataChunck.Version);

			List<FileInfo> files = new DirectoryInfo(Get_Path_Update_ProductId_Version_Chunck(dataChunck.ProdutoId, dataChunck.Version)).GetFiles($"*{CONST_ExtensionChunck}").OrderBy(a => a.Name).ToList();

			long Count = 0;
			foreach (FileInfo file in files)
			{
				if (!file.Name.Replace(CONST_ExtensionChunck, string.Empty).IsNumeric())
				{
					Console.Write("Arquivo deve ser numerico!");
				}
				else
				{
					// When the stored ChunkMax is zero, as in a new default file, the first
					// numeric file already stops the count at zero.
					if (Count >= _info.ChunkMax)
					{
						Console.Write("Arquivo FINALIZADO!");
						break;
					}
					Count++;
				}
				dataChunck.ChunkPosition = Count;
			}

			return files.Any();
		}
		/// <summary>
		/// Stores one incoming chunk and reports where the transfer stands. Position zero yields
		/// Inicio; a position below ChunkMax yields Progresso; when the recount reaches ChunkMax
		/// the chunks are merged, giving Finalizado and running the installer through File_Check if
		/// the MD5 matches, else Fora_Ordem.
		/// </summary>
		private enum_ReadMe File_ReadMe_Update(UpdateData data)
		{
			enum_ReadMe _ReadMe = enum_ReadMe.Nenhum;

			eUpdateInfo eUpdtInfo = data.ProdutoId.Get_UpdateInfo();
			if (data.ChunkPosition != 0)
			{
				if (data.ChunkPosition < data.ChunkMax)
				{
					File_CreateChunck(data);
					// ChunkData is cleared before saving so the base64 payload stays only in the
					// chunk file, not in Info_Chuncks.json.
					data.ChunkData = null;
					_ = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
					// The recount replaces data.ChunkPosition, so the check below sees how many
					// chunks are now held, not the received position; e.g. with ChunkMax 3 and
					// chunks 0 and 1 held, receiving chunk 2 raises it to 3 and triggers the
					// merge.
					File_ReadMe_FileLost(ref data);
					_ReadMe = enum_ReadMe.Progresso;
				}
				if (data.ChunkPosition == data.ChunkMax)
				{
					if ((_ReadMe = File_UnifyChunck(data) ? enum_ReadMe.Finalizado : enum_ReadMe.Fora_Ordem) == enum_ReadMe.Finalizado)
					{
						File_Check(data);
					}
				}
			}
			else
			{
				File_CreateChunck(data);
				data.ChunkData = null;
				_ = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
				File_ReadMe_FileLost(ref data);

				_ReadMe = enum_ReadMe.Inicio;
			}

			return _ReadMe;
		}
		/// <summary>
		/// Copies the installer recorded as CaminhoExe into a per-side, per-version temp folder
		/// such as &lt;temp&gt;\ - Server\&lt;version&gt;\, overwriting any earlier copy, and
		/// returns that path; for a side other than Server or Client the version folder sits
		/// directly under the temp path.
		/// </summary>
		private string File_Temp(UpdateData data)
		{
			eUpdateInfo eUpdtInfo = data.ProdutoId.Get_UpdateInfo();
			string Complemento_TempPath = string.Empty;
			switch (eUpdtInfo)
			{
				case eUpdateInfo.Server:
					Complemento_TempPath = " - Server";
					break;
				case eUpdateInfo.Client:
					Complemento_TempPath = " - Client";
					break;
			}

			string tempPath = Path.Combine(Path.GetTempPath(), Complemento_TempPath);
			if (!Directory.Exists(tempPath))
			{
				_ = Directory.CreateDirectory(tempPath);
			}

			tempPath = Path.Combine(tempPath, data.Version);
			if (!Directory.Exists(tempPath))
			{
				_ = Directory.CreateDirectory(tempPath);
			}

			string path = Path.Combine(tempPath, data.NameFile);
			File.Copy(File_DataInfoJson_Instalador(eUpdtInfo).CaminhoExe, path, true);

			return path;
		}
		/// <summary>
		/// Decodes every chunk file as base64 in name order, concatenates them in memory and
		/// compares the lowercase hex MD5 with data.MD5File by exact string comparison. Returns
		/// true on a match even when the merged file already exists; no chunks, a mismatch or any
		/// exception give false.
		/// </summary>
		private bool File_UnifyChunck(UpdateData data)
		{
			try
			{
				List<FileInfo> files = new DirectoryInfo(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version)).GetFiles($"*{CONST_ExtensionChunck}").OrderBy(a => a.Name).ToList();

				if (files.Any())
				{
					eUpdateInfo eUpdtInfo = data.ProdutoId.Get_UpdateInfo();
					using MemoryStream ms = new MemoryStream();
					foreach (FileInfo _file in files)
					{
						byte[] data2 = Convert.FromBase64String(File.ReadAllText(_file.FullName));
						ms.Write(data2, 0, data2.Length);
					}
					string fileMD5 = BitConverter.ToString(MD5.Create().ComputeHash(ms.ToArray())).Replace("-", "").ToLower();
					if (data.MD5File == fileMD5)
					{
						string newPath = Get_Path_Update_Product_Version(eUpdtInfo, data.Version);
						string fileName = Path.Combine(newPath, data.NameFile);

						// On first merge, .exe files directly in the side folder are removed
						// (version subfolders are untouched), the installer is written, and
						// Info_Instalador.json is pointed at it and at the version's
						// Info_Chuncks.json, which DoWork later uses to announce it.
						if (!File.Exists(fileName))
						{
							File_ClearAll(Get_Path_Update_Product(eUpdtInfo));
							File.WriteAllBytes(fileName, ms.ToArray());
							data.ChunkData = null;
							_ = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
							UpdateInfoVersion _info = File_DataInfoJson_Instalador(eUpdtInfo);
							_info.CaminhoExe = fileName;
							_info.CaminhoJson = Path.Combine(newPath, CONST_NomeArquivoJsonChuncks);
							File_DataInfoJson_Instalador(eUpdtInfo, _info);
						}
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				Console.Write(ex);
				return false;
			}
		}
		/// <summary>
		/// Spins without delay until no other handle blocks the file, then overwrites it with
		/// indented JSON.
		/// </summary>
		private void File_WriteContent(string fileName, object listaObj)
		{
			while (!File_WriteContent_CanReadFile(fileName));
			using (StreamWriter file = new(fileName))
			{
				file.WriteLine(JsonConvert.SerializeObject(listaObj, Formatting.Indented));
			}
		}
		/// <summary>
		/// Tests by opening the file exclusively; a missing file or any IOException other than a
		/// sharing or lock violation counts as writable. E.g. HRESULT 0x80070020 masked with 0xFFFF
		/// gives 0x20, so it returns false. Exceptions other than IOException propagate.
		/// </summary>
		private bool File_WriteContent_CanReadFile(string filePath)
		{
			try
			{
				if (File.Exists(filePath))
				{
					using FileStream inputStream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					if (inputStream != null)
					{
						inputStream.Close();
					}
				}
			}
			catch (IOException e)
			{
				int errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);
				return errorCode is not (CONST_ERROR_SHARING_VIOLATION or CONST_ERROR_LOCK_VIOLATION);
			}
			return true;
		}
		#endregion
		/// <summary>
		/// Handles a peer's CheckVersion announcement: nothing more when File_Check dealt with it;
		/// when chunks of that version are already held, sends the recounted position through
		/// ObtemChunkClient with ChunkData cleared; otherwise passes the message to
		/// MQ_ObtemChunk_Client to be stored as a chunk.
		/// </summary>
		private void MQ_CheckVersion(UpdateData data)
		{
			if (File_Check(data))
			{
				Console.Write("Validação feita internamente. (EXECUTADA/NÃO PASSOU DA VALIDAÇÃO)!");
			}
			else if (File_ReadMe_FileLost(ref data))
			{
				data.ClientId = IdSession;
				data.ChunkData = null;
				data.eDirection = eUpdateInfo.Server;
				_hubUpdate.InvokeAsync("ObtemChunkClient", data).Wait();
			}
			else
			{
				MQ_ObtemChunk_Client(data);
			}
		}
		/// <summary>
		/// Saves a chunk received from a peer and, while the transfer is starting or in progress,
		/// requests the chunk at the recounted position through ObtemChunkServer; Wait blocks until
		/// the hub invocation completes.
		/// </summary>
		private void MQ_ObtemChunk_Client(UpdateData data)
		{
			enum_ReadMe _enum = File_ReadMe_Update(data);

			if (new enum_ReadMe[] { enum_ReadMe.Inicio, enum_ReadMe.Progresso }.Contains(_enum))
			{
				if (data.ChunkPosition <= data.ChunkMax)
				{
					data.ClientId = IdSession;
					data.ChunkData = null;
					data.eDirection = eUpdateInfo.Server;
					_hubUpdate.InvokeAsync("ObtemChunkServer", data).Wait();
				}
			}
		}
		/// <summary>
		/// Answers a request by sending the stored chunk file for data.ChunkPosition back with its
		/// base64 text; when that file is absent no reply is sent.
		/// </summary>
		private void MQ_ObtemChunk_Server(UpdateData data)
		{
			DirectoryInfo dir = new(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version));
			string nameFile = $"{data.ChunkPosition:000000000}{CONST_ExtensionChunck}";
			FileInfo file = dir.GetFiles($"*{CONST_ExtensionChunck}").FirstOrDefault(a => a.Name.Equals(nameFile));

			if (file != null)
			{
				data.ClientId = IdSession;
				data.ChunkData = File.ReadAllText(file.FullName);
				data.eDirection = eUpdateInfo.Client;
				_hubUpdate.InvokeAsync("ObtemChunkClient", data).Wait();
			}
		}
		/// <summary>
		/// With IsTaskStart the hub is left alone: only the session id is stored, the timer started
		/// and false returned; DoWork connects later because the id is set. Otherwise a
		/// disconnected hub is started synchronously, with failures only written to the console.
		/// </summary>
		private bool MQ_Start(string idSession, bool IsTaskStart = false)
		{
			IdSession = idSession;

			if (IsTaskStart)
			{
				Task_Start();
				return false;
			}

			if (_hubUpdate?.State != HubConnectionState.Connected)
			{
				try
				{
					_hubUpdate.StartAsync().Wait();
				}
				catch (Exception ex)
				{
					Console.Write(ex);
				}
				// Each handler is removed before being added so repeated reconnects do not
				// register it twice and process one message twice.
				_hubUpdate.Remove("ObtemChunkClient");
				_hubUpdate.On<UpdateData>("ObtemChunkClient", (data) => MQ_ObtemChunk_Client(data));
				_hubUpdate.Remove("ObtemChunkServer");
				_hubUpdate.On<UpdateData>("ObtemChunkServer", (data) => MQ_ObtemChunk_Server(data));
				_hubUpdate.Remove("CheckVersion");
				_hubUpdate.On<UpdateData>("CheckVersion", (data) => MQ_CheckVersion(data));
			}
			return true;
		}
		/// <summary>
		/// Root of the update tree, e.g.
		/// &lt;root&gt;\Instalador_Update\Server\&lt;version&gt;\Chunck for chunks; each Get_Path_
		/// method creates its folder when missing, so callers can write without checks.
		/// </summary>
		private string Get_Path_Update()
		{
			string caminho;
			if (_eLocal == enum_LocalFile.Temp)
			{
				caminho = Path.GetTempPath();
			}
			else
			{
				caminho = Path_RootApp;
			}

			caminho = Path.Combine(caminho, "Instalador_Update");
			if (!Directory.Exists(caminho))
			{
				_ = Directory.CreateDirectory(caminho);
			}

			return caminho;
		}
		/// <summary>
		/// Server and Client get their own subfolder; any other value returns Instalador_Update
		/// itself.
		/// </summary>
		private string Get_Path_Update_Product(eUpdateInfo eUpdtInfo)
		{
			string caminho = Get_Path_Update();

			if (!Directory.Exists(caminho))
			{
				_ = Directory.CreateDirectory(caminho);
			}

			switch (eUpdtInfo)
			{
				case eUpdateInfo.Server:
					caminho = Path.Combine(caminho, "Server");
					break;
				case eUpdateInfo.Client:
					caminho = Path.Combine(caminho, "Client");
					break;
			}

			if (!Directory.Exists(caminho))
			{
				_ = Directory.CreateDirectory(caminho);
			}
			return caminho;
		}
		private string Get_Path_Update_ProductId(Guid idProduto)
		{
			return Get_Path_Update_Product(idProduto.Get_UpdateInfo());
		}
		private string Get_Path_Update_Product_Version(eUpdateInfo eUpdtInfo, string sVersion)
		{
			string caminho = Path.Combine(Get_Path_Update_Product(eUpdtInfo), sVersion);
			if (!Directory.Exists(caminho))
			{
				_ = Directory.CreateDirectory(caminho);
			}
			return caminho;
		}
		private string Get_Path_Update_ProductId_Version(Guid idProduto, string sVersion)
		{
			return Get_Path_Update_Product_Version(idProduto.Get_UpdateInfo(), sVersion);
		}
		private string Get_Path_Update_Product_Version_Chunck(eUpdateInfo eUpdtInfo, string sVersion)
		{
			string caminho = Path.Combine(Get_Path_Update_Product_Version(eUpdtInfo, sVersion), "Chunck");
			if (!Directory.Exists(caminho))
			{
				_ = Directory.CreateDirectory(caminho);
			}
			return caminho;
		}
		private string Get_Path_Update_ProductId_Version_Chunck(Guid idProduto, string sVersion)
		{
			return Get_Path_Update_Product_Version_Chunck(idProduto.Get_UpdateInfo(), sVersion);
		}
		#region Task
		/// <summary>
		/// Método que será executado como método interno da Task;
		/// | VERIFICA SE É NECESSÁRIO RECONECTAR O HUB COM o SINALIZA-R
		/// | OBTEM AS ATUALIZAÇÕES VIA REST
		/// | VERIFICA O CONTEUDO OBTIDO
		/// | CHAMA STOP TASK, SE NECESSÁRIO
		/// </summary>
		/// <param name="stateObj"></param>
		private void DoWork(object stateObj)
		{

			// Set from Update's result; the timer is stopped only after the lock is released in
			// finally.
			bool toDispose = false;
			// TryEnter does not wait, so an overlapping tick is skipped rather than queued.
			if (!Monitor.TryEnter(_locker))
				return;
			try
			{
				if (!string.IsNullOrEmpty(IdSession) && _hubUpdate?.State != HubConnectionState.Connected)
				{
					_ = MQ_Start(IdSession);
				}

				if (IdHolding != null)
				{
					toDispose = Update();
					// After Update, each side whose installer and chunk-state file are on record
					// is announced to peers with CheckVersion, using the installer's
					// ProductVersion to locate its chunk state; an exception for one side skips
					// the rest of the tick.
					foreach (eUpdateInfo eUpdtInfo in new eUpdateInfo[] { eUpdateInfo.Server, eUpdateInfo.Client })
					{
						UpdateInfoVersion _Versions = File_DataInfoJson_Instalador(eUpdtInfo);

						if (!string.IsNullOrEmpty(_Versions.CaminhoJson) && File.Exists(_Versions.CaminhoJson) && File.Exists(_Versions.CaminhoExe))
						{
							FileVersionInfo _fileInfoVersion = UpdateCommonsHelper.File_Exist(_Versions.CaminhoExe);
							UpdateData _dataChunks = File_DataInfoJson_Chunks(eUpdtInfo, _fileInfoVersion.ProductVersion, null, _Versions.CaminhoJson);
							_hubUpdate.InvokeAsync("CheckVersion", _dataChunks).Wait();
						}
						UpdateCommonsHelper.InfoTs_Modulos(Path_RootApp, IdHolding.Value, eUpdtInfo, _logger);
					}
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
			finally
			{
				Monitor.Exit(_locker);
				if (toDispose)
				{
					Task_Stop();
				}
			}
		}
		private void Task_Start()
		{
			// First tick after 10 seconds, then every 15 minutes.
			_threadingTimer = new Timer(DoWork, null, TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(15));
		}
		/// <summary>
		/// Disposing the timer stops further ticks; a failure is only logged.
		/// </summary>
		private void Task_Stop()
		{
			try
			{
				_threadingTimer?.Dispose();
				_threadingTimer = null;
				_logger.Info("Task Finalizada!");
			}
			catch (Exception ex)
			{
				_logger.Info($"Task não Finalizada, erro ao fazer finalização da TASK!", ex);
			}
		}
		#endregion
		/// <summary>
		/// Método que faz obtenção e mesclagem das atualizações
		/// </summary>
		private bool Update()
		{
			// Returns true only when a module permission check fails, which makes DoWork stop the
			// timer; every other path returns false.
			List<NewUpdateInfo> updates;
			int tryCounter = 1;
			bool ToDispose = false;
		start:
			try
			{
				try
				{
					// A null reply is turned into a WebException so it takes the same retry path
					// as network failures.
					if ((updates = UpdateCommonsHelper.Request_Tsus<List<NewUpdateInfo>>(RestHelper.Verbs.GET, _logger, $"hasnewupdate?clienteid={IdHolding}&sEstacao={Environment.MachineName}", null, null)) == null)
					{
						throw new WebException("Nenhuma resposta do servidor de atualizações!");
					}

					//Validar se o update interno do cliente é client ou server.
					if (_eInitialize == eUpdateInfo.Client)
					{
						// A Client instance keeps only client-product updates; a Server instance
						// keeps updates for both.
						updates = updates.Where(a => new Guid[] { UpdateCommonsHelper.CONST_Client }.Contains(a.ProductId)).ToList();
					}
					else
					{
						updates = updates.Where(a => new Guid[] { UpdateCommonsHelper.CONST_Client, UpdateCommonsHelper.CONST_Server }.Contains(a.ProductId)).ToList();
					}

					if (updates.Any())
					{
						_logger.Info($"{updates.Count} atualização(ões) encontrada(s)!");
						foreach (NewUpdateInfo item in updates)
						{
							eUpdateInfo eUpdtInfo = item.ProductId.Get_UpdateInfo();

							// Passing item.VersaoExe only affects a newly created file, where it
							// fills VersaoDownload.
							UpdateInfoVersion _info = File_DataInfoJson_Instalador(eUpdtInfo, null, item.VersaoExe);

							//Verifica se é módulo de permissão. 
							if (!File_IsModuloPermission(eUpdtInfo))
							{
								_logger.Info($"Modulo não permitido, o permitido é {_info.ModuloPermission}!");
								// Another module owns the update folder: stops here and tells
								// DoWork to stop the timer.
								return true;
							}

							//Verifica se a atualização no server foi menor ou igual a já baixado
							if (!File_IsVersionApplicable(_info.VersaoExe, item.VersaoExe))
							{
								_logger.Info($"Download dos anexos da atualização com id: {item.UpdateId} não aplicavel. Versão encontrada {item.VersaoExe} e versão já baixada {_info.VersaoExe}!");
							}
							else
							{
								_logger.Info($"Verificando atualização com id: {item.UpdateId}...");

								UpdateData data = File_DataInfoJson_Chunks(eUpdtInfo, item.VersaoExe);
								// An empty Version means the file was just created as a default,
								// so it is seeded with this update's ids.
								if (string.IsNullOrEmpty(data.Version))
								{
									data = File_DataInfoJson_Chunks(eUpdtInfo, item.VersaoExe, new UpdateData { UpdateId = item.UpdateId, ProdutoId = item.ProductId, Version = item.VersaoExe });
								}

								// Update_Check may replace data with the resumed state, so the
								// download continues from the saved FilePosition.
								if (Update_Check(ref data))
								{
									_logger.Info($"Iniciando o download dos anexos da atualização com id: {item.UpdateId}...");

									if (!Update_Download(ref data, out string attachSize))
									{
										throw new WebException("Falha no download das partes do anexo!");
									}

									Update_Mesclagem(item, ref data, attachSize);
								}
								else
								{
									_logger.Info($"Download dos anexos da atualização com id: {item.UpdateId} já realizado e mesclado!");
								}
							}

							// The retry counter restarts after each processed item.
							tryCounter = 1;
						}
					}
					else
					{
						_logger.Info("Nenhuma atualização encontrada!");
					}
				}
				catch (WebException ex)
				{
					// The counter reaches 2 and 3 on the first two failures, each followed by a
					// 10-second wait and a restart of the whole request, where items already
					// merged are skipped by Update_Check. The third failure reaches 4 and is
					// rethrown, then logged below.
					tryCounter++;
					if (tryCounter <= 3)
					{
						_logger.Info($"Erro ao tentar obter atualizações!\nIteração: {tryCounter}/10\n\n{ex.FullMessageException()}");
						Thread.Sleep(TimeSpan.FromSeconds(10));
						goto start;
					}
					else
					{
						throw new Exception("Erro ao tentar obter atualizações!", ex);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Info("Ocorreu um erro ao tentar obter atualizações!\n\n" + ex.FullMessageException());
			}
			return ToDispose;
		}
		/// <summary>
		/// Verifica se a versão já foi baixada e mesclada, retoma os chuncks em andamento
		/// ou obtém os dados da atualização para iniciar o download.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private bool Update_Check(ref UpdateData data)
		{
			// Saves data into Info_Chuncks.json first and works on the read-back copy. Returns
			// false when the installer already exists in the version folder or the service reports
			// no attachment; on resume data is replaced by the stored state with ChunkPosition
			// recounted.
			eUpdateInfo eUpdtInfo = data.ProdutoId.Get_UpdateInfo();
			UpdateData _info = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);

			if (UpdateCommonsHelper.File_Exist(Path.Combine(Get_Path_Update_ProductId_Version(_info.ProdutoId, data.Version), _info?.NameFile ?? string.Empty)) != null)
			{
				_logger.Info("Versão já baixada e mesclada...");
				return false;
			}
			else
			{
				//Tentar ler o Readme com o FileLost
				if (File_ReadMe_FileLost(ref _info))
				{
					data = _info;
					_logger.Info($"Chuncks em andamento, parado na posição: {_info.ChunkPosition}, dando continuidade!");
					return true;
				}
				else
				{
					_logger.Info($"Obtendo dados da atualização com id: {data.UpdateId}...");
					UpdateInfo update = UpdateCommonsHelper.Request_Tsus<UpdateInfo>(RestHelper.Verbs.GET, _logger, $"getupdate?clienteid={IdHolding}&updateid={data.UpdateId}&sEstacao={Environment.MachineName}", null, null);
					UpdateAttachment attach = update?.UpdateAttachments?.FirstOrDefault();
					if (attach != null)
					{
						data.idAttach = attach.Id;
						// A fresh start resets both chunk and byte positions and takes SizeChunck,
						// size, name, MD5 and command line from the first attachment only.
						data.ChunkPosition = 0;
						data.ChunkMax = attach.SizeChunck;
						data.FilePosition = 0;
						data.FileMax = attach.Size;
						data.NameFile = attach.FileName;
						data.MD5File = attach.Md5;
						data.CommandLine = attach.Parameters;

						data.eUpdateInfo = eUpdtInfo;
						_ = File_DataInfoJson_Chunks(eUpdtInfo, data.Version, data);
						_logger.Info($"Dados da atualização com id: {data.UpdateId} obtidos com sucesso!");
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Verifica se todas a partes estão disponíveis para mesclar.
		/// </summary>
		/// <param name="data"></param>
		private bool Update_Download(ref UpdateData data, out string attachSize)
		{
			// Size in megabytes with three decimals for logging, e.g. FileMax 5,242,880 gives
			// 5.000, with separators following the current culture.
			attachSize = $"{(data.FileMax / (double)CONST_BytesToMegaBytes):#,##0.000}";
			_logger.Info($"Verificando se existem partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize}...");
			if (data.FilePosition < data.FileMax)
			{
				_logger.Info($"Partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize} encontradas, buscando a partir da posição {data.FilePosition}...");
				_logger.Info($"Iniciando o download das partes do anexo: {data.NameFile}, tamanho total (Mb):{attachSize}...");

				while (data.FilePosition < data.FileMax)
				{
					// FilePosition is advanced by 65,536 and clamped to FileMax before the
					// request, e.g. from 131,072 with FileMax 150,000 it becomes 150,000; the
					// position the service returns then replaces it, so the loop ends when the
					// service reports a position at or past FileMax.
					data.FilePosition = (data.FilePosition += CONST_BufferSize) > data.FileMax ? data.FileMax : data.FilePosition;
					_logger.Info($"Baixando partes do anexo: {data.NameFile}, {(data.FilePosition / (double)CONST_BytesToMegaBytes):#,##0.000} de {attachSize} Mb...");

					DateTime timeStart = DateTime.Now;
					AttachChunck chunck = UpdateCommonsHelper.Request_Tsus<AttachChunck>(RestHelper.Verbs.GET, _logger, $"getupdatechunck?clienteid={IdHolding}&attachid={data.idAttach}&chunckposition={data.FilePosition}&sEstacao={Environment.MachineName}", null, null);

					_logger.Info($"Baixado partes do anexo: {data.NameFile}, {(data.FilePosition / (double)CONST_BytesToMegaBytes):#,##0.000} de {attachSize} Mb..." + $"\n\nTempo total em segundos:{DateTime.Now.Subtract(timeStart).TotalSeconds}");

					if (chunck != null)
					{
						data.ChunkPosition = chunck.PosicaoChunck;
						data.FilePosition = chunck.Position;
						data.ChunkData = Convert.ToBase64String(chunck.Data);
						_ = File_CreateChunck(data);
						// State is saved after every chunk so an interrupted run resumes from the
						// last stored position; a null reply returns false, which Update turns
						// into a retry.
						_ = File_DataInfoJson_Chunks(data.ProdutoId.Get_UpdateInfo(), data.Version, data);
					}
					else
					{
						return false;
					}
				}
				_logger.Info($"Download do anexo {data.NameFile} concluído com sucesso!");
			}
			else
			{
				_logger.Info($"Todas as partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize} estão disponíveis...");
			}
			return true;
		}
		/// <summary>
		/// Faz a mesclagem das príncipio com sucesso, as partes para aplicar ao arquivo por completo.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="data"></param>
		private void Update_Mesclagem(NewUpdateInfo item, ref UpdateData data, string attachSize)
		{
			// On success the installer json records this update's id, product and VersaoExe, so
			// later runs find the version not applicable and skip it. On failure the version's
			// chunk files and the .json files directly in the side folder, Info_Instalador.json
			// among them, are deleted, so the next run fetches the attachment data again from the
			// start.
			_logger.Info($"Iniciando a validação das partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize}!");
			if (File_UnifyChunck(data))
			{
				eUpdateInfo eUpdtInfo = item.ProductId.Get_UpdateInfo();
				UpdateInfoVersion _info = File_DataInfoJson_Instalador(eUpdtInfo);
				_info.IdUpdate = item.UpdateId;
				_info.IdProduto = item.ProductId;
				_info.VersaoExe = item.VersaoExe;
				File_DataInfoJson_Instalador(eUpdtInfo, _info);

				_logger.Info($"Validação das partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize} feita com SUCESSO" + $"\nArquivo disponibilizado para distribuição!");
			}
			else
			{
				_ = File_ClearAll(Get_Path_Update_ProductId_Version_Chunck(data.ProdutoId, data.Version), CONST_ExtensionChunck);
				_ = File_ClearAll(Get_Path_Update_ProductId(data.ProdutoId), CONST_ExtensionJson);

				_logger.Info($"Validação das partes para o anexo: {data.NameFile}, tamanho total (Mb):{attachSize} NÃO OBTEVE SUCESSO" + $"\nTodas as partes foram removidas!");
			}
		}
		#endregion
	}
}
