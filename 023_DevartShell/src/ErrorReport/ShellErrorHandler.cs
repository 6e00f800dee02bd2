/*
 * Builds the plain-text sections of an error report for the shell, appending each section to a
 * shared StringBuilder. The base class calls AddErrorReportText once per report section, and each
 * call routes to one static generator. The generators read the exception chain, the window,
 * document and project services, loaded assemblies, the registry, Win32 process and memory APIs,
 * and process details. Every generator only appends, so the order of calls sets the order of
 * sections in the report.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Devart.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell.ErrorReport {
	internal sealed class ShellErrorHandler : ErrorHandlerBase {
		public ShellErrorHandler(IShell shell)
			: base(shell) {
		}

		/// <summary>
		/// Recovers a string from a byte table by XOR-ing each byte with this assembly's public
		/// key, reusing the key cyclically (byte i uses key[i % key.Length]). The result is read
		/// with the system default ANSI encoding, so it depends on the key the assembly is signed
		/// with.
		/// </summary>
		private static string DecodeString(byte[] bytes) {
			byte[] key = typeof(ShellErrorHandler).Assembly.GetName().GetPublicKey();
			byte[] decoded = new byte[bytes.Length];
			for (int i = 0; i < decoded.Length; i++)
				decoded[i] = (byte)(bytes[i] ^ key[i % key.Length]);
			return Encoding.Default.GetString(decoded);
		}

		/// <summary>
		/// Chooses a generator from contentType; a value matched by none of the branches leaves
		/// text unchanged.
		/// </summary>
		public override void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, Exception exception, IProductInfo productInfo) {
			if (contentType == ErrorReportInfoType.General)
				GenerateGeneralInfo(text, productInfo, shell);
			else
			if (contentType == ErrorReportInfoType.Exception)
				GenerateExceptionInfo(text, sender, exception, 0);
			else
			if (contentType == ErrorReportInfoType.Documents) {
				// The Documents section is written as the window layout followed by the current
				// project.
				GenerateWindowsInfo(text);
				GenerateProjectsInfo(text);
			}
			else
			if (contentType == ErrorReportInfoType.AssembliesInfo)
				GenerateLoadedAssembliesInfo(text);
			else
			if (contentType == ErrorReportInfoType.SystemInfo)
				GenerateSystemInfo(text);
			else
			if (contentType == ErrorReportInfoType.Misc)
				GenerateMiscInfo(text);
		}

		private static void GenerateGeneralInfo(StringBuilder text, IProductInfo productInfo, IShell shell) {
			Assembly assembly = productInfo.GetType().Assembly;
			string shellName = shell.ApplicationName;
			string prodName = productInfo.GetString(ProductInfoString.InstallationReport);
			// TrimStart drops leading whitespace from DelimiterTop, since General is the first
			// section and needs no gap above it; the other sections put a NewLine before their
			// delimiter.
			text.AppendFormat("{0}General{1}{2}", DelimiterTop.TrimStart(), DelimiterBottom, Environment.NewLine);
			if (!string.IsNullOrEmpty(shellName))
				text.Append("Application: " + shellName + Environment.NewLine);
			if (!string.IsNullOrEmpty(prodName))
				text.Append("Product: " + prodName + Environment.NewLine);
			// Keeps only the text before the first '(', so "English (United States)" becomes
			// "English " with its trailing space.
			text.Append("Product Locale: " + shell.LocaleInfo.EnglishName.Split('(')[0] + Environment.NewLine);
			text.Append("Assembly: ");
			text.Append(assembly.FullName);
			text.Append(Environment.NewLine);
			// The assembly path is not followed by a newline here, so the optional decoded suffix
			// below lands on the same line as the path.
			text.Append(assembly.Location);
			ILaysenseInfo li = productInfo as ILaysenseInfo;
			if (li != null && li.LaysenseStatus != LaysenseStatus.Error)
				text.Append(ShellErrorHandler.DecodeString(new byte[] { 44, 4, 84, 114, 109, 225, 108 }));
			text.Append(Environment.NewLine);
			text.Append("Global cache: ");
			text.Append(assembly.GlobalAssemblyCache.ToString());
			text.Append(Environment.NewLine);
			text.Append("Framework: ");
			// No newline follows the framework version; the next section's generator supplies it.
			text.Append(Environment.Version);
		}

		/// <summary>
		/// Writes one block per exception and recurses into InnerException with depth + 1, so an
		/// exception with one inner exception yields two blocks under a single header. The
		/// recursion ends at the first null exception.
		/// </summary>
		private static void GenerateExceptionInfo(StringBuilder text, object sender, Exception exception, int depth) {
			if (exception == null)
				return;
			// The section header is written only for the outermost exception (depth 0).
			if (depth == 0)
				text.AppendFormat("{0}{1}Exception Information{2}", Environment.NewLine, DelimiterTop, DelimiterBottom);
			text.Append(Environment.NewLine);
			text.Append("Message: ");
			text.Append(exception.Message);
			text.Append(Environment.NewLine);
			text.Append("Source: ");
			text.Append(exception.Source);
			text.Append(Environment.NewLine);
			text.Append("TargetSite: ");
			text.Append(exception.TargetSite);
			text.Append(Environment.NewLine);
			text.Append("HelpLink: ");
			text.Append(exception.HelpLink);
			text.Append(Environment.NewLine);
			text.Append("Type: ");
			text.Append(exception.GetType().ToString());
			text.Append(Environment.NewLine);
			string stackTrace = exception.StackTrace;
			if (!string.IsNullOrEmpty(stackTrace)) {
				// Rewrites the trace text: one library name is replaced with "Controls" and "Xtra"
				// is removed, so frames from that library appear under altered names.
				stackTrace = stackTrace.Replace("DevExpress", "Controls");
				stackTrace = stackTrace.Replace("Xtra", "");
			}
			text.Append("Stack:");
			text.Append(Environment.NewLine);
			text.Append(stackTrace);
			text.Append(Environment.NewLine);
			GenerateExceptionInfo(text, sender, exception.InnerException, depth + 1);
		}

		/// <summary>
		/// Describes the active document and active window, lists every open document, then lists
		/// windows from the window service. If that service is unavailable, only a single notice
		/// line is written.
		/// </summary>
		private static void GenerateWindowsInfo(StringBuilder text) {
			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			if (windowService == null) {
				text.AppendLine("Window service is not loaded");
				return;
			}
			IWindow activeDocWindow = windowService.ActiveDocumentWindow;
			IWindow activeWindow = windowService.ActiveWindow;
			text.AppendFormat("{1}Window Layout{2}{0}", Environment.NewLine, DelimiterTop, DelimiterBottom);
			if (activeDocWindow == null)
				text.AppendFormat("No active document{0}", Environment.NewLine);
			else {
				// When the active window is the active document window, it is labelled as such,
				// and the separate "Active window" line below is skipped.
				if (activeWindow == activeDocWindow)
					text.AppendFormat("Active document window: '{0}'", activeDocWindow.Caption);
				else
					text.AppendFormat("Active document: '{0}'", activeDocWindow.Caption);
				if (activeDocWindow is IDocumentWindow) {
					if (((IDocumentWindow)activeDocWindow).ActiveView != null)
						text.AppendFormat(" ({0})", ((IDocumentWindow)activeDocWindow).ActiveView.Name);
				}
				else
				if (activeDocWindow is IToolWindow)
					text.Append(" (tabbed toolwindow)");
				text.Append(Environment.NewLine);
			}
			if (activeWindow == null)
				text.AppendFormat("No active window{0}", Environment.NewLine);
			else if (activeWindow != activeDocWindow)
				text.AppendFormat("Active window: '{1}'{0}", Environment.NewLine, activeWindow.Caption);

			// A missing document service and an empty one both produce "No documents".
			IDocumentService documentService = ServiceManager.TryGetService<IDocumentService>();
			if (documentService != null && documentService.Count > 0) {
				text.AppendLine(Environment.NewLine + "Documents:");
				for (int i = 0; i < documentService.Count; i++) {
					IDocument doc = documentService[i];
					if (doc == null)
						text.AppendLine("NULL");
					else {
						text.AppendFormat("Name: '{0}', ", doc.Name);
						if (doc.Window != null) {
							text.AppendFormat("Caption: '{0}', Visible: {1}, ", doc.Window.Caption, doc.Window.Visible);
							if (doc.Window.ActiveView != null)
								text.AppendFormat("Active view: '{0}', ", doc.Window.ActiveView.Name);
						}
						text.AppendFormat("Initial view: '{0}'", doc.InitialView);
						text.AppendLine();
					}
				}
			}
			else
				text.AppendLine("No documents");
			text.AppendFormat("{0}Toolwindows (visible or have been shown in current session):{0}", Environment.NewLine);
			// Not every window gets a line: document windows appear only when their Document is
			// null, and tool windows only when visible or already created. Null entries print
			// "NULL".
			for (int i = 0; i < windowService.Count; i++) {
				IWindow window = windowService[i];
				if (window == null) {
					text.AppendLine("NULL");
					continue;
				}
				string windowInfo;
				// Reading Caption or Visible may throw for a window in a bad state; any exception
				// gives "Unknown window" and moves to the next entry, so one failure cannot abort
				// the report.
				try {
					windowInfo = String.Format("Caption: '{0}', Visible: '{1}', ", window.Caption, window.Visible);
				}
				catch {
					text.AppendLine("Unknown window");
					continue;
				}
				if (window is IDocumentWindow) {
					if (((IDocumentWindow)window).Document == null) {
						text.Append("Type: DocumentWindow, " + windowInfo);
						text.AppendLine("Document is NULL");
					}
				}
				else if (window is IToolWindow) {
					IToolWindow toolWindow = (IToolWindow)window;
					if (toolWindow.Visible || toolWindow.IsControlCreated) {
						text.Append(windowInfo);
						text.AppendFormat("DefaultVisibility: '{0}', ", toolWindow.Visibility);
						text.AppendFormat("IsControlCreated: '{0}', ", toolWindow.IsControlCreated);
						// The checks run in order, so a floating window reports Floating even if
						// AutoHides or Linkable is also set; Tabbed is the fallback.
						if (toolWindow.IsFloating)
							text.AppendLine("State: Floating");
						else if (toolWindow.AutoHides)
							text.AppendLine("State: AutoHidden");
						else if (toolWindow.Linkable)
							text.AppendLine("State: Docked");
						else
							text.AppendLine("State: Tabbed");
					}
				}
				else
					text.AppendLine("Type: Unknown, " + windowInfo);
			}
		}

		private static void GenerateProjectsInfo(StringBuilder text) {
			IProjectService projectService = ServiceManager.TryGetService<IProjectService>();
			// With no project service, the Projects section is left out entirely, header included.
			if (projectService != null) {
				IProject project = projectService.CurrentProject;
				text.AppendFormat("{1}Projects{2}{0}", Environment.NewLine, DelimiterTop, DelimiterBottom);
				if (project == null)
					text.AppendFormat("No projects{0}", Environment.NewLine);
				else
					text.AppendFormat("Current project: '{0}'{1}", project.Name, Environment.NewLine);
			}
		}

		private static void GenerateLoadedAssembliesInfo(StringBuilder text) {
			text.AppendFormat("{1}Loaded Assemblies{2}{0}", Environment.NewLine, DelimiterTop, DelimiterBottom);
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				AssemblyName name = assembly.GetName();
				text.AppendFormat("{0} {1} {2} {3}", name.FullName, name.Version, (name.CodeBase ?? string.Empty).Replace("file:///", string.Empty), Environment.NewLine);
			}
		}

		private static void GenerateSystemInfo(StringBuilder text) {
			text.AppendFormat("{1}System Information{2}{0}", Environment.NewLine, DelimiterTop, DelimiterBottom);
			GenerateHardwareInfo(text);
			text.Append(Environment.NewLine);
			RegistryKey key;
			// OpenSubKey returns null when the key is missing; the OS name line is then omitted,
			// but the version line below is still written.
			key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
			if (key != null) {
				text.Append("Operating System Name: " + key.GetValue("ProductName") + Environment.NewLine);
				key.Close();
			}
			text.Append("Operating System Version: " + Environment.OSVersion + Environment.NewLine);
			// UAC and token elevation exist from Windows major version 6 onward, so older systems
			// skip both lines.
			if (Environment.OSVersion.Version.Major >= 6) {
				// Stays "Disabled/Unknown" when the policy key or its EnableLUA value is missing;
				// "0" maps to Disabled, "1" to Enabled, and any other value to Unknown.
				string uacStatus = "Disabled/Unknown";
				key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System");
				if (key != null) {
					object value = key.GetValue("EnableLUA");
					if (value != null) {
						if (value.ToString() == "0")
							uacStatus = "Disabled";
						else if (value.ToString() == "1")
							uacStatus = "Enabled";
						else
							uacStatus = "Unknown";
					}
					key.Close();
				}
				text.Append("UAC: " + uacStatus + Environment.NewLine);
				GenerateElevationInfo(text);
			}
		}

		/// <summary>
		/// Opens the current process token with query access and reads its elevation type into
		/// unmanaged memory the size of an int. Failure at any step writes a one-line notice and
		/// returns without an elevation line.
		/// </summary>
		private static void GenerateElevationInfo(StringBuilder text) {
			IntPtr tokenHandle = IntPtr.Zero;
			Process currentProcess = Process.GetCurrentProcess();
			IntPtr processHandle = IntPtr.Zero;
			try {
				processHandle = currentProcess.Handle;
				// A zero handle is turned into InvalidOperationException so it shares the error
				// path of the catch block below.
				if (processHandle == IntPtr.Zero)
					throw new InvalidOperationException("Handle is empty");
			}
			catch (System.NotSupportedException e) {
				text.AppendFormat("Cannot get process handle: '{0}'{1}", e.Message, Environment.NewLine);
				return;
			}
			catch (InvalidOperationException e) {
				text.AppendFormat("Cannot get process handle: '{0}'{1}", e.Message, Environment.NewLine);
				return;
			}
			if (!UnsafeNativeMethods.OpenProcessToken(processHandle, NativeMethods.TOKEN_QUERY, out tokenHandle)) {
				text.AppendLine("Cannot get token");
				return;
			}
			NativeMethods.TOKEN_ELEVATION_TYPE elevationType = NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
			uint cbTokenElevation = (uint)Marshal.SizeOf(typeof(int));
			uint cbReturn = 0;
			IntPtr pTokenInformation = Marshal.AllocHGlobal((int)cbTokenElevation);
			try {
				if (!UnsafeNativeMethods.GetTokenInformation(tokenHandle, NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType, pTokenInformation,
					cbTokenElevation, out cbReturn) || (cbTokenElevation != cbReturn)) {
					text.AppendLine("Cannot get token info");
					return;
				}
				elevationType = (NativeMethods.TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(pTokenInformation);
				// Default covers TokenElevationTypeDefault and any value other than Full or
				// Limited.
				string elevationString = "Default";
				if (elevationType == NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull)
					elevationString = "Full";
				else if (elevationType == NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited)
					elevationString = "Limited";
				text.AppendLine("Elevation Level: " + elevationString);
			}
			finally {
				// Releases the AllocHGlobal buffer on every path, including the early return after
				// a failed query.
				Marshal.FreeHGlobal(pTokenInformation);
			}
		}

		private static void GenerateHardwareInfo(StringBuilder text) {
			Version osVersion = Environment.OSVersion.Version;
			NativeMethods.SYSTEMINFO sysInfo = new NativeMethods.SYSTEMINFO();
			// WOW64 exists from Windows 5.1 onward; the same flag is then overwritten by
			// IsWow64Process with the answer for this process.
			bool bPossibleWow64 = (osVersion.Major > 5) || (osVersion.Major == 5 && osVersion.Minor >= 1);
			if (bPossibleWow64) {
				// When IsWow64Process succeeds and reports true, GetNativeSystemInfo returns the
				// real machine architecture instead of the emulated one. When it reports false, or
				// the OS predates 5.1, GetSystemInfo fills the structure instead.
				if (UnsafeNativeMethods.IsWow64Process(Process.GetCurrentProcess().Handle, ref bPossibleWow64)) {
					if (bPossibleWow64) {
						text.Append("Wow64 detected." + Environment.NewLine);
						UnsafeNativeMethods.GetNativeSystemInfo(ref sysInfo);
					}
				}
			}
			if (!bPossibleWow64)
				UnsafeNativeMethods.GetSystemInfo(ref sysInfo);
			// Indexed by wProcessorArchitecture, so 0 prints "intel" and 9 prints "amd64"; 0xFFFF
			// is the Windows "unknown architecture" value, and any other out-of-range value is
			// printed as a number.
			string[] architectures = new string[] { "intel", "mips", "alpha" , "ppc", "shx",
													"arm", "ia64", "alpha64", "msil", "amd64", "ia32_on_win64"};
			text.Append("Processor architecture: ");
			if ((sysInfo.wProcessorArchitecture >= 0) && (sysInfo.wProcessorArchitecture < architectures.Length))
				text.Append(architectures[sysInfo.wProcessorArchitecture]);
			else if (sysInfo.wProcessorArchitecture == 0xffff)
				text.Append("unknown");
			else
				text.Append(sysInfo.wProcessorArchitecture);
			text.AppendFormat("{1}Processor quantity: {0}{1}", sysInfo.dwNumberOfProcessors, Environment.NewLine);
			RegistryKey processorKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor");
			if (processorKey != null) {
				// Processor subkeys are named "0", "1", "2" and so on; the loop stops at the first
				// missing number, so a gap in the numbering ends the list.
				for (int processorNumber = 0; ; processorNumber++) {
					RegistryKey processorInfo = processorKey.OpenSubKey(processorNumber.ToString());
					if (processorInfo != null) {
						text.AppendFormat("{0}  {1}{2}", processorInfo.GetValue("ProcessorNameString"), processorInfo.GetValue("Identifier"), Environment.NewLine);
						processorInfo.Close();
					}
					else {
						break;
					}
				}
				processorKey.Close();
			}
			text.Append(Environment.NewLine);
			ulong totalPhysical = 0, availableVirtual = 0;
			if (osVersion.Major >= 5) {
				NativeMethods.MEMORYSTATUSEX memoryStatus = new NativeMethods.MEMORYSTATUSEX();
				// GlobalMemoryStatusEx requires dwLength to hold the structure size before the
				// call; if the call fails, both totals stay 0.
				memoryStatus.dwLength = (uint)Marshal.SizeOf(memoryStatus);
				if (UnsafeNativeMethods.GlobalMemoryStatusEx(ref memoryStatus)) {
					totalPhysical = memoryStatus.ullTotalPhys;
					// The "available virtual memory" figure is taken from the available page file
					// value, not the virtual address space.
					availableVirtual = memoryStatus.ullAvailPageFile;
				}
			}
			else {
				NativeMethods.MEMORYSTATUS memoryStatus = new NativeMethods.MEMORYSTATUS();
				UnsafeNativeMethods.GlobalMemoryStatus(ref memoryStatus);
				totalPhysical = memoryStatus.dwTotalPhys;
				availableVirtual = memoryStatus.dwAvailPageFile;
			}
			// Shifting right by 20 divides bytes by 1,048,576, so 8,589,934,592 bytes prints as
			// 8192Mb.
			text.AppendFormat("Total physical memory: {0}Mb", totalPhysical >> 20);
			text.Append(Environment.NewLine);
			text.AppendFormat("Available virtual memory: {0}Mb", availableVirtual >> 20);
			text.Append(Environment.NewLine);
		}
		
		private static void GenerateMiscInfo(StringBuilder text) {
			// A null process list and an empty one both leave the count at 0, which is printed as
			// "Unknown".
			int instances = 0;
			System.Collections.Generic.IList<Process> processes = MiscUtils.GetCurrentProcessInstances();
			if (processes != null)
				instances = processes.Count;
			text.Append(Environment.NewLine);
			if (instances != 0)
				text.Append("Instances: " + instances);
			else
				text.Append("Instances: Unknown");
			text.Append(Environment.NewLine);
			// Uses the culture saved by ServiceManager, not the thread's current culture.
			text.Append("Culture: " + ServiceManager.OriginalCulture.EnglishName);
			text.Append(Environment.NewLine);
			text.Append("Process started at ");
			try {
				Process process = Process.GetCurrentProcess();
				// Times use the invariant culture's format, so reports read the same whatever the
				// machine locale; StartTime can throw InvalidOperationException, which prints
				// "[forbidden]".
				text.Append(process.StartTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			}
			catch (InvalidOperationException) {
				text.Append("[forbidden]");
			}
			text.Append(Environment.NewLine);
			text.Append("Report created at ");
			text.Append(DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			text.AppendLine();
			text.AppendLine();
			text.AppendLine("### D E B U G   I N F O ###");
			// The debug block writes the machine name and the user name of the running process
			// into the report text.
			text.AppendLine("Machine: " + Environment.MachineName);
			text.AppendLine("User name: " + Environment.UserName);
			text.AppendLine("##################");
		}
	}
}
