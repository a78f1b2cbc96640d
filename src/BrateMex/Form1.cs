/*
 * A borderless WinForms window that drives a printer firmware download from a single form class.
 * Load chooses the logo and default language, builds one ResourceManager per language image,
 * re-enumerates devices and appends a build suffix to the title. After that, Windows messages
 * 537/7 trigger the same re-enumeration, and the title label doubles as a drag handle. The unsafe
 * helpers write an embedded resource to a device path opened through Module1.CreateFileW. The
 * background-worker routines poll Module1.Lib_IsConnectionValid and report through
 * Module1.gFlashModeStatus and Module1.gFlashUpdateStatus instead of through e.Result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace BrateMex;

public partial class Form1 : Form
{
	private TableLayoutPanel MainTableLayoutPanel;

	private Label FDUProductNameLabel;

	private PictureBox MfgIconPicBox;

	private TableLayoutPanel MenuTabLayoutPanel;

	private TabControl MainTabControl;

	private TabPage StartTabPage;

	private Panel panel9;

	private TabPage ProgressTabPage;

	private ListBox FDUStatusListBox;

	private ListBox FDUPrinterListBox;

	private TableLayoutPanel Progress_TabLayoutPanel;

	private Button PrinterStatusButton;

	private Button AppCloseButton;

	private Label FDUStatusLabel;

	private Label PrinterSerialNumLabel;

	private System.Windows.Forms.Timer ProgressTimer;

	private System.ComponentModel.BackgroundWorker FlashBGWorker;

	private TabPage tabPage1;

	private ImageList LangImageList;

	private ImageList IconImageList;

	private Button LangButton;

	private Button CloseButton;

	private Label InstructionCaptionLabel;

	private Label InstructionsLabel;

	private Panel panel2;

	private Label ConnectionWarningLabel;

	private CheckedListBox SupportedPrinterCheckedListBox;

	private Label SupportedPrinterLabel;

	private TabControl PrinterSelectTabControl;

	private TabPage SelectionTabPage;

	private Button StartButton;

	private Button MinimizeButton;

	private Panel UI_MainPanel;

	private System.ComponentModel.BackgroundWorker SetFlashBGWorker;

	private System.ComponentModel.BackgroundWorker SendFhxBGWorker;

	private PictureBox WarningPicBox;

	private TableLayoutPanel Progress_UpdateTabLayoutPanel;

	private Label Progress_UpdateStepsLabel;

	private Label CopyrightLabel;

	private TableLayoutPanel CaptionTableLayoutPanel;

	private Button ReleaseNotesButton;

	/// <summary>
	/// Owns the progress timer and both image lists, so Dispose releases them together.
	/// </summary>
	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Holds 1 while a qualifying WndProc message is being handled, which makes WndProc skip
	/// further messages until App_USBEvent_Handler resets it.
	/// </summary>
	private int gUSBPnPDetected;

	/// <summary>
	/// When nonzero, App_USBEvent_Handler skips enumeration, but gUSBPnPDetected is still reset.
	/// </summary>
	private int g_BlockUsbEnumeration;

	private int gPrinterMachineState;

	private int gUSBErrorCode;

	private string gPrinterMSString;

	private string gPrinterDevIDStr;

	/// <summary>
	/// True only between mouse-down and mouse-up on the title label, and only then does MouseMove
	/// move the form.
	/// </summary>
	private bool gFormMoveActivated;

	/// <summary>
	/// Screen position of the form, rewritten after each drag step so that successive offsets
	/// accumulate.
	/// </summary>
	private Point gFormLocation;

	/// <summary>
	/// Cursor position in label coordinates at mouse-down, which every drag offset is measured
	/// against.
	/// </summary>
	private Point gMouseStartLocation;

	/// <summary>
	/// One index serves both LangImageList and gLangResourceManager, so both must keep the same
	/// order (EN, DE, ES, FR) and the same count.
	/// </summary>
	private int gLanguageImageListIndex;

	/// <summary>
	/// Filled during load with one manager per language image; a slot left null would make
	/// App_ChangeLanguage throw, and the error is shown to the user.
	/// </summary>
	private ResourceManager[] gLangResourceManager;

	/// <summary>
	/// Suffix appended to the title. It is empty until the flash-file check during load, and
	/// becomes "   [Build: ?]" when no build number comes back.
	/// </summary>
	private string gFhxBuildNumStr;

	public Form1()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Managed components are released only when disposing is true; the finalizer path goes
	/// straight to the base class.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
		MainTableLayoutPanel = new TableLayoutPanel();
		MenuTabLayoutPanel = new TableLayoutPanel();
		MainTabControl = new TabControl();
		StartTabPage = new TabPage();
		panel9 = new Panel();
		InstructionsLabel = new Label();
		InstructionCaptionLabel = new Label();
		StartButton = new Button();
		ProgressTabPage = new TabPage();
		Progress_UpdateTabLayoutPanel = new TableLayoutPanel();
		PrinterStatusButton = new Button();
		Progress_UpdateStepsLabel = new Label();
		AppCloseButton = new Button();
		Progress_TabLayoutPanel = new TableLayoutPanel();
		FDUStatusListBox = new ListBox();
		FDUStatusLabel = new Label();
		FDUPrinterListBox = new ListBox();
		PrinterSerialNumLabel = new Label();
		tabPage1 = new TabPage();
		UI_MainPanel = new Panel();
		PrinterSelectTabControl = new TabControl();
		SelectionTabPage = new TabPage();
		panel2 = new Panel();
		WarningPicBox = new PictureBox();
		ConnectionWarningLabel = new Label();
		SupportedPrinterCheckedListBox = new CheckedListBox();
		SupportedPrinterLabel = new Label();
		CopyrightLabel = new Label();
		CaptionTableLayoutPanel = new TableLayoutPanel();
		MfgIconPicBox = new PictureBox();
		LangButton = new Button();
		FDUProductNameLabel = new Label();
		CloseButton = new Button();
		MinimizeButton = new Button();
		ReleaseNotesButton = new Button();
		ProgressTimer = new System.Windows.Forms.Timer(components);
		FlashBGWorker = new System.ComponentModel.BackgroundWorker();
		LangImageList = new ImageList(components);
		IconImageList = new ImageList(components);
		SetFlashBGWorker = new System.ComponentModel.BackgroundWorker();
		SendFhxBGWorker = new System.ComponentModel.BackgroundWorker();
		MainTableLayoutPanel.SuspendLayout();
		MenuTabLayoutPanel.SuspendLayout();
		MainTabControl.SuspendLayout();
		StartTabPage.SuspendLayout();
		panel9.SuspendLayout();
		ProgressTabPage.SuspendLayout();
		Progress_UpdateTabLayoutPanel.SuspendLayout();
		Progress_TabLayoutPanel.SuspendLayout();
		tabPage1.SuspendLayout();
		PrinterSelectTabControl.SuspendLayout();
		SelectionTabPage.SuspendLayout();
		panel2.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)WarningPicBox).BeginInit();
		CaptionTableLayoutPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)MfgIconPicBox).BeginInit();
		SuspendLayout();
		MainTableLayoutPanel.AutoSize = true;
		MainTableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		MainTableLayoutPanel.ColumnCount = 1;
		MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		MainTableLayoutPanel.Controls.Add(MenuTabLayoutPanel, 0, 1);
		MainTableLayoutPanel.Controls.Add(CopyrightLabel, 0, 2);
		MainTableLayoutPanel.Controls.Add(CaptionTableLayoutPanel, 0, 0);
		MainTableLayoutPanel.Dock = DockStyle.Fill;
		MainTableLayoutPanel.Location = new System.Drawing.Point(6, 6);
		MainTableLayoutPanel.Margin = new Padding(0);
		MainTableLayoutPanel.Name = "MainTableLayoutPanel";
		MainTableLayoutPanel.RowCount = 3;
		MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 7.833333f));
		MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 92.16666f));
		MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
		MainTableLayoutPanel.Size = new Size(1349, 612);
		MainTableLayoutPanel.TabIndex = 0;
		MenuTabLayoutPanel.ColumnCount = 2;
		MenuTabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 37.95404f));
		MenuTabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 62.04596f));
		MenuTabLayoutPanel.Controls.Add(MainTabControl, 1, 0);
		MenuTabLayoutPanel.Controls.Add(PrinterSelectTabControl, 0, 0);
		MenuTabLayoutPanel.Dock = DockStyle.Fill;
		MenuTabLayoutPanel.Location = new System.Drawing.Point(0, 45);
		MenuTabLayoutPanel.Margin = new Padding(0);
		MenuTabLayoutPanel.Name = "MenuTabLayoutPanel";
		MenuTabLayoutPanel.RowCount = 1;
		MenuTabLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
		MenuTabLayoutPanel.Size = new Size(1349, 532);
		MenuTabLayoutPanel.TabIndex = 1;
		MainTabControl.Controls.Add(StartTabPage);
		MainTabControl.Controls.Add(ProgressTabPage);
		MainTabControl.Controls.Add(tabPage1);
		MainTabControl.Dock = DockStyle.Fill;
		MainTabControl.ItemSize = new Size(144, 20);
		MainTabControl.Location = new System.Drawing.Point(512, 0);
		MainTabControl.Margin = new Padding(0);
		MainTabControl.Name = "MainTabControl";
		MainTabControl.Padding = new System.Drawing.Point(0, 0);
		MainTabControl.SelectedIndex = 0;
		MainTabControl.Size = new Size(837, 532);
		MainTabControl.SizeMode = TabSizeMode.Fixed;
		MainTabControl.TabIndex = 2;
		StartTabPage.BackColor = System.Drawing.Color.White;
		StartTabPage.Controls.Add(panel9);
		StartTabPage.Location = new System.Drawing.Point(4, 24);
		StartTabPage.Margin = new Padding(0);
		StartTabPage.Name = "StartTabPage";
		StartTabPage.Size = new Size(829, 504);
		StartTabPage.TabIndex = 0;
		StartTabPage.Text = "Start";
		panel9.Controls.Add(InstructionsLabel);
		panel9.Controls.Add(InstructionCaptionLabel);
		panel9.Controls.Add(StartButton);
		panel9.Dock = DockStyle.Fill;
		panel9.Location = new System.Drawing.Point(0, 0);
		panel9.Margin = new Padding(0);
		panel9.Name = "panel9";
		panel9.Size = new Size(829, 504);
		panel9.TabIndex = 1;
		InstructionsLabel.BackColor = System.Drawing.Color.White;
		InstructionsLabel.Dock = DockStyle.Top;
		InstructionsLabel.Font = new System.Drawing.Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
		InstructionsLabel.Location = new System.Drawing.Point(0, 39);
		InstructionsLabel.Margin = new Padding(0);
		InstructionsLabel.Name = "InstructionsLabel";
		InstructionsLabel.Size = new Size(829, 391);
		InstructionsLabel.TabIndex = 10;
		InstructionsLabel.Text = resourceManager.GetString("InstructionsLabel.Text");
		InstructionsLabel.TextAlign = ContentAlignment.MiddleLeft;
		InstructionCaptionLabel.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		InstructionCaptionLabel.Dock = DockStyle.Top;
		InstructionCaptionLabel.Font = new System.Drawing.Font("Segoe UI", 10f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
		InstructionCaptionLabel.ForeColor = System.Drawing.Color.White;
		InstructionCaptionLabel.Location = new System.Drawing.Point(0, 0);
		InstructionCaptionLabel.Margin = new Padding(1);
		InstructionCaptionLabel.Name = "InstructionCaptionLabel";
		InstructionCaptionLabel.Size = new Size(829, 39);
		InstructionCaptionLabel.TabIndex = 6;
		InstructionCaptionLabel.Text = "Update instructions";
		StartButton.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		StartButton.Dock = DockStyle.Bottom;
		StartButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
		StartButton.FlatAppearance.BorderSize = 0;
		StartButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		StartButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(40, 100, 160);
		StartButton.FlatStyle = FlatStyle.Flat;
		StartButton.Font = new System.Drawing.Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
		StartButton.ForeColor = System.Drawing.Color.White;
		StartButton.Location = new System.Drawing.Point(0, 437);
		StartButton.Margin = new Padding(0);
		StartButton.Name = "StartButton";
		StartButton.Size = new Size(829, 67);
		StartButton.TabIndex = 5;
		StartButton.Text = "START";
		StartButton.UseVisualStyleBackColor = false;
		StartButton.Click += new EventHandler(StartButton_Click);
		ProgressTabPage.Controls.Add(Progress_UpdateTabLayoutPanel);
		ProgressTabPage.Controls.Add(AppCloseButton);
		ProgressTabPage.Controls.Add(Progress_TabLayoutPanel);
		ProgressTabPage.Location = new System.Drawing.Point(4, 24);
		ProgressTabPage.Margin = new Padding(0);
		ProgressTabPage.Name = "ProgressTabPage";
		ProgressTabPage.Size = new Size(829, 504);
		ProgressTabPage.TabIndex = 3;
		ProgressTabPage.Text = "Progress";
		ProgressTabPage.UseVisualStyleBackColor = true;
		Progress_UpdateTabLayoutPanel.ColumnCount = 3;
		Progress_UpdateTabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18.5766f));
		Progress_UpdateTabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 69.96381f));
		Progress_UpdateTabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 11.33896f));
		Progress_UpdateTabLayoutPanel.Controls.Add(PrinterStatusButton, 2, 0);
		Progress_UpdateTabLayoutPanel.Controls.Add(Progress_UpdateStepsLabel, 1, 0);
		Progress_UpdateTabLayoutPanel.Dock = DockStyle.Bottom;
		Progress_UpdateTabLayoutPanel.Location = new System.Drawing.Point(0, 382);
		Progress_UpdateTabLayoutPanel.Margin = new Padding(1);
		Progress_UpdateTabLayoutPanel.Name = "Progress_UpdateTabLayoutPanel";
		Progress_UpdateTabLayoutPanel.RowCount = 1;
		Progress_UpdateTabLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		Progress_UpdateTabLayoutPanel.Size = new Size(829, 55);
		Progress_UpdateTabLayoutPanel.TabIndex = 12;
		PrinterStatusButton.BackColor = System.Drawing.Color.Orchid;
		PrinterStatusButton.BackgroundImageLayout = ImageLayout.None;
		PrinterStatusButton.Dock = DockStyle.Fill;
		PrinterStatusButton.Enabled = false;
		PrinterStatusButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.MediumTurquoise;
		PrinterStatusButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
		PrinterStatusButton.FlatStyle = FlatStyle.Flat;
		PrinterStatusButton.Image = (System.Drawing.Image)resourceManager.GetObject("PrinterStatusButton.Image");
		PrinterStatusButton.Location = new System.Drawing.Point(737, 3);
		PrinterStatusButton.Name = "PrinterStatusButton";
		PrinterStatusButton.Size = new Size(89, 49);
		PrinterStatusButton.TabIndex = 1;
		PrinterStatusButton.UseVisualStyleBackColor = false;
		PrinterStatusButton.Click += new EventHandler(PrinterStatusButton_Click);
		Progress_UpdateStepsLabel.AutoEllipsis = true;
		Progress_UpdateStepsLabel.Dock = DockStyle.Fill;
		Progress_UpdateStepsLabel.Location = new System.Drawing.Point(155, 1);
		Progress_UpdateStepsLabel.Margin = new Padding(1);
		Progress_UpdateStepsLabel.Name = "Progress_UpdateStepsLabel";
		Progress_UpdateStepsLabel.Size = new Size(578, 53);
		Progress_UpdateStepsLabel.TabIndex = 2;
		Progress_UpdateStepsLabel.Text = "Processing step: [1/3]";
		Progress_UpdateStepsLabel.TextAlign = ContentAlignment.MiddleLeft;
		AppCloseButton.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		AppCloseButton.Dock = DockStyle.Bottom;
		AppCloseButton.Enabled = false;
		AppCloseButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
		AppCloseButton.FlatAppearance.BorderSize = 0;
		AppCloseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		AppCloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(40, 100, 160);
		AppCloseButton.FlatStyle = FlatStyle.Flat;
		AppCloseButton.Font = new System.Drawing.Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
		AppCloseButton.ForeColor = System.Drawing.Color.White;
		AppCloseButton.Location = new System.Drawing.Point(0, 437);
		AppCloseButton.Margin = new Padding(0);
		AppCloseButton.Name = "AppCloseButton";
		AppCloseButton.Size = new Size(829, 67);
		AppCloseButton.TabIndex = 8;
		AppCloseButton.Text = "CLOSE";
		AppCloseButton.UseVisualStyleBackColor = false;
		AppCloseButton.Click += new EventHandler(AppCloseButton_Click);
		Progress_TabLayoutPanel.ColumnCount = 2;
		Progress_TabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		Progress_TabLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		Progress_TabLayoutPanel.Controls.Add(FDUStatusListBox, 1, 1);
		Progress_TabLayoutPanel.Controls.Add(FDUStatusLabel, 1, 0);
		Progress_TabLayoutPanel.Controls.Add(FDUPrinterListBox, 0, 1);
		Progress_TabLayoutPanel.Controls.Add(PrinterSerialNumLabel, 0, 0);
		Progress_TabLayoutPanel.Dock = DockStyle.Top;
		Progress_TabLayoutPanel.Location = new System.Drawing.Point(0, 0);
		Progress_TabLayoutPanel.Margin = new Padding(0);
		Progress_TabLayoutPanel.Name = "Progress_TabLayoutPanel";
		Progress_TabLayoutPanel.RowCount = 2;
		Progress_TabLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 11.14206f));
		Progress_TabLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 88.85794f));
		Progress_TabLayoutPanel.Size = new Size(829, 397);
		Progress_TabLayoutPanel.TabIndex = 0;
		FDUStatusListBox.Dock = DockStyle.Fill;
		FDUStatusListBox.Font = new System.Drawing.Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
		FDUStatusListBox.FormattingEnabled = true;
		FDUStatusListBox.HorizontalScrollbar = true;
		FDUStatusListBox.ItemHeight = 30;
		FDUStatusListBox.Location = new System.Drawing.Point(417, 47);
		FDUStatusListBox.Name = "FDUStatusListBox";
		FDUStatusListBox.Size = new Size(409, 347);
		FDUStatusListBox.TabIndex = 2;
		FDUStatusLabel.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		FDUStatusLabel.Dock = DockStyle.Fill;
		FDUStatusLabel.Font = new System.Drawing.Font("Segoe UI", 10f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
		FDUStatusLabel.ForeColor = System.Drawing.Color.White;
		FDUStatusLabel.Location = new System.Drawing.Point(414, 0);
		FDUStatusLabel.Margin = new Padding(0);
		FDUStatusLabel.Name = "FDUStatusLabel";
		FDUStatusLabel.Size = new Size(415, 44);
		FDUStatusLabel.TabIndex = 4;
		FDUStatusLabel.Text = "Status";
		FDUStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
		FDUPrinterListBox.Dock = DockStyle.Fill;
		FDUPrinterListBox.Font = new System.Drawing.Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
		FDUPrinterListBox.FormattingEnabled = true;
		FDUPrinterListBox.HorizontalScrollbar = true;
		FDUPrinterListBox.ItemHeight = 30;
		FDUPrinterListBox.Location = new System.Drawing.Point(3, 47);
		FDUPrinterListBox.Name = "FDUPrinterListBox";
		FDUPrinterListBox.Size = new Size(408, 347);
		FDUPrinterListBox.TabIndex = 1;
		PrinterSerialNumLabel.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		PrinterSerialNumLabel.Dock = DockStyle.Fill;
		PrinterSerialNumLabel.Font = new System.Drawing.Font("Segoe UI", 10f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
		PrinterSerialNumLabel.ForeColor = System.Drawing.Color.White;
		PrinterSerialNumLabel.Location = new System.Drawing.Point(0, 0);
		PrinterSerialNumLabel.Margin = new Padding(0);
		PrinterSerialNumLabel.Name = "PrinterSerialNumLabel";
		PrinterSerialNumLabel.Size = new Size(414, 44);
		PrinterSerialNumLabel.TabIndex = 3;
		PrinterSerialNumLabel.Text = "Printer SN";
		PrinterSerialNumLabel.TextAlign = ContentAlignment.MiddleLeft;
		tabPage1.Controls.Add(UI_MainPanel);
		tabPage1.Location = new System.Drawing.Point(4, 24);
		tabPage1.Name = "tabPage1";
		tabPage1.Padding = new Padding(3);
		tabPage1.Size = new Size(829, 504);
		tabPage1.TabIndex = 4;
		tabPage1.Text = "tabPage1";
		tabPage1.UseVisualStyleBackColor = true;
		UI_MainPanel.BackColor = System.Drawing.Color.White;
		UI_MainPanel.Dock = DockStyle.Fill;
		UI_MainPanel.Location = new System.Drawing.Point(3, 3);
		UI_MainPanel.Margin = new Padding(0);
		UI_MainPanel.Name = "UI_MainPanel";
		UI_MainPanel.Size = new Size(823, 498);
		UI_MainPanel.TabIndex = 1;
		PrinterSelectTabControl.Controls.Add(SelectionTabPage);
		PrinterSelectTabControl.Dock = DockStyle.Fill;
		PrinterSelectTabControl.ItemSize = new Size(110, 20);
		PrinterSelectTabControl.Location = new System.Drawing.Point(0, 0);
		PrinterSelectTabControl.Margin = new Padding(0);
		PrinterSelectTabControl.Name = "PrinterSelectTabControl";
		PrinterSelectTabControl.Padding = new System.Drawing.Point(0, 0);
		PrinterSelectTabControl.SelectedIndex = 0;
		PrinterSelectTabControl.Size = new Size(512, 532);
		PrinterSelectTabControl.TabIndex = 3;
		SelectionTabPage.BackColor = System.Drawing.Color.SteelBlue;
		SelectionTabPage.Controls.Add(panel2);
		SelectionTabPage.Location = new System.Drawing.Point(4, 24);
		SelectionTabPage.Name = "SelectionTabPage";
		SelectionTabPage.Padding = new Padding(3);
		SelectionTabPage.Size = new Size(504, 504);
		SelectionTabPage.TabIndex = 0;
		SelectionTabPage.Text = "Select";
		panel2.BackColor = System.Drawing.Color.LightGray;
		panel2.Controls.Add(WarningPicBox);
		panel2.Controls.Add(ConnectionWarningLabel);
		panel2.Controls.Add(SupportedPrinterCheckedListBox);
		panel2.Controls.Add(SupportedPrinterLabel);
		panel2.Dock = DockStyle.Fill;
		panel2.Location = new System.Drawing.Point(3, 3);
		panel2.Margin = new Padding(1);
		panel2.Name = "panel2";
		panel2.Size = new Size(498, 498);
		panel2.TabIndex = 9;
		WarningPicBox.BackColor = System.Drawing.Color.DimGray;
		WarningPicBox.BackgroundImage = (System.Drawing.Image)resourceManager.GetObject("WarningPicBox.BackgroundImage");
		WarningPicBox.BackgroundImageLayout = ImageLayout.Zoom;
		WarningPicBox.Dock = DockStyle.Bottom;
		WarningPicBox.Location = new System.Drawing.Point(0, 369);
		WarningPicBox.Margin = new Padding(0);
		WarningPicBox.Name = "WarningPicBox";
		WarningPicBox.Size = new Size(498, 35);
		WarningPicBox.TabIndex = 9;
		WarningPicBox.TabStop = false;
		ConnectionWarningLabel.AutoEllipsis = true;
		ConnectionWarningLabel.BackColor = System.Drawing.Color.Snow;
		ConnectionWarningLabel.BorderStyle = BorderStyle.FixedSingle;
		ConnectionWarningLabel.Dock = DockStyle.Bottom;
		ConnectionWarningLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
		ConnectionWarningLabel.ForeColor = System.Drawing.Color.Red;
		ConnectionWarningLabel.Location = new System.Drawing.Point(0, 404);
		ConnectionWarningLabel.Margin = new Padding(0);
		ConnectionWarningLabel.Name = "ConnectionWarningLabel";
		ConnectionWarningLabel.Size = new Size(498, 94);
		ConnectionWarningLabel.TabIndex = 8;
		ConnectionWarningLabel.Text = "Please do not disconnect printer connection while updating! 123445566";
		SupportedPrinterCheckedListBox.BackColor = System.Drawing.Color.LightGray;
		SupportedPrinterCheckedListBox.BorderStyle = BorderStyle.None;
		SupportedPrinterCheckedListBox.CheckOnClick = true;
		SupportedPrinterCheckedListBox.Dock = DockStyle.Top;
		SupportedPrinterCheckedListBox.Font = new System.Drawing.Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
		SupportedPrinterCheckedListBox.ForeColor = System.Drawing.Color.Black;
		SupportedPrinterCheckedListBox.FormattingEnabled = true;
		SupportedPrinterCheckedListBox.HorizontalScrollbar = true;
		SupportedPrinterCheckedListBox.Location = new System.Drawing.Point(0, 39);
		SupportedPrinterCheckedListBox.Margin = new Padding(4);
		SupportedPrinterCheckedListBox.Name = "SupportedPrinterCheckedListBox";
		SupportedPrinterCheckedListBox.Size = new Size(498, 320);
		SupportedPrinterCheckedListBox.TabIndex = 3;
		SupportedPrinterLabel.BackColor = System.Drawing.Color.FromArgb(40, 70, 120);
		SupportedPrinterLabel.Dock = DockStyle.Top;
		SupportedPrinterLabel.Font = new System.Drawing.Font("Segoe UI", 10f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
		SupportedPrinterLabel.ForeColor = System.Drawing.Color.White;
		SupportedPrinterLabel.Location = new System.Drawing.Point(0, 0);
		SupportedPrinterLabel.Margin = new Padding(1);
		SupportedPrinterLabel.Name = "SupportedPrinterLabel";
		SupportedPrinterLabel.Size = new Size(498, 39);
		SupportedPrinterLabel.TabIndex = 0;
		SupportedPrinterLabel.Text = "Supported Printer List";
		CopyrightLabel.Dock = DockStyle.Fill;
		CopyrightLabel.Font = new System.Drawing.Font("Segoe UI", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
		CopyrightLabel.Location = new System.Drawing.Point(1, 578);
		CopyrightLabel.Margin = new Padding(1);
		CopyrightLabel.Name = "CopyrightLabel";
		CopyrightLabel.Size = new Size(1347, 33);
		CopyrightLabel.TabIndex = 2;
		CopyrightLabel.Text = "Copyright";
		CopyrightLabel.TextAlign = ContentAlignment.MiddleCenter;
		CaptionTableLayoutPanel.ColumnCount = 7;
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 45f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 67f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 53f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
		CaptionTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
		CaptionTableLayoutPanel.Controls.Add(MfgIconPicBox, 0, 0);
		CaptionTableLayoutPanel.Controls.Add(LangButton, 2, 0);
		CaptionTableLayoutPanel.Controls.Add(FDUProductNameLabel, 1, 0);
		CaptionTableLayoutPanel.Controls.Add(CloseButton, 6, 0);
		CaptionTableLayoutPanel.Controls.Add(MinimizeButton, 5, 0);
		CaptionTableLayoutPanel.Controls.Add(ReleaseNotesButton, 4, 0);
		CaptionTableLayoutPanel.Dock = DockStyle.Fill;
		CaptionTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		CaptionTableLayoutPanel.Margin = new Padding(0);
		CaptionTableLayoutPanel.Name = "CaptionTableLayoutPanel";
		CaptionTableLayoutPanel.RowCount = 1;
		CaptionTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		CaptionTableLayoutPanel.Size = new Size(1349, 45);
		CaptionTableLayoutPanel.TabIndex = 3;
		MfgIconPicBox.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		MfgIconPicBox.BackgroundImageLayout = ImageLayout.Zoom;
		MfgIconPicBox.Dock = DockStyle.Fill;
		MfgIconPicBox.Location = new System.Drawing.Point(0, 0);
		MfgIconPicBox.Margin = new Padding(0);
		MfgIconPicBox.Name = "MfgIconPicBox";
		MfgIconPicBox.Size = new Size(45, 45);
		MfgIconPicBox.TabIndex = 0;
		MfgIconPicBox.TabStop = false;
		LangButton.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		LangButton.BackgroundImage = (System.Drawing.Image)resourceManager.GetObject("LangButton.BackgroundImage");
		LangButton.BackgroundImageLayout = ImageLayout.Zoom;
		LangButton.Dock = DockStyle.Fill;
		LangButton.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
		LangButton.FlatAppearance.BorderSize = 0;
		LangButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		LangButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(206, 200, 203);
		LangButton.FlatStyle = FlatStyle.Flat;
		LangButton.Location = new System.Drawing.Point(1121, 0);
		LangButton.Margin = new Padding(0);
		LangButton.Name = "LangButton";
		LangButton.Size = new Size(67, 45);
		LangButton.TabIndex = 10;
		LangButton.UseVisualStyleBackColor = false;
		LangButton.Click += new EventHandler(LangButton_Click);
		FDUProductNameLabel.AutoEllipsis = true;
		FDUProductNameLabel.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		FDUProductNameLabel.Dock = DockStyle.Fill;
		FDUProductNameLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 11f, FontStyle.Bold, GraphicsUnit.Point, 0);
		FDUProductNameLabel.ForeColor = System.Drawing.Color.Black;
		FDUProductNameLabel.Location = new System.Drawing.Point(45, 0);
		FDUProductNameLabel.Margin = new Padding(0);
		FDUProductNameLabel.Name = "FDUProductNameLabel";
		FDUProductNameLabel.Size = new Size(1076, 45);
		FDUProductNameLabel.TabIndex = 1;
		FDUProductNameLabel.Text = "ZENDANEX IDP2103 FIRMWARE DOWNLOAD UTILITY";
		FDUProductNameLabel.TextAlign = ContentAlignment.MiddleLeft;
		FDUProductNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(FDUProductNameLabel_MouseDown);
		FDUProductNameLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(FDUProductNameLabel_MouseMove);
		FDUProductNameLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(FDUProductNameLabel_MouseUp);
		CloseButton.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		CloseButton.BackgroundImage = (System.Drawing.Image)resourceManager.GetObject("CloseButton.BackgroundImage");
		CloseButton.BackgroundImageLayout = ImageLayout.Zoom;
		CloseButton.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
		CloseButton.FlatAppearance.BorderSize = 0;
		CloseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		CloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(186, 200, 203);
		CloseButton.FlatStyle = FlatStyle.Flat;
		CloseButton.Location = new System.Drawing.Point(1299, 0);
		CloseButton.Margin = new Padding(0);
		CloseButton.Name = "CloseButton";
		CloseButton.Size = new Size(47, 45);
		CloseButton.TabIndex = 4;
		CloseButton.UseVisualStyleBackColor = false;
		CloseButton.Click += new EventHandler(CloseButton_Click);
		MinimizeButton.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		MinimizeButton.BackgroundImage = (System.Drawing.Image)resourceManager.GetObject("MinimizeButton.BackgroundImage");
		MinimizeButton.BackgroundImageLayout = ImageLayout.Zoom;
		MinimizeButton.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
		MinimizeButton.FlatAppearance.BorderSize = 0;
		MinimizeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		MinimizeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(186, 200, 203);
		MinimizeButton.FlatStyle = FlatStyle.Flat;
		MinimizeButton.Location = new System.Drawing.Point(1249, 0);
		MinimizeButton.Margin = new Padding(0);
		MinimizeButton.Name = "MinimizeButton";
		MinimizeButton.Size = new Size(47, 45);
		MinimizeButton.TabIndex = 6;
		MinimizeButton.UseVisualStyleBackColor = false;
		MinimizeButton.Click += new EventHandler(MinimizeButton_Click);
		ReleaseNotesButton.BackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		ReleaseNotesButton.BackgroundImage = (System.Drawing.Image)resourceManager.GetObject("ReleaseNotesButton.BackgroundImage");
		ReleaseNotesButton.BackgroundImageLayout = ImageLayout.Zoom;
		ReleaseNotesButton.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
		ReleaseNotesButton.FlatAppearance.BorderSize = 0;
		ReleaseNotesButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(156, 170, 193);
		ReleaseNotesButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(186, 200, 203);
		ReleaseNotesButton.FlatStyle = FlatStyle.Flat;
		ReleaseNotesButton.Location = new System.Drawing.Point(1196, 0);
		ReleaseNotesButton.Margin = new Padding(0);
		ReleaseNotesButton.Name = "ReleaseNotesButton";
		ReleaseNotesButton.Size = new Size(47, 45);
		ReleaseNotesButton.TabIndex = 11;
		ReleaseNotesButton.UseVisualStyleBackColor = false;
		ReleaseNotesButton.Click += new EventHandler(ReleaseNotesButton_Click);
		ProgressTimer.Interval = 700;
		ProgressTimer.Tick += new EventHandler(ProgressTimer_Tick);
		FlashBGWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(FlashBGWorker_DoWork);
		FlashBGWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(FlashBGWorker_RunWorkerCompleted);
		LangImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resourceManager.GetObject("LangImageList.ImageStream");
		LangImageList.TransparentColor = System.Drawing.Color.Transparent;
		LangImageList.Images.SetKeyName(0, "UK_EN.png");
		LangImageList.Images.SetKeyName(1, "DE.png");
		LangImageList.Images.SetKeyName(2, "ES.png");
		LangImageList.Images.SetKeyName(3, "FR.png");
		IconImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resourceManager.GetObject("IconImageList.ImageStream");
		IconImageList.TransparentColor = System.Drawing.Color.Transparent;
		IconImageList.Images.SetKeyName(0, "KD_icon.ico");
		IconImageList.Images.SetKeyName(1, "ID-Face Blue 48x48.ico");
		IconImageList.Images.SetKeyName(2, "Norrifen.ico");
		IconImageList.Images.SetKeyName(3, "get_logo.ico");
		IconImageList.Images.SetKeyName(4, "RENLABEX_Icon.ico");
		SetFlashBGWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SetFlashBGWorker_DoWork);
		SendFhxBGWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SendFhxBGWorker_DoWork);
		AutoScaleDimensions = new System.Drawing.SizeF(144f, 144f);
		AutoScaleMode = AutoScaleMode.Dpi;
		AutoSize = true;
		BackColor = System.Drawing.Color.FromArgb(0, 117, 191);
		ClientSize = new Size(1361, 624);
		Controls.Add(MainTableLayoutPanel);
		Font = new System.Drawing.Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		FormBorderStyle = FormBorderStyle.None;
		Icon = (System.Drawing.Icon)resourceManager.GetObject("$this.Icon");
		Name = "Form1";
		Padding = new Padding(6);
		StartPosition = FormStartPosition.CenterScreen;
		Text = "Zendanex-Solbefen Firmware Download Utility";
		Load += new EventHandler(Form1_Load);
		MainTableLayoutPanel.ResumeLayout(false);
		MenuTabLayoutPanel.ResumeLayout(false);
		MainTabControl.ResumeLayout(false);
		StartTabPage.ResumeLayout(false);
		panel9.ResumeLayout(false);
		ProgressTabPage.ResumeLayout(false);
		Progress_UpdateTabLayoutPanel.ResumeLayout(false);
		Progress_TabLayoutPanel.ResumeLayout(false);
		tabPage1.ResumeLayout(false);
		PrinterSelectTabControl.ResumeLayout(false);
		SelectionTabPage.ResumeLayout(false);
		panel2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)WarningPicBox).EndInit();
		CaptionTableLayoutPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)MfgIconPicBox).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private void App_ProgressTimer_Handler(string param_Action)
	{
	}

	/// <summary>
	/// Closes only on an exact, case-sensitive "Close"; any other action is ignored.
	/// </summary>
	private void APP_AppCloseButton_Handler(string param_Action)
	{
		if (param_Action.Equals("Close"))
		{
			Close();
		}
	}

	/// <summary>
	/// Called from load and from WndProc. Catching here keeps an enumeration error from escaping
	/// WndProc, so base.WndProc still runs.
	/// </summary>
	private void App_USBEvent_Handler()
	{
		try
		{
			if (g_BlockUsbEnumeration == 0)
			{
				App_EnumerateSupportedPrintersInIdleMode();
			}
		}
		catch (Exception ex)
		{
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
		}
		finally
		{
			// Reset only after enumeration returns or fails, so device-change messages arriving
			// during enumeration are ignored.
			gUSBPnPDetected = 0;
		}
	}

	/// <summary>
	/// The order matters: the language index is set before the managers are built, and the managers
	/// exist before App_ChangeLanguage reads them. The build suffix is added last, once
	/// App_IsCorrectFlashFile has filled buildNumStr.
	/// </summary>
	private void App_Form1Load_Handler()
	{
		string buildNumStr = "";
		gFhxBuildNumStr = buildNumStr;
		try
		{
			// Button appearance with ItemSize (0,1) and fixed sizing shrinks the tab headers, so
			// pages can be switched only by setting SelectedTab in code, as App_Test does.
			MainTabControl.Appearance = TabAppearance.Buttons;
			MainTabControl.ItemSize = new Size(0, 1);
			MainTabControl.SizeMode = TabSizeMode.Fixed;
			PrinterSelectTabControl.Appearance = TabAppearance.Buttons;
			PrinterSelectTabControl.ItemSize = new Size(0, 1);
			PrinterSelectTabControl.SizeMode = TabSizeMode.Fixed;
			App_LoadProductLogo();
			App_SelectDefaultLanguage();
			LangButton.BackgroundImage = LangImageList.Images[gLanguageImageListIndex];
			// The array length comes from the image count, so any index cycled through
			// LangImageList is in range. All four slots are filled here, matching the four image
			// keys.
			gLangResourceManager = new ResourceManager[LangImageList.Images.Count];
			gLangResourceManager[0] = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".EN", Assembly.GetExecutingAssembly());
			gLangResourceManager[1] = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".DE", Assembly.GetExecutingAssembly());
			gLangResourceManager[2] = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".ES", Assembly.GetExecutingAssembly());
			gLangResourceManager[3] = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".FR", Assembly.GetExecutingAssembly());
			// gFhxBuildNumStr is still empty at this point, so the title gets its build suffix
			// only later.
			App_ChangeLanguage(gLanguageImageListIndex);
			// Lets the form repaint with the localized strings before enumeration runs.
			Application.DoEvents();
			App_USBEvent_Handler();
			// Returning 0 closes the form before it is shown. The build number comes back through
			// buildNumStr; empty is shown as "?".
			if (App_IsCorrectFlashFile(ref buildNumStr) == 0)
			{
				Close();
				return;
			}
			if (!string.IsNullOrEmpty(buildNumStr))
			{
				// For buildNumStr "123" the label becomes "ZENDANEX ILP4200 FDU   [Build: 123]".
				// The window Text keeps the value without the suffix until the next language
				// change.
				gFhxBuildNumStr = "   [Build: " + buildNumStr + "]";
				FDUProductNameLabel.Text = FDUProductNameLabel.Text + gFhxBuildNumStr;
			}
			else
			{
				gFhxBuildNumStr = "   [Build: ?]";
				FDUProductNameLabel.Text = FDUProductNameLabel.Text + gFhxBuildNumStr;
			}
		}
		catch (Exception ex)
		{
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
		}
	}

	private void App_FormMouseDown_Handler(MouseEventArgs e)
	{
		gFormMoveActivated = true;
		gFormLocation = Location;
		gMouseStartLocation = e.Location;
	}

	/// <summary>
	/// Offsets are in label coordinates. After the form moves by the offset, the cursor sits at its
	/// start point again. For example, a start of (100,10) and a move to (105,12) shifts the form
	/// by (+5,+2).
	/// </summary>
	private void App_FormMouseMove_Handler(MouseEventArgs e)
	{
		int offsetX = e.X - gMouseStartLocation.X;
		int offsetY = e.Y - gMouseStartLocation.Y;
		if (gFormMoveActivated)
		{
			Point point = new Point(gFormLocation.X + offsetX, gFormLocation.Y + offsetY);
			Location = point;
			gFormLocation = point;
			Application.DoEvents();
		}
	}

	private void App_FormMouseUp_Handler()
	{
		gFormMoveActivated = false;
	}

	/// <summary>
	/// Cycles through the languages with wrap-around: with four images, index 3 becomes 4, which is
	/// at least the count, so it resets to 0.
	/// </summary>
	private void App_LangButton_Handler()
	{
		try
		{
			gLanguageImageListIndex++;
			if (gLanguageImageListIndex >= LangImageList.Images.Count)
			{
				gLanguageImageListIndex = 0;
			}
			LangButton.BackgroundImage = LangImageList.Images[gLanguageImageListIndex];
			Application.DoEvents();
			App_ChangeLanguage(gLanguageImageListIndex);
		}
		catch (Exception ex)
		{
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
		}
	}

	/// <summary>
	/// Anything that is not a UI_Message fails the cast and is reported in a message box. The
	/// dialog is raised to topmost on every update but shown only the first time.
	/// </summary>
	private void App_UpdateUIProgress(object param_FormHandle, string param_MessageStr)
	{
		try
		{
			UI_Message progressDialog = (UI_Message)param_FormHandle;
			progressDialog.UI_IFCUpdateProgressMessage(param_MessageStr);
			progressDialog.TopMost = true;
			if (!progressDialog.Visible)
			{
				progressDialog.Show();
			}
		}
		catch (Exception ex)
		{
			System.Windows.Forms.MessageBox.Show(ex.Message, "FDU Tool", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Writes to a relative path, so the file lands in the current working directory and overwrites
	/// any earlier copy. It is then opened through the shell's default handler. Exceptions are not
	/// caught here.
	/// </summary>
	private void ReleaseNotesButton_Handler()
	{
		string fileName = "ZENDANEX ILP4200" + "-ReleaseNotes.txt";
		File.WriteAllText(fileName, "Firmware Release Notes: Label Printer\n ========================= \n Build_017_2631A / Build_023_2631A: Rev 213 \n -> Defect fix: Manual unload 'roll too long' message reset in toolbox \n ------------------------ \n Build 2627B: Rev 212 \n -> Ink saturation definition: \n (a) High = 80%, Medium = 60%, Low = 40%  of max\n (b) Ink saturation reduction based on print quality \n      - Best = No change \n      - Normal = Best - 10% \n      - Draft = Best - 20% \n -> Print speed improvements [Use fast mode in toolbox for actual firmware speeds] \n -> Defect fixes:  \n (a) When printed label is waiting at the peeler edge for peel using foot-pedal, if top cover is opened, \n      printer automatically cancels the job and label stays at peeler edge. \n      User has to peel and re-position using toolbox \n (b) Gap sensor failure workaround: If gap sensor fails, in re-position sequence from output, \n       printer stays in a loop trying to find next edge. Allow to cancel in this case. \n ------------------------ \n Build 2624B: Rev 209 \n -> Color saturation fix for inconsistencies in different print modes [Base firmware]  \n ------------------------ \n Build 2620B: Rev 209 \n -> PQ improvement for top edge for all paper types [Base firmware] \n ------------------------ \n Build 2617B: Rev 209A \n ------------------------ \n -> Paper type 6 now has 1/2/4 sweeps instead of 2/4/6 [Base firmware] \n -> Changes in overlay (Removed an alternative printmodes definition set)  [Base firmware] \n ------------------------ \n Build 2617B: Rev 209 \n ------------------------ \n -> Branch 023: Contains new print-modes and colormaps (total 15 paper types) \n - IMPORTANT: Use driver version that supports these new 15 paper types. \n                     Old driver paper types are not compatible with new paper types \n ------------------------\n Build 2609A: Rev 209 \n ------------------------ \n -> Defect fix: random horizontal shift on label shorter than 33mm \n     - Revisit: Corner cases \n ------------------------\n Build 2605B: Rev 204 \n ------------------------ \n -> Defect fix: Form feed {Std. SKU} \n ------------------------\n Build 2551A: Rev 202 \n -------------------------\n -> Defect fix: Blackmark first edge detection issue (hardware) \n     - Skip first label after new roll load \n -> Improvement: (Gap / BM : Reason BM detection failure) \n     - For standard SKU with tearbar, after removing printed label at output, do not move next label behind gap sensor. \n       Instead, keep it inside printzone and use previous triggered values for next edge detection \n -------------------------\n ");
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { UseShellExecute = true });
	}

	/// <summary>
	/// Returns 1 only when the device opens and the named manifest resource exists and is fully
	/// copied. It returns 0 for an empty name, an invalid handle, a missing resource or any
	/// exception, and the exception message is shown first.
	/// </summary>
	private unsafe int App_CopyFirmwareEmbeddedResourceToPrinter(string param_ManifestResourceName, char* pUsbPathStrW)
	{
		Stream stream = null;
		FileStream fileStream = null;
		try
		{
			int copied = 0;
			if (!string.IsNullOrEmpty(param_ManifestResourceName))
			{
				// Share mode 0 opens the existing path without sharing; a -1 handle skips the copy
				// entirely.
				void* handle = Module1.CreateFileW(pUsbPathStrW, 1073741824u, 0u, null, Module1.OPEN_EXISTING, 0u, null);
				if (new IntPtr(handle) != new IntPtr(-1))
				{
					// ownsHandle true means closing fileStream also closes the device handle, so
					// no separate close is needed.
					SafeFileHandle safeFileHandle = new SafeFileHandle(new IntPtr(handle), ownsHandle: true);
					if (!safeFileHandle.IsInvalid)
					{
						fileStream = new FileStream(safeFileHandle, FileAccess.ReadWrite);
						stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(param_ManifestResourceName);
						if (stream != null)
						{
							stream.CopyTo(fileStream);
							fileStream.Flush();
							copied = 1;
						}
					}
				}
				// On the normal path both streams are closed here, so the device is released even
				// when the resource stream was missing.
				if (stream != null)
				{
					stream.Close();
				}
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return copied;
		}
		catch (Exception ex)
		{
			if (stream != null)
			{
				stream.Close();
			}
			if (fileStream != null)
			{
				fileStream.Close();
			}
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
			return 0;
		}
	}

	/// <summary>
	/// Polls every 10 s until the connection drops or more than 180 s pass, which is at most 19
	/// sleeps.
	/// </summary>
	private void App_BGWorker_WaitForFlashUpdateDone()
	{
		int updateStatus = 0;
		Module1.gFlashUpdateStatus = 0;
		uint startTickCount = Module1.GetTickCount();
		if (Module1.Lib_IsConnectionValid() != 0)
		{
			uint elapsedSeconds;
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10000);
				uint tickCount = Module1.GetTickCount();
				// Handles GetTickCount wrap-around. For start 4294967000 and now 1000, the
				// difference is 4294966000, uint.MaxValue minus that is 1295, and dividing by 1000
				// gives 1 s.
				elapsedSeconds = ((tickCount < startTickCount) ? ((uint.MaxValue - (startTickCount - tickCount)) / 1000) : ((tickCount - startTickCount) / 1000));
			}
			while (elapsedSeconds <= 180 && Module1.Lib_IsConnectionValid() != 0);
		}
		// The connection check after the loop decides the result: 1 when the printer has dropped
		// off within the window, 0 when it is still connected.
		if (Module1.Lib_IsConnectionValid() != 0)
		{
			updateStatus = 0;
		}
		else
		{
			updateStatus = 1;
		}
		Module1.gFlashUpdateStatus = updateStatus;
	}

	private void App_Test()
	{
		PrinterStatusButton.Enabled = true;
		MainTabControl.SelectedTab = ProgressTabPage;
	}

	/// <summary>
	/// Only runs the wait when Lib_SendFlashCommand returns nonzero; on 0 it returns early and
	/// gFlashModeStatus keeps its previous value.
	/// </summary>
	private void App_BGWorker_SetPrinterInFlashMode()
	{
		if (Module1.Lib_SendFlashCommand() == 0)
		{
			return;
		}
		if (Module1.Lib_IsConnectionValid() != 0)
		{
			uint startTickCount = Module1.GetTickCount();
			while (true)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10000);
				uint tickCount = Module1.GetTickCount();
				uint elapsedSeconds = ((tickCount < startTickCount) ? ((uint.MaxValue - (startTickCount - tickCount)) / 1000) : ((tickCount - startTickCount) / 1000));
				// With 10 s sleeps, the 15 s limit is passed on the second iteration, about 20 s
				// in, unless the connection drops sooner.
				if (elapsedSeconds > 15 || Module1.Lib_IsConnectionValid() == 0)
				{
					break;
				}
			}
		}
		// 1 means the connection was lost after the flash command, 0 means it is still valid.
		Module1.gFlashModeStatus = ((Module1.Lib_IsConnectionValid() == 0) ? 1 : 0);
	}

	/// <summary>
	/// Strings are read with gLanguageImageListIndex. A missing resource key makes GetString return
	/// null, which leaves that control's text empty.
	/// </summary>
	private void App_ChangeLanguage(int param_LangIndex)
	{
		try
		{
			// Rebuilds the title on every call, so the build suffix survives language changes.
			FDUProductNameLabel.Text = "ZENDANEX ILP4200" + " FDU" + gFhxBuildNumStr;
			Text = FDUProductNameLabel.Text;
			string productName = "ZENDANEX ILP4200";
			// The first matching substring wins, and Contains is case-sensitive. So "norrifen"
			// matches only lower case, and a name with several brand words takes the earliest
			// branch.
			if (productName.Contains("ZENDANEX"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_Zendanex");
			}
			else if (productName.Contains("WELMETO"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_Welmeto");
			}
			else if (productName.Contains("norrifen"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_Norrifen");
			}
			else if (productName.Contains("GET"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_GET");
			}
			else if (productName.Contains("REA"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_REA");
			}
			else if (productName.Contains("RENLABEX"))
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_RENLABEX");
			}
			else
			{
				CopyrightLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Copyright_Zendanex");
			}
			SupportedPrinterLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_SupportedPrinterList");
			InstructionsLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Instructions");
			ConnectionWarningLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_ConnectionWarning");
			InstructionCaptionLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_InstructionCaption");
			StartButton.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Start");
			PrinterSerialNumLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_PrinterSerialNum");
			FDUStatusLabel.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Status");
			AppCloseButton.Text = gLangResourceManager[gLanguageImageListIndex].GetString("StrRes_Close");
			Application.DoEvents();
		}
		catch (Exception ex)
		{
			App_ShowUIMessage_Handler(1, ex.Message, 0, 0);
		}
	}

	/// <summary>
	/// With the constant name, the ZENDANEX branch always picks icon 0. Every index used here must
	/// stay below the five icons in IconImageList.
	/// </summary>
	private void App_LoadProductLogo()
	{
		int imageIndex = 0;
		string productName = "ZENDANEX ILP4200";
		if (productName.Contains("ZENDANEX"))
		{
			imageIndex = 0;
		}
		else if (productName.Contains("WELMETO"))
		{
			imageIndex = 1;
		}
		else if (productName.Contains("norrifen"))
		{
			imageIndex = 2;
		}
		else if (productName.Contains("GET"))
		{
			imageIndex = 3;
		}
		else if (productName.Contains("RENLABEX"))
		{
			imageIndex = 4;
		}
		MfgIconPicBox.BackgroundImage = IconImageList.Images[imageIndex];
	}

	/// <summary>
	/// With the constant name, the index is 1, which is the image keyed "DE.png".
	/// </summary>
	private void App_SelectDefaultLanguage()
	{
		string productName = "ZENDANEX ILP4200";
		if (productName.Contains("ZENDANEX"))
		{
			gLanguageImageListIndex = 1;
		}
		else if (productName.Contains("WELMETO"))
		{
			gLanguageImageListIndex = 0;
		}
		else if (productName.Contains("norrifen"))
		{
			gLanguageImageListIndex = 1;
		}
		else if (productName.Contains("GET"))
		{
			gLanguageImageListIndex = 0;
		}
		else if (productName.Contains("RENLABEX"))
		{
			gLanguageImageListIndex = 0;
		}
		else
		{
			gLanguageImageListIndex = 0;
		}
		LangButton.BackgroundImage = LangImageList.Images[gLanguageImageListIndex];
	}

	/// <summary>
	/// The destination must hold Length + 1 chars because a terminator is always written. An empty
	/// string writes only '\0' at index 0.
	/// </summary>
	private unsafe void UI_CopyManagedStringToWcharArray(string param_ManagedStr, char* param_WcharArray)
	{
		int index = 0;
		int length = param_ManagedStr.Length;
		if (0 < length)
		{
			do
			{
				param_WcharArray[index] = param_ManagedStr[index];
			}
			while (++index < length);
		}
		param_WcharArray[index] = '\0';
	}

	protected override void WndProc(ref Message m)
	{
		// Handles only message 537 with WParam 7, and only while no earlier one is in progress.
		// base.WndProc runs afterwards in every case.
		if (m.Msg == 537 && m.WParam.ToInt32() == 7 && gUSBPnPDetected == 0)
		{
			gUSBPnPDetected = 1;
			App_USBEvent_Handler();
		}
		base.WndProc(ref m);
	}

	private void CloseButton_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void FDUProductNameLabel_MouseDown(object sender, MouseEventArgs e)
	{
		App_FormMouseDown_Handler(e);
	}

	private void FDUProductNameLabel_MouseMove(object sender, MouseEventArgs e)
	{
		App_FormMouseMove_Handler(e);
	}

	private void FDUProductNameLabel_MouseUp(object sender, MouseEventArgs e)
	{
		App_FormMouseUp_Handler();
	}

	private void ProgressTimer_Tick(object sender, EventArgs e)
	{
	}

	private void AppCloseButton_Click(object sender, EventArgs e)
	{
		APP_AppCloseButton_Handler("Close");
	}

	private void PrinterStatusButton_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Runs on the worker thread; the outcome is published in Module1.gFlashUpdateStatus.
	/// </summary>
	private void FlashBGWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		App_BGWorker_WaitForFlashUpdateDone();
	}

	private void FlashBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
	}

	private void StartButton_Click(object sender, EventArgs e)
	{
		App_StartButton_Handler();
	}

	private void Form1_Load(object sender, EventArgs e)
	{
		App_Form1Load_Handler();
	}

	private void LangButton_Click(object sender, EventArgs e)
	{
		App_LangButton_Handler();
	}

	private void MinimizeButton_Click(object sender, EventArgs e)
	{
		// Stands in for the system minimize button, which a borderless form lacks.
		WindowState = FormWindowState.Minimized;
	}

	private void SetFlashBGWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		App_BGWorker_SetPrinterInFlashMode();
	}

	/// <summary>
	/// e.Argument must be a boxed int, or the cast throws inside DoWork.
	/// </summary>
	private void SendFhxBGWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		App_BGWorker_SendFlashFile((int)e.Argument);
	}

	private void ReleaseNotesButton_Click(object sender, EventArgs e)
	{
		ReleaseNotesButton_Handler();
	}
}
