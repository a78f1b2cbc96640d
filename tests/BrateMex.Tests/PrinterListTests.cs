/*
 * Tests that the supported-printer list follows devices being plugged and unplugged, that a device
 * path with no serial raises one dialog without stopping later updates, and that setting
 * g_BlockUsbEnumeration freezes the list. A second test registers two uninitializer handlers
 * inside a separate domain and checks the order they run when it unloads.
 */
using System;
using System.IO;
using System.Threading;
using ModuleSupport;
using Xunit;

namespace BrateMex.Tests;

public class PrinterListTests
{
	[Fact]
	public void PluggingAndUnpluggingUpdatesTheListButNotDuringAnUpdate()
	{
		using Rig rig = new Rig("SN0001", "SN0002");
		rig.Open();
		rig.Plug("SN0003");
		// The two starting serials plus SN0003 make three entries.
		Assert.True(Rig.WaitUntil(() => rig.Items("SupportedPrinterCheckedListBox").Length == 3, 5));
		rig.Unplug("SN0001");
		Assert.True(Rig.WaitUntil(() => string.Join(" ", rig.Items("SupportedPrinterCheckedListBox")) == "SN0002 SN0003", 5));
		// A device path with no serial field makes one enumeration fail with a message; later changes still count.
		string noSerial = Path.Combine(rig.Folder, "vid_0e2f&pid_4200#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
		File.WriteAllText(noSerial, "");
		Assert.True(Rig.WaitUntil(() => rig.Dialogs.Count == 1, 5));
		File.Delete(noSerial);
		rig.Unplug("SN0003");
		Assert.True(Rig.WaitUntil(() => string.Join(" ", rig.Items("SupportedPrinterCheckedListBox")) == "SN0002", 5));
		rig.SetField("g_BlockUsbEnumeration", 1);
		rig.Plug("SN0004");
		// The condition is never true, so this always waits out the full timeout before the list
		// is checked.
		Rig.WaitUntil(() => false, 2);
		Assert.Equal(new[] { "SN0002" }, rig.Items("SupportedPrinterCheckedListBox"));
	}

	/// <summary>
	/// Deriving from MarshalByRefObject makes Register run inside the probe domain, so the handlers
	/// belong to that domain.
	/// </summary>
	public class Probe : MarshalByRefObject
	{
		public void Register(string log)
		{
			ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => File.AppendAllText(log, "first "));
			ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => File.AppendAllText(log, "second "));
		}
	}

	[Fact]
	public void UninitializerRunsTheHandlersLastAddedFirstWhenTheirDomainUnloads()
	{
		string log = Path.GetTempFileName();
		AppDomain domain = AppDomain.CreateDomain("probe", null, AppDomain.CurrentDomain.SetupInformation);
		Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
		probe.Register(log);
		// Registering alone writes nothing.
		Assert.Equal("", File.ReadAllText(log));
		AppDomain.Unload(domain);
		// "second" before "first" shows the handler added last ran first.
		Assert.Equal("second first ", File.ReadAllText(log));
		File.Delete(log);
	}
}
