/*
 * Extends the WinForms panel so it reports changes upward. AddControl subscribes the panel to an
 * added SpecialLabel's LabelChange or an added SpecialPanel's PanelChange, adds the control, then
 * raises PanelChange with E_CTRL_ADDED. When a child reports a change, the panel turns red for a
 * label or yellow for a child panel and raises E_CTRL_CHANGED. Nested changes therefore pass on to
 * whoever listens on an outer panel.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EventsInCS
{
	/// <summary>
	/// Summary description for SpecialPanel.
	/// </summary>
	public class SpecialPanel : System.Windows.Forms.Panel
	{
		public enum E_PANEL_CHANGED : byte
		{
			E_CTRL_ADDED = 0,
			E_CTRL_CHANGED = 1,
		}

		public class PanelChangeEventArgs : System.EventArgs
		{
			public readonly E_PANEL_CHANGED ChangedProperty;

			public PanelChangeEventArgs(E_PANEL_CHANGED changed)
			{
				this.ChangedProperty = changed;
			}
		}

		public delegate void PanelChangeEventHandler(object sender, PanelChangeEventArgs args);
		public event PanelChangeEventHandler PanelChange;

		protected virtual void OnChange(E_PANEL_CHANGED prop)
		{
			if(PanelChange != null)
				PanelChange(this, new PanelChangeEventArgs(prop));
		}

		public SpecialPanel() : base()
		{
			this.BorderStyle = BorderStyle.Fixed3D;
		}

		public SpecialPanel(int left, int width, int top, int height, string name) : base()
		{
			this.Left = left;
			this.Width = width;
			this.Top = top;
			this.Height = height;
			this.Name = name;
			this.BorderStyle = BorderStyle.Fixed3D;
			this.BackColor = Color.White;
		}

		/// <summary>
		/// Controls added through Controls.Add directly bypass this method, so they get no
		/// subscription and raise no E_CTRL_ADDED.
		/// </summary>
		public void AddControl(Control ctrl)
		{
			//handle events for labels and panels...
			if(ctrl is SpecialLabel)
				((SpecialLabel)ctrl).LabelChange	+= new SpecialLabel.LabelChangeEventHandler(this.label_changed);
			else if(ctrl is SpecialPanel)
				((SpecialPanel)ctrl).PanelChange	+= new SpecialPanel.PanelChangeEventHandler(this.panel_changed);

			this.Controls.Add(ctrl);
			OnChange(E_PANEL_CHANGED.E_CTRL_ADDED);
		}

		/// <summary>
		/// The child's arguments are dropped, so this panel's listeners learn only that some child
		/// changed, not which property.
		/// </summary>
		private void label_changed(object sender, EventsInCS.SpecialLabel.LabelChangeEventArgs args)
		{
			this.BackColor = Color.Red;
			OnChange(E_PANEL_CHANGED.E_CTRL_CHANGED);
		}

		private void panel_changed(object sender, EventsInCS.SpecialPanel.PanelChangeEventArgs args)
		{
			this.BackColor = Color.Yellow;
			OnChange(E_PANEL_CHANGED.E_CTRL_CHANGED);
		}
	}
}
