/*
 * Reports page lifecycle events to the IAnalytics service resolved from Splat's locator. Each
 * report runs on a thread-pool task that the caller does not wait for. If no service is registered
 * the call does nothing, and any exception thrown while resolving or logging is swallowed, so a
 * failed report never reaches the page that raised it.
 */
using System;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Humanizer;
using Splat;


namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class AnalyticsHelper
	{
		public static void LogOnAppearing(string pageName)
		{
			Task.Run(() =>
			{
				try
				{
					var crashLog = Splat.Locator.Current.GetService<IAnalytics>();
					crashLog?.LogViewDisplayed(pageName);
				}
				catch (Exception)
				{ }
			}).ConfigureAwait(false);
		}

		public static void LogOnDisappearing(string pageName)
		{
			Task.Run(() =>
			{

				try
				{
					var crashLog = Splat.Locator.Current.GetService<IAnalytics>();
					crashLog?.LogViewHidden(pageName);
				}
				catch (Exception)
				{ }
			}).ConfigureAwait(false);
		}


		public static void LogOnParentSet(Xamarin.Forms.Element parent, string pageName)
		{
			Task.Run(() =>
			{
				try
				{
					// A non-null parent means the element was attached and is logged as loaded; a
					// null parent is logged as unloaded.
					var atLeastOneParent = null != parent;
					var crashLog = Splat.Locator.Current.GetService<IAnalytics>();
					if (crashLog == null)
						return;

					if (atLeastOneParent)
					{
						crashLog.LogViewLoaded(pageName);
						return;
					}
					crashLog.LogViewUnloaded(pageName);

				}
				catch (Exception)
				{
				}
			}).ConfigureAwait(false);
		}
	}
}
