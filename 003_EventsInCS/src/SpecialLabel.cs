/*
 * Extends the WinForms label so that changes to its caption or position raise a LabelChange event
 * carrying which property changed and its new value. The Caption, X and Y setters write through to
 * Text, Left and Top. They call OnChange only when the value actually differs, so assigning the
 * current value raises nothing.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EventsInCS
{
	/// <summary>
	/// Summary description for SpecialLabel.
	/// </summary>
	public class SpecialLabel : System.Windows.Forms.Label
	{
		public enum E_PROPERTY_CHANGED : byte
		{
			E_CAPTION = 0,
			E_X = 1,
			E_Y = 2,
		}

		public class LabelChangeEventArgs : System.EventArgs
		{
			public readonly E_PROPERTY_CHANGED ChangedProperty;
			public readonly object NewValue;

			public LabelChangeEventArgs(E_PROPERTY_CHANGED changed, object newValue)
			{
				this.ChangedProperty = changed;
				this.NewValue = newValue;
			}
		}

		public delegate void LabelChangeEventHandler(object sender, LabelChangeEventArgs args);
		public event LabelChangeEventHandler LabelChange;

		protected virtual void OnChange(E_PROPERTY_CHANGED prop, object val)
		{
			// Without this check, raising the event with no handler attached would invoke a null
			// delegate and throw.
			if(LabelChange != null)
				LabelChange(this, new LabelChangeEventArgs(prop, val));
		}

		public SpecialLabel() : base(){}

		/// <summary>
		/// Sets the name as both Name and initial Text directly, so the starting caption raises no
		/// LabelChange.
		/// </summary>
		public SpecialLabel(string name)
		{
			this.Name = name;
			this.Text = name;
			this.TextAlign = ContentAlignment.MiddleCenter;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Cursor = Cursors.Hand;
		}

		public string Caption
		{
			get{return this.Text;}
			set
			{
				if(this.Text != value)
				{
					this.Text = value;
					OnChange(E_PROPERTY_CHANGED.E_CAPTION, value);
				}
			}
		}

		public int X
		{
			get{return this.Left;}
			set
			{
				if(this.Left != value)
				{
					this.Left = value;
					OnChange(E_PROPERTY_CHANGED.E_X, value);
				}
			}
		}

		public int Y
		{
			get{return this.Top;}
			set
			{
				if(this.Top != value)
				{
					this.Top = value;
					OnChange(E_PROPERTY_CHANGED.E_Y, value);
				}
			}
		}
	}
}
