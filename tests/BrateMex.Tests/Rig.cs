/*
 * Builds a Form1 over a device folder of its own, with one printer process started per serial, and
 * reads the window back for assertions. It sets BRATEMEX_USB_DIR for the test process and for each
 * printer process, so both use the same folder. A WinForms timer runs ReadDialogs on the UI thread
 * whenever messages are pumped, whether by WaitUntil, by Form1's own DoEvents loops or by a modal
 * dialog's loop. Dispose stops the timer, closes the form, ends every printer process and deletes
 * the folder. Tests run one at a time because the environment setting is process-wide.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrateMex.Tests;

/// <summary>
/// The real Form1 over stand-in printers (stubs/printer) in a device folder of its own. Modal
/// UI_Message dialogs are read and closed with OK from a timer; the progress view is watched.
/// </summary>
internal sealed class Rig : IDisposable
{
	/// <summary>
	/// A new GUID per rig keeps one test's devices apart from another's.
	/// </summary>
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "bratemex-" + Guid.NewGuid().ToString("N"));

	public readonly List<string> Dialogs = new List<string>();

	/// <summary>
	/// Counts characters of the progress bar label, the largest seen across ticks.
	/// </summary>
	public int LongestProgressBar;

	public string FirstProgressText;

	public Form1 Form;

	/// <summary>
	/// Printer processes keyed by serial; Unplug ends one and removes it.
	/// </summary>
	private readonly Dictionary<string, Process> printers = new Dictionary<string, Process>();

	/// <summary>
	/// A Forms timer, so each tick runs on the UI thread and can press buttons directly.
	/// </summary>
	private readonly System.Windows.Forms.Timer dialogTimer = new System.Windows.Forms.Timer { Interval = 100 };

	public Rig(params string[] serials)
	{
		Directory.CreateDirectory(Folder);
		// Set before any printer is started or the window is opened, so both read this folder.
		Environment.SetEnvironmentVariable("BRATEMEX_USB_DIR", Folder);
		foreach (string serial in serials)
		{
			Plug(serial);
		}
		dialogTimer.Tick += (sender, e) => ReadDialogs();
	}

	public static string Lang(string language, string key) => new ResourceManager("BrateMex." + language, typeof(Form1).Assembly).GetString(key);

	public static byte[] Firmware()
	{
		using Stream stream = typeof(Form1).Assembly.GetManifestResourceStream("BrateMex.ILP4200.fhx");
		using MemoryStream memory = new MemoryStream();
		stream.CopyTo(memory);
		return memory.ToArray();
	}

	/// <summary>
	/// A device file name carries the serial between '#' signs, the field Lib_GetSerialNumber
	/// takes.
	/// </summary>
	public bool Plugged(string serial) => Directory.GetFiles(Folder).Any(path => path.Contains("#" + serial + "#"));

	public void Plug(string serial)
	{
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// Walks up from the test binaries' folder until a folder holds stubs/printer. TrimEnd('/')
		// makes GetDirectoryName drop a whole level rather than just a trailing slash.
		while (!File.Exists(Path.Combine(root, "stubs", "printer")))
		{
			root = Path.GetDirectoryName(root.TrimEnd('/'));
		}
		ProcessStartInfo info = new ProcessStartInfo(Path.Combine(root, "stubs", "printer"), serial) { UseShellExecute = false };
		info.EnvironmentVariables["BRATEMEX_USB_DIR"] = Folder;
		printers[serial] = Process.Start(info);
		// The printer counts as plugged once its device file appears, within ten seconds.
		Assert.True(WaitUntil(() => Plugged(serial), 10));
	}

	public void Unplug(string serial)
	{
		// Sends TERM through kill, then waits for both kill and the printer process to exit.
		Process.Start("kill", "-TERM " + printers[serial].Id).WaitForExit();
		printers[serial].WaitForExit();
		printers.Remove(serial);
	}

	public Form1 Open(string firmwareResource = null)
	{
		Form = new Form1();
		if (firmwareResource != null)
		{
			typeof(Form1).GetField("gFhxResourceName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, firmwareResource);
		}
		// The timer starts before Show, so a modal message raised while the window opens is still
		// answered.
		dialogTimer.Start();
		Form.Show();
		Application.DoEvents();
		return Form;
	}

	/// <summary>
	/// Searches nested controls and takes the first match; a wrong name throws.
	/// </summary>
	public T Get<T>(string name) where T : Control => (T)Form.Controls.Find(name, true)[0];

	public void TickAll()
	{
		CheckedListBox list = Get<CheckedListBox>("SupportedPrinterCheckedListBox");
		for (int i = 0; i < list.Items.Count; i++)
		{
			list.SetItemChecked(i, true);
		}
	}

	public object Field(string name) => typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

	public void SetField(string name, object value) => typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, value);

	public string[] Items(string listName) => Get<ListBox>(listName).Items.Cast<object>().Select(item => item.ToString()).ToArray();

	/// <summary>
	/// Pumps messages between checks so that timers, BeginInvoke calls and the form keep running.
	/// Returns false once the deadline has passed.
	/// </summary>
	public static bool WaitUntil(Func<bool> condition, int seconds)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.Now > end)
			{
				return false;
			}
			Application.DoEvents();
			Thread.Sleep(50);
		}
		return true;
	}

	// A message (type 1) is recorded as its text, a result (3) as "[u/t]  line tick|cross", each once
	// its view is up; then OK closes it. Of the progress view (2) the longest bar and the first text are kept.
	private void ReadDialogs()
	{
		// Copied to an array because pressing OK closes a dialog and changes OpenForms.
		foreach (UI_Message dialog in Application.OpenForms.OfType<UI_Message>().Where(form => form.Visible).ToArray())
		{
			Control Part(string name) => dialog.Controls.Find(name, true)[0];
			int type = (int)typeof(UI_Message).GetField("gUI_Message_MsgType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
			string page = ((TabControl)Part("MainTabControl")).SelectedTab.Name;
			if (type == 2)
			{
				// The progress view is never closed here; the update run closes it itself.
				LongestProgressBar = Math.Max(LongestProgressBar, Part("UI_ProgressBarLabel").Text.Length);
				FirstProgressText ??= Part("UI_ProgressMsgLabel").Text;
			}
			else if (type == 1 && page == "MessageTabPage")
			{
				Dialogs.Add(Part("UI_MessageLabel").Text);
				((Button)Part("UI_OkButton")).PerformClick();
			}
			else if (type == 3 && page == "ResultTabPage")
			{
				// The pixel at (8,8) is green in the tick image and red in the cross image.
				Color mark = ((Bitmap)Part("UI_UpdatedPicBox").BackgroundImage).GetPixel(8, 8);
				Dialogs.Add(Part("UI_UpdatedPrintersLabel").Text + (mark.G > mark.R ? " tick" : " cross"));
				((Button)Part("UI_OkButton")).PerformClick();
			}
		}
	}

	public void Dispose()
	{
		// The timer stops first, so no tick touches a form being disposed.
		dialogTimer.Stop();
		Form?.Dispose();
		foreach (string serial in printers.Keys.ToArray())
		{
			Unplug(serial);
		}
		Directory.Delete(Folder, true);
	}
}
