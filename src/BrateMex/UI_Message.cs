/*
 * Shows a borderless, always-on-top dialog with one of three views, chosen by the message type in
 * a UI_MessageInfo: a plain message, a progress view with an animated row of squares, or a
 * printer-update result with a tick or cross. The constructor copies the struct into fields. The
 * Load event reads those fields, fills the labels and selects the matching tab page. While in
 * progress mode, callers can replace the progress text through UI_IFCUpdateProgressMessage.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


//Structures
internal struct UI_MessageInfo
{
	public string CaptionStr;
	public string MessageStr;
	public string ResultMsg;
	public int TotalPrinters;
	public int UpdatedPrinters;
	/// <summary>
	/// 1 selects the message page, 2 the progress page and 3 the result page. Any other value
	/// matches no case, so the form stays on its first page showing designer text.
	/// </summary>
	public int MsgType;
}


namespace BrateMex
{
	public class UI_Message : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label UI_CaptionLabel;
		private System.Windows.Forms.Button UI_OkButton;
		private System.Windows.Forms.ImageList UI_ImageList;
		private System.Windows.Forms.TabControl MainTabControl;
		private System.Windows.Forms.TabPage MessageTabPage;
		private System.Windows.Forms.Label UI_MessageLabel;
		private System.Windows.Forms.TabPage ResultTabPage;
		private System.Windows.Forms.Label UI_ResultLabel;
		private System.Windows.Forms.Panel UI_UpdatedPanel;
		private System.Windows.Forms.Label UI_UpdatedPrintersLabel;
		private System.Windows.Forms.PictureBox UI_UpdatedPicBox;
		private System.Windows.Forms.TabPage ProgressTabPage;
		private System.Windows.Forms.Label UI_ProgressBarLabel;
		private System.Windows.Forms.PictureBox UI_PrinterPicBox;
		private System.Windows.Forms.Label UI_ProgressMsgLabel;
		private System.Windows.Forms.Timer UI_ProgressTimer;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.IContainer components;

		private string gUI_Message_CaptionStr;
		private string gUI_Message_MessageStr;
		private string gUI_Message_ResultStr;
		private int gUI_Message_TotalPrinters;
		private int gUI_Message_UpdatedPrinters;
		private int gUI_Message_MsgType;

		/// <summary>
		/// Leaves every message field at its default, so MsgType is 0 and Load selects no page.
		/// </summary>
		public UI_Message()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the controls exist first; the copied values
		/// reach them only later, in the Load handler.
		/// </summary>
		internal UI_Message(UI_MessageInfo param_MessageInfo) : this()
		{
			gUI_Message_CaptionStr = param_MessageInfo.CaptionStr;
			gUI_Message_MessageStr = param_MessageInfo.MessageStr;
			gUI_Message_ResultStr = param_MessageInfo.ResultMsg;
			gUI_Message_TotalPrinters = param_MessageInfo.TotalPrinters;
			gUI_Message_UpdatedPrinters = param_MessageInfo.UpdatedPrinters;
			gUI_Message_MsgType = param_MessageInfo.MsgType;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Windows Forms Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI_Message));
            this.UI_CaptionLabel = new System.Windows.Forms.Label();
            this.UI_OkButton = new System.Windows.Forms.Button();
            this.UI_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.MessageTabPage = new System.Windows.Forms.TabPage();
            this.UI_MessageLabel = new System.Windows.Forms.Label();
            this.ResultTabPage = new System.Windows.Forms.TabPage();
            this.UI_ResultLabel = new System.Windows.Forms.Label();
            this.UI_UpdatedPanel = new System.Windows.Forms.Panel();
            this.UI_UpdatedPrintersLabel = new System.Windows.Forms.Label();
            this.UI_UpdatedPicBox = new System.Windows.Forms.PictureBox();
            this.ProgressTabPage = new System.Windows.Forms.TabPage();
            this.UI_ProgressBarLabel = new System.Windows.Forms.Label();
            this.UI_PrinterPicBox = new System.Windows.Forms.PictureBox();
            this.UI_ProgressMsgLabel = new System.Windows.Forms.Label();
            this.UI_ProgressTimer = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.MainTabControl.SuspendLayout();
            this.MessageTabPage.SuspendLayout();
            this.ResultTabPage.SuspendLayout();
            this.UI_UpdatedPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UI_UpdatedPicBox)).BeginInit();
            this.ProgressTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UI_PrinterPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();

            this.UI_CaptionLabel.BackColor = Color.Firebrick;
            this.UI_CaptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UI_CaptionLabel.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.UI_CaptionLabel.ForeColor = System.Drawing.Color.White;
            this.UI_CaptionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.UI_CaptionLabel.Location = new System.Drawing.Point(5, 5);
            this.UI_CaptionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.UI_CaptionLabel.Name = "UI_CaptionLabel";
            this.UI_CaptionLabel.Size = new System.Drawing.Size(674, 48);
            this.UI_CaptionLabel.TabIndex = 9;
            this.UI_CaptionLabel.Text = "Caption";
            this.UI_CaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.UI_OkButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(70)), ((System.Byte)(120)));
            this.UI_OkButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UI_OkButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(70)), ((System.Byte)(120)));
            this.UI_OkButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(100)), ((System.Byte)(160)));
            this.UI_OkButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UI_OkButton.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.UI_OkButton.ForeColor = System.Drawing.Color.White;
            this.UI_OkButton.Location = new System.Drawing.Point(5, 371);
            this.UI_OkButton.Name = "UI_OkButton";
            this.UI_OkButton.Size = new System.Drawing.Size(674, 54);
            this.UI_OkButton.TabIndex = 11;
            this.UI_OkButton.Text = "OK";
            this.UI_OkButton.UseVisualStyleBackColor = false;
            this.UI_OkButton.Click += new System.EventHandler(this.UI_OkButton_Click);
            this.UI_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("UI_ImageList.ImageStream")));
            this.UI_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.UI_ImageList.Images.SetKeyName(0, "CheckMark.png");
			this.UI_ImageList.Images.SetKeyName(1, "Cross.png");
            this.MainTabControl.Controls.Add(this.MessageTabPage);
            this.MainTabControl.Controls.Add(this.ResultTabPage);
            this.MainTabControl.Controls.Add(this.ProgressTabPage);
            this.MainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabControl.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.MainTabControl.Location = new System.Drawing.Point(5, 53);
            this.MainTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.Padding = new System.Drawing.Point(0, 0);
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(674, 318);
            this.MainTabControl.TabIndex = 18;
            this.MessageTabPage.BackColor = System.Drawing.Color.White;
            this.MessageTabPage.Controls.Add(this.UI_MessageLabel);
            this.MessageTabPage.Location = new System.Drawing.Point(4, 39);
            this.MessageTabPage.Name = "MessageTabPage";
            this.MessageTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.MessageTabPage.Size = new System.Drawing.Size(666, 275);
            this.MessageTabPage.TabIndex = 0;
            this.MessageTabPage.Text = "Msg";
            this.UI_MessageLabel.AutoEllipsis = true;
            this.UI_MessageLabel.BackColor = System.Drawing.Color.White;
            this.UI_MessageLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UI_MessageLabel.Location = new System.Drawing.Point(3, 3);
            this.UI_MessageLabel.Name = "UI_MessageLabel";
            this.UI_MessageLabel.Size = new System.Drawing.Size(660, 207);
            this.UI_MessageLabel.TabIndex = 2;
            this.UI_MessageLabel.Text = "label1";
            this.ResultTabPage.BackColor = System.Drawing.Color.White;
            this.ResultTabPage.Controls.Add(this.UI_ResultLabel);
            this.ResultTabPage.Controls.Add(this.UI_UpdatedPanel);
            this.ResultTabPage.Location = new System.Drawing.Point(4, 39);
            this.ResultTabPage.Name = "ResultTabPage";
            this.ResultTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.ResultTabPage.Size = new System.Drawing.Size(666, 275);
            this.ResultTabPage.TabIndex = 1;
            this.ResultTabPage.Text = "Result";
            this.UI_ResultLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UI_ResultLabel.Location = new System.Drawing.Point(3, 3);
            this.UI_ResultLabel.Name = "UI_ResultLabel";
            this.UI_ResultLabel.Size = new System.Drawing.Size(660, 177);
            this.UI_ResultLabel.TabIndex = 16;
            this.UI_ResultLabel.Text = "Result";
            this.UI_UpdatedPanel.BackColor = System.Drawing.Color.White;
            this.UI_UpdatedPanel.Controls.Add(this.UI_UpdatedPrintersLabel);
            this.UI_UpdatedPanel.Controls.Add(this.UI_UpdatedPicBox);
            this.UI_UpdatedPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UI_UpdatedPanel.Location = new System.Drawing.Point(3, 224);
            this.UI_UpdatedPanel.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.UI_UpdatedPanel.Name = "UI_UpdatedPanel";
            this.UI_UpdatedPanel.Size = new System.Drawing.Size(660, 48);
            this.UI_UpdatedPanel.TabIndex = 12;
            this.UI_UpdatedPrintersLabel.BackColor = System.Drawing.Color.White;
            this.UI_UpdatedPrintersLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.UI_UpdatedPrintersLabel.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.UI_UpdatedPrintersLabel.Location = new System.Drawing.Point(48, 0);
            this.UI_UpdatedPrintersLabel.Margin = new System.Windows.Forms.Padding(0);
            this.UI_UpdatedPrintersLabel.Name = "UI_UpdatedPrintersLabel";
            this.UI_UpdatedPrintersLabel.Size = new System.Drawing.Size(601, 48);
            this.UI_UpdatedPrintersLabel.TabIndex = 1;
            this.UI_UpdatedPrintersLabel.Text = "Updated";
            this.UI_UpdatedPrintersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.UI_UpdatedPicBox.BackColor = System.Drawing.Color.White;
            this.UI_UpdatedPicBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.UI_UpdatedPicBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.UI_UpdatedPicBox.Location = new System.Drawing.Point(0, 0);
            this.UI_UpdatedPicBox.Margin = new System.Windows.Forms.Padding(0);
            this.UI_UpdatedPicBox.Name = "UI_UpdatedPicBox";
            this.UI_UpdatedPicBox.Size = new System.Drawing.Size(48, 48);
            this.UI_UpdatedPicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.UI_UpdatedPicBox.TabIndex = 0;
            this.UI_UpdatedPicBox.TabStop = false;
            this.ProgressTabPage.Controls.Add(this.UI_ProgressBarLabel);
            this.ProgressTabPage.Controls.Add(this.UI_PrinterPicBox);
            this.ProgressTabPage.Controls.Add(this.UI_ProgressMsgLabel);
            this.ProgressTabPage.Location = new System.Drawing.Point(4, 39);
            this.ProgressTabPage.Name = "ProgressTabPage";
            this.ProgressTabPage.Size = new System.Drawing.Size(666, 275);
            this.ProgressTabPage.TabIndex = 2;
            this.ProgressTabPage.Text = "Progress";
            this.ProgressTabPage.UseVisualStyleBackColor = true;
            this.UI_ProgressBarLabel.AutoEllipsis = true;
            this.UI_ProgressBarLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.UI_ProgressBarLabel.Location = new System.Drawing.Point(100, 207);
            this.UI_ProgressBarLabel.Name = "UI_ProgressBarLabel";
            this.UI_ProgressBarLabel.Size = new System.Drawing.Size(557, 68);
            this.UI_ProgressBarLabel.TabIndex = 5;
            this.UI_ProgressBarLabel.Text = "label1";
            this.UI_ProgressBarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.UI_PrinterPicBox.BackColor = System.Drawing.Color.Orchid;
            this.UI_PrinterPicBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.UI_PrinterPicBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.UI_PrinterPicBox.Image = (System.Drawing.Image)(resources.GetObject("UI_PrinterPicBox.Image"));
            this.UI_PrinterPicBox.Location = new System.Drawing.Point(0, 207);
            this.UI_PrinterPicBox.Name = "UI_PrinterPicBox";
            this.UI_PrinterPicBox.Size = new System.Drawing.Size(100, 68);
            this.UI_PrinterPicBox.TabIndex = 4;
            this.UI_PrinterPicBox.TabStop = false;
            this.UI_ProgressMsgLabel.AutoEllipsis = true;
            this.UI_ProgressMsgLabel.BackColor = System.Drawing.Color.White;
            this.UI_ProgressMsgLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UI_ProgressMsgLabel.Location = new System.Drawing.Point(0, 0);
            this.UI_ProgressMsgLabel.Name = "UI_ProgressMsgLabel";
            this.UI_ProgressMsgLabel.Size = new System.Drawing.Size(666, 207);
            this.UI_ProgressMsgLabel.TabIndex = 3;
            this.UI_ProgressMsgLabel.Text = "label1";
            this.UI_ProgressTimer.Interval = 300;
            this.UI_ProgressTimer.Tick += new System.EventHandler(this.UI_ProgressTimer_Tick);
            this.pictureBox1.BackColor = Color.Firebrick;
            this.pictureBox1.BackgroundImage = (System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage"));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(8, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(50, 35);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            this.AutoScaleDimensions = new SizeF(144, 144);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(0, 117, 191);
            this.ClientSize = new System.Drawing.Size(684, 430);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.UI_OkButton);
            this.Controls.Add(this.UI_CaptionLabel);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UI_Message";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "UI_Message";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.UI_Message_Load);
            this.MainTabControl.ResumeLayout(false);
            this.MessageTabPage.ResumeLayout(false);
            this.ResultTabPage.ResumeLayout(false);
            this.UI_UpdatedPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UI_UpdatedPicBox)).EndInit();
            this.ProgressTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UI_PrinterPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
		}
        #endregion

        /// <summary>
        /// Acts only in progress mode (type 2); otherwise the call does nothing. DoEvents processes
        /// pending window messages so the new text can paint before control returns.
        /// </summary>
        public void UI_IFCUpdateProgressMessage(string param_ProgressStr)
        {
            if (gUI_Message_MsgType == 2)
            {
                this.UI_ProgressMsgLabel.Text = param_ProgressStr;
                Application.DoEvents();

                this.MainTabControl.SelectedTab = this.ProgressTabPage;
            }
        }

        private void UI_Load_Handler()
		{
			// Button appearance with a fixed item height of 1 pixel hides the tab headers, so
			// pages change only through SelectedTab.
			this.MainTabControl.Appearance = TabAppearance.Buttons;
			this.MainTabControl.ItemSize = new Size(0, 1);
			this.MainTabControl.SizeMode = TabSizeMode.Fixed;


			// Load captions
			this.UI_CaptionLabel.Text = gUI_Message_CaptionStr;

			switch (gUI_Message_MsgType)
			{
				case 1:
				{
					this.UI_MessageLabel.Text = gUI_Message_MessageStr;
					Application.DoEvents();

					this.MainTabControl.SelectedTab = this.MessageTabPage;
					break;
				}
				case 2:
				{
					this.UI_ProgressMsgLabel.Text = gUI_Message_MessageStr;
                    // In progress mode OK is disabled, so the button cannot close the form.
                    this.UI_OkButton.Enabled = false;
                    UI_ProgressTimer_Handler("Start");
					Application.DoEvents();

					this.MainTabControl.SelectedTab = this.ProgressTabPage;
					break;
				}
				case 3:
				{
					this.UI_ResultLabel.Text = gUI_Message_MessageStr;
					
					// Load image (Tick / Cross)
					if (gUI_Message_UpdatedPrinters == gUI_Message_TotalPrinters)
					{
						// Equal counts, including 0 of 0, show image 0 (keyed CheckMark.png), and
						// any shortfall shows image 1. For example, 3 of 5 gives the cross and the
						// label "[3/5]  " followed by the result text.
						this.UI_UpdatedPicBox.BackgroundImage = this.UI_ImageList.Images[0];
					}
					else
					{
						this.UI_UpdatedPicBox.BackgroundImage = this.UI_ImageList.Images[1];
					}

					// Load Results Message
					this.UI_UpdatedPrintersLabel.Text = "[" + gUI_Message_UpdatedPrinters + "/" +
						gUI_Message_TotalPrinters + "]  " + gUI_Message_ResultStr;

					Application.DoEvents();

					this.MainTabControl.SelectedTab = this.ResultTabPage;
					break;
				}
			}
		}

		/// <summary>
		/// "Start" clears the bar and enables the 300 ms timer unless it is already running, "Run"
		/// grows the bar, and "Stop" halts and clears it. Any other name only pumps messages.
		/// </summary>
		private void UI_ProgressTimer_Handler(string param_Action)
		{
			if (param_Action.Equals("Start"))
			{
				if (!this.UI_ProgressTimer.Enabled)
				{
					this.UI_ProgressBarLabel.Text = "";
					this.UI_ProgressTimer.Enabled = true;
				}
			}
			else if (param_Action.Equals("Run"))
			{
				int temp_len = this.UI_ProgressBarLabel.Text.Length;

				// Adds one black square per tick up to 14, then restarts at one square. At 300 ms
				// per tick, a full cycle of 14 ticks takes about 4.2 seconds.
				if (temp_len >= 14)
				{
					this.UI_ProgressBarLabel.Text = char.ConvertFromUtf32(9632);
				}
				else
				{
					this.UI_ProgressBarLabel.Text = this.UI_ProgressBarLabel.Text.PadRight(
						temp_len + 1, (char)9632); // Black square
				}
			}
			else if (param_Action.Equals("Stop"))
			{
				this.UI_ProgressTimer.Enabled = false;
				this.UI_ProgressBarLabel.Text = "";
			}

			Application.DoEvents();
		}

		private void UI_Message_Load(object sender, System.EventArgs e)
		{
			UI_Load_Handler();
		}

		private void UI_OkButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void UI_ProgressTimer_Tick(object sender, System.EventArgs e)
		{
			UI_ProgressTimer_Handler("Run");
		}

	}
}
