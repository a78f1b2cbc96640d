/*
 * Runs whole firmware updates through Start on real printer processes. A click on Start returns
 * only after every ticked printer has been tried, because the handler waits on its workers with
 * DoEvents. After the click, the tests check the result message, the per-printer status list and
 * the firmware file each printer wrote.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BrateMex.Tests;

public class UpdateTests
{
	[Fact]
	public void TwoTickedPrintersAreUpdatedThenCloseEndsTheProgram()
	{
		using Rig rig = new Rig("SN0001", "SN0002");
		rig.Open();
		rig.TickAll();
		// Returns only after both printers have been tried and the result has been answered.
		rig.Get<Button>("StartButton").PerformClick();
		// [2/2] is updated over ticked printers. A tick mark shows because both were updated.
		Assert.Equal(new[] { "[2/2]  " + Rig.Lang("DE", "StrRes_PrintersUpdated") + " tick" }, rig.Dialogs);
		Assert.True(rig.LongestProgressBar > 1);
		Assert.Equal("SN0001\n" + Rig.Lang("DE", "StrRes_Step1"), rig.FirstProgressText);
		Assert.Equal(new[] { "SN0001", "SN0002" }, rig.Items("FDUPrinterListBox"));
		Assert.Equal(new[] { Rig.Lang("DE", "StrRes_Updated"), Rig.Lang("DE", "StrRes_Updated") }, rig.Items("FDUStatusListBox"));
		// Each printer's file must equal the embedded image byte for byte.
		Assert.Equal(Rig.Firmware(), File.ReadAllBytes(Path.Combine(rig.Folder, "SN0001.fhx")));
		Assert.Equal(Rig.Firmware(), File.ReadAllBytes(Path.Combine(rig.Folder, "SN0002.fhx")));
		// The block on device changes is lifted once the run ends.
		Assert.Equal(0, rig.Field("g_BlockUsbEnumeration"));
		rig.Get<Button>("AppCloseButton").PerformClick();
		Assert.True(rig.Form.IsDisposed);
	}

	[Fact]
	public void StartWithNoPrinterTickedShowsAMessageAndStaysOnTheStartPage()
	{
		using Rig rig = new Rig("SN0001");
		rig.Open();
		rig.Get<Button>("StartButton").PerformClick();
		Assert.Equal(new[] { Rig.Lang("DE", "StrRes_NoPrinterSelected") }, rig.Dialogs);
		// The handler returns before switching tabs, so Close stays disabled.
		Assert.Equal("StartTabPage", rig.Get<TabControl>("MainTabControl").SelectedTab.Name);
		Assert.False(rig.Get<Button>("AppCloseButton").Enabled);
	}

	[Fact]
	public void ATickedPrinterGoneBeforeStartFailsAndTheOtherIsStillUpdated()
	{
		using Rig rig = new Rig("SN0001", "SN0002");
		rig.Open();
		rig.TickAll();
		// With SN0001 gone, Lib_FindPrinter returns null and Lib_OpenConnection returns 0, so step
		// one fails and the rest are skipped for it.
		rig.Unplug("SN0001");
		rig.Get<Button>("StartButton").PerformClick();
		// One of two was updated, so the result reads [1/2] with a cross.
		Assert.Equal(new[] { "[1/2]  " + Rig.Lang("DE", "StrRes_PrintersUpdated") + " cross" }, rig.Dialogs);
		Assert.Equal(new[] { Rig.Lang("DE", "StrRes_Failed"), Rig.Lang("DE", "StrRes_Updated") }, rig.Items("FDUStatusListBox"));
		Assert.False(File.Exists(Path.Combine(rig.Folder, "SN0001.fhx")));
	}
}
