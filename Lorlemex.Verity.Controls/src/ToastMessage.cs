/*
 * Holds one toast notification (body, alert type, creation time, optional title) and a link to the
 * owning ToasterViewModel, so the toast can ask that owner to remove it.
 */
using System;
using System.Collections.Generic;

using Lorlemex.Verity.Controls.ViewModels;

namespace Lorlemex.Verity.Controls {
	public class ToastMessage {

		private ToasterViewModel _parent;
		public Guid Id { get; } = Guid.NewGuid();
		private string _title = null;
		public bool Pointerover = false;
		public string Title {
			get {
				// A null title falls back to a name taken from AlertType, so Warning shows
				// "Warning"; any unlisted value shows an empty string.
				if (this._title is null) {
					return AlertType switch {
						AlertType.Neutral => "Info",
						AlertType.Success => "Success",
						AlertType.Warning => "Warning",
						AlertType.Error => "Error",
						_ => string.Empty,
					};
				} else {
					return this._title;
				}
			}
			set => _title = value;
		}
		public string Body { get; }
		public AlertType AlertType { get; }
		public DateTime DateTime = DateTime.Now;

		public ToastMessage(string body, AlertType alertType) {
			Body = body;
			AlertType = alertType;
		}
		public ToastMessage(string body, AlertType alertType, string title) {
			Body = body;
			AlertType = alertType;
			Title = title;
		}
		public void SetToaster(ToasterViewModel toasterViewModel) {
			_parent = toasterViewModel;
		}
		/// <summary>
		/// Does nothing until SetToaster has supplied an owner.
		/// </summary>
		public void Remove() => _parent?.Remove(this);
	}
}
