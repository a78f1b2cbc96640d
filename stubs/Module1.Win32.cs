// Stand-in for the Windows calls of Module1 (kernel32's CreateFileW and GetTickCount, cfgmgr32's
// CM_Get_Device_Interface_List_SizeW and CM_Get_Device_Interface_ListW) and for Windows' broadcast of
// WM_DEVICECHANGE. A plugged-in device is a file in the folder named by the environment setting
// BRATEMEX_USB_DIR (default "usb" in the working folder), named like its interface path less "\\?\".
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrateMex;

internal static unsafe partial class Module1
{
	private const string DEVICE_PATH_PREFIX = "\\\\?\\";

	private static string[] gPluggedDeviceNames = Win32_ListDevices();

	// Windows tells the top-level windows of a device change: here the folder is looked at twice a second.
	private static readonly System.Threading.Timer gDeviceChangeTimer = new System.Threading.Timer(Win32_DeviceChangeTimer_Tick, null, 500, 500);

	private static string Win32_DeviceFolder => Environment.GetEnvironmentVariable("BRATEMEX_USB_DIR") ?? "usb";

	private static string[] Win32_ListDevices()
	{
		if (!Directory.Exists(Win32_DeviceFolder))
		{
			return new string[0];
		}
		return Directory.GetFiles(Win32_DeviceFolder).Select(Path.GetFileName).Where(name => name.Contains("#")).OrderBy(name => name).ToArray();
	}

	private static void Win32_DeviceChangeTimer_Tick(object state)
	{
		string[] names = Win32_ListDevices();
		if (names.SequenceEqual(gPluggedDeviceNames))
		{
			return;
		}
		gPluggedDeviceNames = names;
		// WM_DEVICECHANGE (537) with DBT_DEVNODES_CHANGED (7), delivered to each form's WndProc on its own thread.
		MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
		{
			try
			{
				form.BeginInvoke(new Action(() => wndProc.Invoke(form, new object[] { Message.Create(form.Handle, 537, new IntPtr(7), IntPtr.Zero) })));
			}
			catch (InvalidOperationException)
			{
				// The form has no window (yet or any more).
			}
		}
	}

	internal static uint GetTickCount()
	{
		return (uint)Environment.TickCount;
	}

	/// <summary>
	/// Opens the device's file for reading and writing whatever the access asked for; the handle
	/// returned is the caller's to close. -1 (INVALID_HANDLE_VALUE) when the device is not plugged in.
	/// </summary>
	internal static void* CreateFileW(char* lpFileName, uint dwDesiredAccess, uint dwShareMode, void* lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, void* hTemplateFile)
	{
		string name = new string(lpFileName);
		if (name.StartsWith(DEVICE_PATH_PREFIX))
		{
			name = name.Substring(DEVICE_PATH_PREFIX.Length);
		}
		try
		{
			FileStream stream = new FileStream(Path.Combine(Win32_DeviceFolder, name), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			IntPtr handle = stream.SafeFileHandle.DangerousGetHandle();
			stream.SafeFileHandle.SetHandleAsInvalid();
			return handle.ToPointer();
		}
		catch (IOException)
		{
			return new IntPtr(-1).ToPointer();
		}
	}

	internal static uint CM_Get_Device_Interface_List_SizeW(uint* pulLen, Guid* InterfaceClassGuid, char* pDeviceID, uint ulFlags)
	{
		*pulLen = (uint)Win32_DeviceInterfaceList(*InterfaceClassGuid).Length;
		return CR_SUCCESS;
	}

	internal static uint CM_Get_Device_Interface_ListW(Guid* InterfaceClassGuid, char* pDeviceID, char* Buffer, uint BufferLen, uint ulFlags)
	{
		string list = Win32_DeviceInterfaceList(*InterfaceClassGuid);
		if (list.Length > BufferLen)
		{
			return CR_BUFFER_SMALL;
		}
		for (int i = 0; i < list.Length; i++)
		{
			Buffer[i] = list[i];
		}
		return CR_SUCCESS;
	}

	// The paths of the plugged-in devices of the interface class, each closed by a NUL, then one more NUL.
	private static string Win32_DeviceInterfaceList(Guid guid)
	{
		string suffix = "#{" + guid + "}";
		return string.Concat(Win32_ListDevices().Where(name => name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)).Select(name => DEVICE_PATH_PREFIX + name + "\0")) + "\0";
	}
}
