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
		UI_MessageInfo uI_MessageInfo = default(UI_MessageInfo);
		uI_MessageInfo.CaptionStr = Text;
		uI_MessageInfo.MessageStr = param_MessageStr;
		if (param_MsgType == 3)
		{
			uI_MessageInfo.ResultMsg = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_PrintersUpdated");
		}
		uI_MessageInfo.TotalPrinters = param_TotalPrinters;
		uI_MessageInfo.UpdatedPrinters = param_UpdatedPrinters;
		uI_MessageInfo.MsgType = param_MsgType;
		UI_Message uI_Message = new UI_Message(uI_MessageInfo);
		if (param_MsgType == 2)
		{
			return uI_Message;
		}
		uI_Message.ShowDialog(this);
		uI_Message.Dispose();
		return null;
	}

	/// <summary>
	/// 1 when the embedded image is there and names this product, with its build handed back.
	/// Otherwise a message and 0.
	/// </summary>
	private int App_IsCorrectFlashFile(ref string param_BuildNumStr)
	{
		string text = null;
		Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(gFhxResourceName);
		if (manifestResourceStream != null)
		{
			using StreamReader streamReader = new StreamReader(manifestResourceStream);
			text = streamReader.ReadLine();
		}
		string text2 = "ZENDANEX ILP4200" + " ";
		if (text == null || !text.StartsWith(text2, StringComparison.Ordinal))
		{
			App_ShowUIMessage_Handler(1, gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_FlashFileError"), 0, 0);
			return 0;
		}
		param_BuildNumStr = text.Substring(text2.Length).Trim();
		return 1;
	}

	private void App_EnumerateSupportedPrintersInIdleMode()
	{
		SupportedPrinterCheckedListBox.Items.Clear();
		foreach (string item in Module1.Lib_EnumeratePrinters(Module1.PRODUCT_ID_NORMAL_MODE))
		{
			SupportedPrinterCheckedListBox.Items.Add(Module1.Lib_GetSerialNumber(item));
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
			int[] array = new int[count];
			SupportedPrinterCheckedListBox.CheckedIndices.CopyTo(array, 0);
			object obj = null;
			int num = 0;
			foreach (int checkedIndex in array)
			{
				string text = SupportedPrinterCheckedListBox.Items[checkedIndex].ToString();
				FDUPrinterListBox.Items.Add(text);
				// Each step runs only when the one before succeeded.
				App_UpdateProgressStep(ref obj, text, "StrRes_Step1");
				bool flag = Module1.Lib_OpenConnection(Module1.Lib_FindPrinter(text, Module1.PRODUCT_ID_NORMAL_MODE)) != 0;
				if (flag)
				{
					Module1.gFlashModeStatus = 0;
					App_RunBGWorker(SetFlashBGWorker, null);
					flag = Module1.gFlashModeStatus == 1;
				}
				if (flag)
				{
					App_UpdateProgressStep(ref obj, text, "StrRes_Step2");
					App_RunBGWorker(SendFhxBGWorker, checkedIndex);
					flag = gUSBErrorCode == 0;
				}
				if (flag)
				{
					App_UpdateProgressStep(ref obj, text, "StrRes_Step3");
					App_RunBGWorker(FlashBGWorker, null);
					flag = Module1.gFlashUpdateStatus == 1;
				}
				Module1.Lib_CloseConnection();
				if (flag)
				{
					num++;
				}
				FDUStatusListBox.Items.Add(gLangResourceManager[gLanguageImageListIndex].GetString(flag ? "StrRes_Updated" : "StrRes_Failed"));
			}
			((UI_Message)obj).Close();
			App_ShowUIMessage_Handler(3, gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_UpdateDone"), num, count);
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
		string text = param_SerialNumStr + "\n" + Progress_UpdateStepsLabel.Text;
		param_FormHandle ??= App_ShowUIMessage_Handler(2, text, 0, 0);
		App_UpdateUIProgress(param_FormHandle, text);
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
		string text = SupportedPrinterCheckedListBox.Items[param_PrinterIndex].ToString();
		string text2 = Module1.Lib_FindPrinter(text, Module1.PRODUCT_ID_FLASH_MODE);
		uint tickCount = Module1.GetTickCount();
		// Waits for the printer to come back in flash mode as long as the flash mode is waited for.
		while (text2 == null)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);
			uint tickCount2 = Module1.GetTickCount();
			uint num = ((tickCount2 < tickCount) ? ((uint.MaxValue - (tickCount - tickCount2)) / 1000) : ((tickCount2 - tickCount) / 1000));
			if (num > 15)
			{
				return;
			}
			text2 = Module1.Lib_FindPrinter(text, Module1.PRODUCT_ID_FLASH_MODE);
		}
		char* ptr = stackalloc char[text2.Length + 1];
		UI_CopyManagedStringToWcharArray(text2, ptr);
		if (App_CopyFirmwareEmbeddedResourceToPrinter(gFhxResourceName, ptr) != 0)
		{
			Module1.Lib_OpenConnection(text2);
			gUSBErrorCode = 0;
		}
	}
}
