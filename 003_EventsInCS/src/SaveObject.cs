/*
 * Holds one recorded change: the object that raised it, plus either label or panel event arguments
 * depending on which constructor was used.
 */
namespace EventsInCS
{
	/// <summary>
	/// Summary description for SaveObject.
	/// </summary>
	public class SaveObject
	{
		private object				mvarChangedObject;
		private EventsInCS.SpecialLabel.LabelChangeEventArgs	    mvarLabelArgs;
		private EventsInCS.SpecialPanel.PanelChangeEventArgs	    mvarPanelArgs;

		public SaveObject(object changedObj, EventsInCS.SpecialLabel.LabelChangeEventArgs args)
		{
			this.mvarChangedObject = changedObj;
			this.mvarLabelArgs = args;
		}

		/// <summary>
		/// The label-arguments field stays null when this constructor is used, and the
		/// panel-arguments field stays null with the other one.
		/// </summary>
		public SaveObject(object changedObj, EventsInCS.SpecialPanel.PanelChangeEventArgs args)
		{
			this.mvarChangedObject = changedObj;
			this.mvarPanelArgs = args;
		}

		public object ChangedObject
		{
			get{return this.mvarChangedObject;}
		}

		public EventsInCS.SpecialLabel.LabelChangeEventArgs LabelArgs
		{
			get{return this.mvarLabelArgs;}
		}

		public EventsInCS.SpecialPanel.PanelChangeEventArgs PanelArgs
		{
			get{return this.mvarPanelArgs;}
		}
	}
}
