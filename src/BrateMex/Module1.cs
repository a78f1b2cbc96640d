using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace BrateMex;

/// <summary>
/// The printer connection layer: the module's globals, the list of the printers present on USB and
/// the one current connection. The Windows calls it makes are declared in the other part.
/// </summary>
internal static unsafe partial class Module1
{
	// USB ids in the interface path: one vendor, and one product id for each mode of the printer.
	internal const string PRINTER_VENDOR_ID = "vid_0e2f";

	internal const string PRODUCT_ID_NORMAL_MODE = "pid_4200";

	internal const string PRODUCT_ID_FLASH_MODE = "pid_42f0";

	// Makes the printer drop off the bus and come back in flash mode.
	private const string FLASH_MODE_COMMAND = "\u001b%-FLASHMODE\r\n";

	private static readonly Guid GUID_DEVINTERFACE_USBPRINT = new Guid("28d78fad-5a12-11d1-ae5b-0000f803a8c2");

	private const uint CM_GET_DEVICE_INTERFACE_LIST_PRESENT = 0u;

	private const uint CR_SUCCESS = 0u;

	private const uint CR_BUFFER_SMALL = 26u;

	// GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE and OPEN_EXISTING.
	private const uint GENERIC_READ_WRITE = 3221225472u;

	private const uint FILE_SHARE_READ_WRITE = 3u;

	internal const uint OPEN_EXISTING = 3u;

	public static int gFlashModeStatus;

	public static int gFlashUpdateStatus;

	private static string gConnectionPathStr;

	private static FileStream gConnectionStream;

	static Module1()
	{
		// A connection still open when the program ends is released.
		ModuleSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(new EventHandler(Lib_ModuleUninitialize_Handler));
	}

	private static void Lib_ModuleUninitialize_Handler(object sender, EventArgs e)
	{
		Lib_CloseConnection();
	}

	/// <summary>
	/// Interface paths of the present printers of this vendor whose product id is the one given,
	/// that is, of the printers in one mode.
	/// </summary>
	internal static List<string> Lib_EnumeratePrinters(string param_ProductId)
	{
		List<string> list = new List<string>();
		Guid guid = GUID_DEVINTERFACE_USBPRINT;
		char[] buffer;
		uint result;
		// The list can grow between the two calls; then the size is asked again.
		do
		{
			uint length = 0u;
			if (CM_Get_Device_Interface_List_SizeW(&length, &guid, null, CM_GET_DEVICE_INTERFACE_LIST_PRESENT) != CR_SUCCESS)
			{
				return list;
			}
			buffer = new char[length];
			fixed (char* pBuffer = buffer)
			{
				result = CM_Get_Device_Interface_ListW(&guid, null, pBuffer, length, CM_GET_DEVICE_INTERFACE_LIST_PRESENT);
			}
		}
		while (result == CR_BUFFER_SMALL);
		if (result == CR_SUCCESS)
		{
			// The buffer holds NUL-terminated paths, closed by one more NUL.
			string hardwareIdStr = PRINTER_VENDOR_ID + "&" + param_ProductId + "#";
			foreach (string path in new string(buffer).Split(new char[1], StringSplitOptions.RemoveEmptyEntries))
			{
				if (path.ToLowerInvariant().Contains(hardwareIdStr))
				{
					list.Add(path);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// The serial number is the third '#' field of the interface path.
	/// </summary>
	internal static string Lib_GetSerialNumber(string param_DevicePath)
	{
		return param_DevicePath.Split('#')[2];
	}

	/// <summary>
	/// The path of the printer with this serial number in the mode given, or null when it is not
	/// present.
	/// </summary>
	internal static string Lib_FindPrinter(string param_SerialNum, string param_ProductId)
	{
		foreach (string path in Lib_EnumeratePrinters(param_ProductId))
		{
			if (Lib_GetSerialNumber(path) == param_SerialNum)
			{
				return path;
			}
		}
		return null;
	}

	/// <summary>
	/// Makes the device path the current connection, closing the one before. The path is kept even
	/// when it does not open, so that Lib_IsConnectionValid reports it gone. 1 when it opened.
	/// </summary>
	internal static int Lib_OpenConnection(string param_DevicePath)
	{
		Lib_CloseConnection();
		gConnectionPathStr = param_DevicePath;
		if (param_DevicePath == null)
		{
			return 0;
		}
		SafeFileHandle safeFileHandle = Lib_OpenDevice(param_DevicePath, GENERIC_READ_WRITE);
		if (safeFileHandle.IsInvalid)
		{
			return 0;
		}
		gConnectionStream = new FileStream(safeFileHandle, FileAccess.ReadWrite);
		return 1;
	}

	// Opens an existing device path; the handle is invalid when the device is not there.
	private static SafeFileHandle Lib_OpenDevice(string param_DevicePath, uint param_DesiredAccess)
	{
		fixed (char* lpFileName = param_DevicePath)
		{
			return new SafeFileHandle(new IntPtr(CreateFileW(lpFileName, param_DesiredAccess, FILE_SHARE_READ_WRITE, null, OPEN_EXISTING, 0u, null)), ownsHandle: true);
		}
	}

	internal static void Lib_CloseConnection()
	{
		if (gConnectionStream != null)
		{
			gConnectionStream.Close();
			gConnectionStream = null;
		}
		gConnectionPathStr = null;
	}

	/// <summary>
	/// 1 while the current connection's device path still opens, that is, while the device is
	/// plugged in; else 0.
	/// </summary>
	public static int Lib_IsConnectionValid()
	{
		if (gConnectionPathStr == null)
		{
			return 0;
		}
		using SafeFileHandle safeFileHandle = Lib_OpenDevice(gConnectionPathStr, 0u);
		return (!safeFileHandle.IsInvalid) ? 1 : 0;
	}

	/// <summary>
	/// Writes the flash-mode command through the current connection. 1 when written, else 0.
	/// </summary>
	public static int Lib_SendFlashCommand()
	{
		if (gConnectionStream == null)
		{
			return 0;
		}
		try
		{
			byte[] bytes = Encoding.ASCII.GetBytes(FLASH_MODE_COMMAND);
			gConnectionStream.Write(bytes, 0, bytes.Length);
			gConnectionStream.Flush();
			return 1;
		}
		catch (IOException)
		{
			return 0;
		}
	}
}
