/*
 * Carries the target Uri, frame name, URL context and automation object of a navigation; the
 * inherited Cancel flag lets a handler stop it.
 */
using System;
using System.ComponentModel;

namespace CalteLix
{
	/// <summary>
	/// ActiveX control navigation events.
	/// </summary>
	public class BrowserExtendedNavigatingEventArgs : CancelEventArgs
	{
		public BrowserExtendedNavigatingEventArgs(object automation, Uri url, string frame, 
			UrlContext navigationContext)
		{
			this.url = url;
			this.frame = frame;
			this.navigationContext = navigationContext;
			this.automation = automation;
		}

		Uri url;
		public Uri Url
		{
			get { return url; }
		}
		string frame;
		public string Frame
		{
			get { return frame; }
		}
		UrlContext navigationContext;
		public UrlContext NavigationContext
		{
			get { return navigationContext; }
		}
		object automation;
		/// <summary>
		/// The only property that can be replaced after construction.
		/// </summary>
		public object AutomationObject
		{
			get { return automation; }
			set { automation = value; }
		}
	}
}
