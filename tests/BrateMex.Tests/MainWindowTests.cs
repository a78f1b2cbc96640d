/*
 * Tests the main window through Rig. Each test opens a new Form1 over a device folder of its own,
 * clicks or calls its controls, and checks labels, list items and the messages Rig answered.
 * Expected captions are read from the assembly's BrateMex.<language> resource sets, not written
 * out, so they follow the resources. Rig's timer presses OK on modal messages, so a test can click
 * a button that opens one and then go on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BrateMex.Tests;

public class MainWindowTests
{
	[Fact]
	public void StartShowsTitleWithBuildGermanCaptionsLogoCopyrightAndPrinters()
	{
		using Rig rig = new Rig("SN0001", "SN0002");
		rig.Open();
		Assert.Equal("ZENDANEX ILP4200 FDU   [Build: 023_2631A]", rig.Get<Label>("FDUProductNameLabel").Text);
		Assert.Equal(Rig.Lang("DE", "StrRes_SupportedPrinterList"), rig.Get<Label>("SupportedPrinterLabel").Text);
		Assert.Equal(Rig.Lang("DE", "StrRes_Instructions"), rig.Get<Label>("InstructionsLabel").Text);
		Assert.Equal(Rig.Lang("DE", "StrRes_Copyright_Zendanex"), rig.Get<Label>("CopyrightLabel").Text);
		Assert.NotNull(rig.Get<PictureBox>("MfgIconPicBox").BackgroundImage);
		Assert.Equal(new[] { "SN0001", "SN0002" }, rig.Items("SupportedPrinterCheckedListBox"));
		// No message was recorded, so the firmware check passed while the window opened.
		Assert.Empty(rig.Dialogs);
	}

	[Fact]
	public void LangButtonCyclesGermanSpanishFrenchEnglishAndBack()
	{
		using Rig rig = new Rig();
		rig.Open();
		// The window starts in German, and each click moves one language along this order. The
		// fourth click brings it back to German.
		foreach (string language in new[] { "ES", "FR", "EN", "DE" })
		{
			rig.Get<Button>("LangButton").PerformClick();
			Assert.Equal(Rig.Lang(language, "StrRes_SupportedPrinterList"), rig.Get<Label>("SupportedPrinterLabel").Text);
			Assert.Equal(Rig.Lang(language, "StrRes_Copyright_Zendanex"), rig.Get<Label>("CopyrightLabel").Text);
			Assert.Equal(Rig.Lang(language, "StrRes_Close"), rig.Get<Button>("AppCloseButton").Text);
		}
		// Changing the language rebuilds the captions but keeps the build in the title.
		Assert.EndsWith("[Build: 023_2631A]", rig.Form.Text);
	}

	[Fact]
	public void ReleaseNotesButtonWritesTheNotesInTheWorkingFolder()
	{
		using Rig rig = new Rig();
		rig.Open();
		string folder = Environment.CurrentDirectory;
		// The notes are written relative to the working folder. It is pointed at the rig's folder
		// here and restored in finally, because every test shares the process.
		Environment.CurrentDirectory = rig.Folder;
		try
		{
			// Mono's shell execute cannot open the .txt on Linux; the host's, not the program's.
			Assert.Throws<Win32Exception>(() => rig.Get<Button>("ReleaseNotesButton").PerformClick());
		}
		finally
		{
			Environment.CurrentDirectory = folder;
		}
		// The file exists even though opening it threw, so it is written before the open is tried.
		Assert.StartsWith("Firmware Release Notes: Label Printer", File.ReadAllText(Path.Combine(rig.Folder, "ZENDANEX ILP4200-ReleaseNotes.txt")));
	}

	[Fact]
	public void TitleDragMovesTheWindowByTheOffsetOnlyWhilePressed()
	{
		using Rig rig = new Rig();
		rig.Open();
		Label title = rig.Get<Label>("FDUProductNameLabel");
		void Mouse(string handler, int x, int y) => typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		Point start = rig.Form.Location;
		// Pressing at (100,20) and moving to (110,25) moves the window by (10,5). After the button
		// is released, the move to (150,60) must leave it where it is.
		Mouse("OnMouseDown", 100, 20);
		Mouse("OnMouseMove", 110, 25);
		Mouse("OnMouseUp", 110, 25);
		Assert.Equal(new Point(start.X + 10, start.Y + 5), rig.Form.Location);
		Mouse("OnMouseMove", 150, 60);
		Assert.Equal(new Point(start.X + 10, start.Y + 5), rig.Form.Location);
	}

	[Fact]
	public void MinimizeButtonMinimizesAndCloseButtonCloses()
	{
		using Rig rig = new Rig();
		rig.Open();
		rig.Get<Button>("MinimizeButton").PerformClick();
		// The minimize takes effect through the message loop, so WaitUntil pumps messages for up
		// to five seconds.
		Assert.True(Rig.WaitUntil(() => rig.Form.WindowState == FormWindowState.Minimized, 5));
		rig.Get<Button>("CloseButton").PerformClick();
		Assert.True(rig.Form.IsDisposed);
	}

	/// <summary>
	/// The first name matches no resource, so the stream is null. The second resource exists, but
	/// its first line does not begin with the product prefix. Both cases give the same message.
	/// </summary>
	[Theory]
	[InlineData("BrateMex.missing.fhx")]
	[InlineData("BrateMex.EN.resources")]
	public void MissingFirmwareOrOneForAnotherProductShowsAMessageAndCloses(string firmwareResource)
	{
		using Rig rig = new Rig();
		// The resource name is replaced after Form1 is constructed and before it is shown.
		rig.Open(firmwareResource);
		Assert.Equal(new[] { Rig.Lang("DE", "StrRes_FlashFileError") }, rig.Dialogs);
		// The window closes itself after the message, so the test waits for that.
		Assert.True(Rig.WaitUntil(() => rig.Form.IsDisposed, 5));
	}
}
