using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BrateMex;

public partial class Form1
{
	// The embedded firmware image. Its first line is the product name, a space and the build.
	private string gFhxResourceName = "BrateMex.ILP4200.fhx";

	/// <summary>
	/// Type 1 (message) and 3 (result) show as a modal dialog and give null; type 2 (progress) is
	/// handed back unshown, for App_UpdateUIProgress.
	/// </summary>
	private object App_ShowUIMessage_Handler(int param_MsgType, string param_MessageStr, int param_UpdatedPrinters, int param_TotalPrinters)
	{
		UI_MessageInfo messageInfo = default(UI_MessageInfo);
		messageInfo.CaptionStr = Text;
		messageInfo.MessageStr = param_MessageStr;
		if (param_MsgType == 3)
		{
			messageInfo.ResultMsg = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_PrintersUpdated");
		}
		messageInfo.TotalPrinters = param_TotalPrinters;
		messageInfo.UpdatedPrinters = param_UpdatedPrinters;
		messageInfo.MsgType = param_MsgType;
		UI_Message messageForm = new UI_Message(messageInfo);
		if (param_MsgType == 2)
		{
			return messageForm;
		}
		messageForm.ShowDialog(this);
		messageForm.Dispose();
		return null;
	}

	/// <summary>
	/// 1 when the embedded image is there and names this product, with its build handed back.
	/// Otherwise a message and 0.
	/// </summary>
	private int App_IsCorrectFlashFile(ref string param_BuildNumStr)
	{
		string firstLine = null;
		Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(gFhxResourceName);
		if (manifestResourceStream != null)
		{
			using StreamReader streamReader = new StreamReader(manifestResourceStream);
			firstLine = streamReader.ReadLine();
		}
		string productPrefix = "ZENDANEX ILP4200" + " ";
		if (firstLine == null || !firstLine.StartsWith(productPrefix, StringComparison.Ordinal))
		{
			App_ShowUIMessage_Handler(1, gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_FlashFileError"), 0, 0);
			return 0;
		}
		param_BuildNumStr = firstLine.Substring(productPrefix.Length).Trim();
		return 1;
	}

	private void App_EnumerateSupportedPrintersInIdleMode()
	{
		SupportedPrinterCheckedListBox.Items.Clear();
		foreach (string devicePath in Module1.Lib_EnumeratePrinters(Module1.PRODUCT_ID_NORMAL_MODE))
		{
			SupportedPrinterCheckedListBox.Items.Add(Module1.Lib_GetSerialNumber(devicePath));
		}
	}

	private void App_StartButton_Handler()
	{
		try
		{
			int count = SupportedPrinterCheckedListBox.CheckedIndices.Count;
			if (count == 0)
			{
				App_ShowUIMessage_Handler(1, gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_NoPrinterSelected"), 0, 0);
				return;
			}
			// Device changes leave the printer list alone until the run is over.
			g_BlockUsbEnumeration = 1;
			MainTabControl.SelectedTab = ProgressTabPage;
			// A copy, since the window keeps answering clicks on the list during the run.
			int[] checkedIndices = new int[count];
			SupportedPrinterCheckedListBox.CheckedIndices.CopyTo(checkedIndices, 0);
			object progressDialog = null;
			int updatedPrinters = 0;
			foreach (int checkedIndex in checkedIndices)
			{
				string serialNumStr = SupportedPrinterCheckedListBox.Items[checkedIndex].ToString();
				FDUPrinterListBox.Items.Add(serialNumStr);
				// Each step runs only when the one before succeeded.
				App_UpdateProgressStep(ref progressDialog, serialNumStr, "StrRes_Step1");
				bool succeeded = Module1.Lib_OpenConnection(Module1.Lib_FindPrinter(serialNumStr, Module1.PRODUCT_ID_NORMAL_MODE)) != 0;
				if (succeeded)
				{
					Module1.gFlashModeStatus = 0;
					App_RunBGWorker(SetFlashBGWorker, null);
					succeeded = Module1.gFlashModeStatus == 1;
				}
				if (succeeded)
				{
					App_UpdateProgressStep(ref progressDialog, serialNumStr, "StrRes_Step2");
					App_RunBGWorker(SendFhxBGWorker, checkedIndex);
					succeeded = gUSBErrorCode == 0;
				}
				if (succeeded)
				{
					App_UpdateProgressStep(ref progressDialog, serialNumStr, "StrRes_Step3");
					App_RunBGWorker(FlashBGWorker, null);
					succeeded = Module1.gFlashUpdateStatus == 1;
				}
				Module1.Lib_CloseConnection();
				if (succeeded)
				{
					updatedPrinters++;
				}
				FDUStatusListBox.Items.Add(gLangResourceManager[gLanguageImageListIndex].GetString(succeeded ? "StrRes_Updated" : "StrRes_Failed"));
			}
			((UI_Message)progressDialog).Close();
			App_ShowUIMessage_Handler(3, gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_UpdateDone"), updatedPrinters, count);
			AppCloseButton.Enabled = true;
			g_BlockUsbEnumeration = 0;
			App_EnumerateSupportedPrintersInIdleMode();
		}
		catch (Exception ex)
		{
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
		}
	}

	/// <summary>
	/// The progress dialog is made at the first step, with that step's text: its Load shows the
	/// message it is made with.
	/// </summary>
	private void App_UpdateProgressStep(ref object param_FormHandle, string param_SerialNumStr, string param_StepResName)
	{
		Progress_UpdateStepsLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString(param_StepResName);
		string progressStr = param_SerialNumStr + "\n" + Progress_UpdateStepsLabel.Text;
		param_FormHandle ??= App_ShowUIMessage_Handler(2, progressStr, 0, 0);
		App_UpdateUIProgress(param_FormHandle, progressStr);
	}

	/// <summary>
	/// Runs the worker and keeps the window answering until it is done.
	/// </summary>
	private void App_RunBGWorker(BackgroundWorker param_Worker, object param_Argument)
	{
		param_Worker.RunWorkerAsync(param_Argument);
		while (param_Worker.IsBusy)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(50);
		}
	}

	/// <summary>
	/// Sends the embedded firmware to the ticked printer at this index once it is in flash mode,
	/// and makes that flash-mode device the current connection. gUSBErrorCode is 0 when sent.
	/// </summary>
	private unsafe void App_BGWorker_SendFlashFile(int param_PrinterIndex)
	{
		gUSBErrorCode = 1;
		string serialNumStr = SupportedPrinterCheckedListBox.Items[param_PrinterIndex].ToString();
		string flashDevicePath = Module1.Lib_FindPrinter(serialNumStr, Module1.PRODUCT_ID_FLASH_MODE);
		uint startTickCount = Module1.GetTickCount();
		// Waits for the printer to come back in flash mode as long as the flash mode is waited for.
		while (flashDevicePath == null)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);
			uint tickCount = Module1.GetTickCount();
			uint elapsedSeconds = ((tickCount < startTickCount) ? ((uint.MaxValue - (startTickCount - tickCount)) / 1000) : ((tickCount - startTickCount) / 1000));
			if (elapsedSeconds > 15)
			{
				return;
			}
			flashDevicePath = Module1.Lib_FindPrinter(serialNumStr, Module1.PRODUCT_ID_FLASH_MODE);
		}
		char* pUsbPathStrW = stackalloc char[flashDevicePath.Length + 1];
		UI_CopyManagedStringToWcharArray(flashDevicePath, pUsbPathStrW);
		if (App_CopyFirmwareEmbeddedResourceToPrinter(gFhxResourceName, pUsbPathStrW) != 0)
		{
			Module1.Lib_OpenConnection(flashDevicePath);
			gUSBErrorCode = 0;
		}
	}
}
