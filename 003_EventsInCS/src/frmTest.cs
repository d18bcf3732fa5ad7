/*
 * A main form whose four buttons, numbered in their captions, create child panels in panMain, fill
 * them with labels, attach mouse handlers that move or recaption labels, and subscribe the form to
 * the custom change events. Each change reaching panel_changed or label_changed is stored as a
 * SaveObject and enables saving. btnSave_Click then shows, clears and resets everything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace EventsInCS
{
	/// <summary>
	/// Summary description for frmTest.
	/// </summary>
	public class frmTest : System.Windows.Forms.Form
	{
		//change this for larger or smaller numbers of controls
		private const byte NUM_CTRLS = 3;

		private const string C_SAVE_TITLE = "Save changes";

		/// <summary>
		/// The grab point from the last left-button press, used on mouse-up to compute the move.
		/// </summary>
		private int x;
		private int y;
		private ArrayList listOfChanges;

		#region member variables
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button GoCustomEvents;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button GoStdEvents;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button GoLabels;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button GoPanels;

		private EventsInCS.SpecialPanel panMain;
		private System.Windows.Forms.Button btnSave;

		private System.ComponentModel.Container components = null;

		#endregion

		public frmTest()
		{
			InitializeComponent();
			listOfChanges = new ArrayList();
		}

		#region Windows generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.panMain = new EventsInCS.SpecialPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.GoCustomEvents = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.GoStdEvents = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.GoLabels = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.GoPanels = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panMain.BackColor = System.Drawing.Color.Gray;
			this.panMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panMain.Location = new System.Drawing.Point(8, 168);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(640, 176);
			this.panMain.TabIndex = 8;
			this.panMain.PanelChange += new EventsInCS.SpecialPanel.PanelChangeEventHandler(this.panel_changed);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.GoCustomEvents);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.GoStdEvents);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.GoLabels);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.GoPanels);
			this.groupBox1.Location = new System.Drawing.Point(8, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 144);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Create Objects and Register event handlers...";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 112);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(312, 24);
			this.label4.TabIndex = 15;
			this.label4.Text = "4. Register custom save event handlers";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GoCustomEvents
			// 
			this.GoCustomEvents.Location = new System.Drawing.Point(320, 112);
			this.GoCustomEvents.Name = "GoCustomEvents";
			this.GoCustomEvents.Size = new System.Drawing.Size(56, 24);
			this.GoCustomEvents.TabIndex = 14;
			this.GoCustomEvents.Text = "Go!";
			this.GoCustomEvents.Click += new System.EventHandler(this.GoCustomEvents_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(312, 32);
			this.label3.TabIndex = 13;
			this.label3.Text = "3. Register standard event handlers with labels...";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GoStdEvents
			// 
			this.GoStdEvents.Location = new System.Drawing.Point(320, 80);
			this.GoStdEvents.Name = "GoStdEvents";
			this.GoStdEvents.Size = new System.Drawing.Size(56, 24);
			this.GoStdEvents.TabIndex = 12;
			this.GoStdEvents.Text = "Go!";
			this.GoStdEvents.Click += new System.EventHandler(this.GoStdEvents_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(312, 24);
			this.label2.TabIndex = 11;
			this.label2.Text = "2. Create labels in panels...";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GoLabels
			// 
			this.GoLabels.Location = new System.Drawing.Point(320, 48);
			this.GoLabels.Name = "GoLabels";
			this.GoLabels.Size = new System.Drawing.Size(56, 24);
			this.GoLabels.TabIndex = 10;
			this.GoLabels.Text = "Go!";
			this.GoLabels.Click += new System.EventHandler(this.GoLabels_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(312, 24);
			this.label1.TabIndex = 9;
			this.label1.Text = "1. Create panels...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GoPanels
			// 
			this.GoPanels.Location = new System.Drawing.Point(320, 16);
			this.GoPanels.Name = "GoPanels";
			this.GoPanels.Size = new System.Drawing.Size(56, 24);
			this.GoPanels.TabIndex = 8;
			this.GoPanels.Text = "Go!";
			this.GoPanels.Click += new System.EventHandler(this.GoPanels_Click);
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(416, 32);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(224, 40);
			this.btnSave.TabIndex = 10;
			this.btnSave.Text = "&Save Changes...";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// frmTest
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 349);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.panMain);
			this.Name = "frmTest";
			this.Text = "Using events to notify changes in C#";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmTest());
		}

		private void GoPanels_Click(object sender, System.EventArgs e)
		{
			// At the designer width of 640, pan_Width is 640/34 = 18, so three panels 180 wide sit
			// at lefts 18, 216 and 414, each 140 high at top 18.
			int pan_Width = panMain.Width / 34;
			int pan_Left  = pan_Width;
			for(int i = 1; i <= EventsInCS.frmTest.NUM_CTRLS; i++)
			{
				EventsInCS.SpecialPanel spnl = new SpecialPanel(pan_Left, (10 * pan_Width), pan_Width, panMain.Height - (2 * pan_Width), "SpecialPanel_" + i);
				panMain.AddControl(spnl);

				pan_Left += (11 * pan_Width);
			}
			GoPanels.Enabled = false;
		}

		private void GoLabels_Click(object sender, System.EventArgs e)
		{
			// Each label added through a child panel's AddControl makes that child raise
			// E_CTRL_ADDED. panMain handles this by turning yellow and raising E_CTRL_CHANGED,
			// which the form records.
			for(int i = 0; i < panMain.Controls.Count; i++)
			{
				for(int j = 1; j <= EventsInCS.frmTest.NUM_CTRLS; j++)
				{
					if(panMain.Controls[i] is SpecialPanel)
						((SpecialPanel)panMain.Controls[i]).AddControl(new SpecialLabel(panMain.Controls[i].Name + "_Special_Label_" + j));
				}
			}
			GoLabels.Enabled = false;
		}

		private void GoStdEvents_Click(object sender, System.EventArgs e)
		{
			// Disabling the button afterwards keeps the handlers from being attached twice, which
			// would run each one twice per mouse event.
			for(int i = 0; i < panMain.Controls.Count; i++)
			{
				for(int j = 0; j < panMain.Controls[i].Controls.Count; j++)
				{
					if(panMain.Controls[i].Controls[j] is SpecialLabel)
					{
						((SpecialLabel)panMain.Controls[i].Controls[j]).MouseDown += new MouseEventHandler(this.label_mousedown);
						((SpecialLabel)panMain.Controls[i].Controls[j]).MouseUp += new MouseEventHandler(this.label_mouseup);
					}
				}
			}
			GoStdEvents.Enabled = false;
		}

		private void GoCustomEvents_Click(object sender, System.EventArgs e)
		{
			// panMain already listens to the child panels, and each child already listens to its
			// labels. After this, one caption change records three entries in order: panMain, then
			// the child panel, then the label.
			for(int i = 0; i < panMain.Controls.Count; i++)
			{
				if(panMain.Controls[i] is SpecialPanel)
				{
					((SpecialPanel)panMain.Controls[i]).PanelChange += new SpecialPanel.PanelChangeEventHandler(panel_changed);
					for(int j = 0; j < panMain.Controls[i].Controls.Count; j++)
					{
						if(panMain.Controls[i].Controls[j] is SpecialLabel)
							((SpecialLabel)panMain.Controls[i].Controls[j]).LabelChange += new SpecialLabel.LabelChangeEventHandler(this.label_changed);
					}
				}
			}

			//panel and label events are now handled.
			GoCustomEvents.Enabled = false;
		}

		private void label_mousedown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A left press only stores the grab point. Any other button opens frmInput with the
			// current text and, on OK, sets Caption.
			if(e.Button == MouseButtons.Left)
			{
				x = e.X;
				y = e.Y;
			}
			else if(sender is SpecialLabel)
			{
				EventsInCS.frmInput f = new frmInput("Enter a new caption", "Please enter a new caption for the label below:", ((Label)sender).Text);

				if(f.ShowDialog() == DialogResult.OK)
					((SpecialLabel)sender).Caption = f.InputText;
				
				// ShowDialog does not dispose the form when it closes, so it is disposed here.
				f.Dispose();
			}
		}

		private void label_mouseup(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(sender is SpecialLabel)
			{
				// A press at x 10 and release at 25 gives X -= (10 - 25), moving the label 15
				// right. Each changed axis raises its own LabelChange.
				if(x != e.X)
					((SpecialLabel)sender).X -= (x - e.X);

				if(y != e.Y)
					((SpecialLabel)sender).Y -= (y - e.Y);
			}
		}

		public void panel_changed(object sender, SpecialPanel.PanelChangeEventArgs args)
		{
			listOfChanges.Add(new SaveObject(sender, args));
			btnSave.Enabled = true;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//Although this is just demo code....

			for(int i = 0; i < listOfChanges.Count; i++)
			{
				// LabelArgs is read only for label senders and PanelArgs only for panel senders,
				// matching the constructor each handler used.
				if(((SaveObject)listOfChanges[i]).ChangedObject is SpecialLabel)
					MessageBox.Show("Object Changed: " + ((SpecialLabel)((SaveObject)listOfChanges[i]).ChangedObject).Name + "\nProperty Changed: " + ((SaveObject)listOfChanges[i]).LabelArgs.ChangedProperty.ToString() + "\nNew Value: " + ((SaveObject)listOfChanges[i]).LabelArgs.NewValue.ToString(), C_SAVE_TITLE);
				else if(((SaveObject)listOfChanges[i]).ChangedObject is SpecialPanel)
					MessageBox.Show("Object Changed: " + ((SpecialPanel)((SaveObject)listOfChanges[i]).ChangedObject).Name + "\nProperty Changed: " + ((SaveObject)listOfChanges[i]).PanelArgs.ChangedProperty.ToString(), C_SAVE_TITLE);
			}
			listOfChanges.Clear();

			//reset the panel and label colours to normal.
			for(int i = 0; i < panMain.Controls.Count; i++)
			{
				// Resets every direct child of panMain to white, the colour the child panels start
				// with.
				panMain.Controls[i].BackColor = Color.White;
			}
			panMain.BackColor = Color.Gray;

			btnSave.Enabled = false;
		}

		private void label_changed(object sender, SpecialLabel.LabelChangeEventArgs args)
		{
			listOfChanges.Add(new SaveObject(sender, args));
			btnSave.Enabled = true;
		}
	}
}
