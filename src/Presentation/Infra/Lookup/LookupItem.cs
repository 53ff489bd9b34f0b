/*
 * Holds one bindable list entry: an integer id, display text and an arbitrary data object. Each
 * setter returns early on an unchanged value; otherwise it stores the value and raises
 * PropertyChanged with the matching Propriedades args, so bound views refresh only on real
 * changes.
 */
using GR.Presentation.Infra;
using System;
using System.Linq;
using System.ComponentModel;

namespace Presentation.Infra.Lookup
{
	public class LookupItem : INotifyPropertyChanged
	{
		private int id;

		private string text;

		private object data;

		/// <summary>
		/// The field: target puts NonSerialized on the backing delegate field, so subscribers are
		/// not serialized along with the item.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public int Id {
			get {
				return this.id;
			}
			set
			{
                if (this.id == value)
                    return;
                this.id = value;
                this.RaisePropertyChanged(Propriedades.Id);
            }
		}

		public string Text {
			get {
				return this.text;
			}
			set
			{
                // Ordinal comparison means a change in letter case alone counts as a change and
                // raises the event.
                if (string.Equals(this.text, value, System.StringComparison.Ordinal))
                    return;
                this.text = value;
                this.RaisePropertyChanged(Propriedades.Text);
            }
		}

		public object Data {
			get {
				return this.data;
			}
			set
			{
                // object.Equals defers to the data's own Equals, so assigning a distinct but equal
                // object keeps the old reference and raises nothing.
                if (object.Equals(this.data, value))
                    return;
                this.data = value;
                this.RaisePropertyChanged(Propriedades.Data);
            }
		}

		public LookupItem(int id, string text)
		{
			this.Id = id;
			this.Text = text;
		}

		public LookupItem()
		{
		}

		public LookupItem(int id, string text, object data)
		{
			this.Id = id;
			this.Text = text;
			this.Data = data;
		}

		protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// Copying to a local means a handler removed by another thread between the check and
			// the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, eventArgs);
			}
		}
	}
}
