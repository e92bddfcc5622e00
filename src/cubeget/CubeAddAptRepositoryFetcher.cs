/*
 * Starts a background thread that checks a ppa:owner/name line, reads the archive's display name
 * from the Launchpad API and then pages through its published sources to collect each distinct
 * series name. It also builds a deb line format. Results go into fields that the properties
 * expose. Success or failure is raised with Gtk.Application.Invoke, so handlers run on the GTK
 * main loop and may touch widgets. Each call to StartRepositoryPPAFetch starts a new thread that
 * works on the same fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using Cube;
using Mono.Unix;

namespace cubeget
{
	/// <summary>
	/// Asks Launchpad's web API, off the GTK thread, for a PPA's title and the Ubuntu series it
	/// publishes for. Its events are raised on the GTK main loop.
	/// </summary>
	public class CubeAddAptRepositoryFetcher
	{
		public event EventHandler GetRepositoriesSuccess;
		public event EventHandler GetRepositoriesFailed;

		private string strPPA, strTitle, strDebAddressFormat, strError;
		/// <summary>
		/// Starts as an empty array, so Series returns an empty array, not null, until a fetch
		/// succeeds.
		/// </summary>
		private string[] series = new string[0];

		/// <summary>
		/// The API's base address: the "launchpad-api" setting, Launchpad's own by default.
		/// </summary>
		private string ApiAddress {
			get {
				string api = CubeSConfigurationManager.GetValue ("config", "launchpad-api") ?? "https://api.launchpad.net/1.0/";
				return api.EndsWith ("/") ? api : api + "/";
			}
		}

		/// <param name="line">An apt line such as ppa:owner/name</param>
		public void StartRepositoryPPAFetch (string line)
		{
			// Trimmed before the thread starts, because Fetch reads strPPA on the new thread.
			strPPA = line.Trim ();
			new Thread (new ThreadStart (Fetch)).Start ();
		}

		private void Fetch ()
		{
			// "ppa:team/stable" gives ["team", "stable"], while "ppa:a/b/c" gives three parts and
			// fails below; a line without the prefix gives no parts.
			string[] parts = strPPA.StartsWith ("ppa:") ? strPPA.Substring (4).Split ('/') : new string[0];
			if (parts.Length != 2 || parts [0].Length == 0 || parts [1].Length == 0) {
				Fail (String.Format (Catalog.GetString ("\"{0}\" is not a PPA line. Write it as ppa:owner/name."), strPPA));
				return;
			}
			string archive = ApiAddress + "~" + parts [0] + "/+archive/ubuntu/" + parts [1];
			try {
				JavaScriptSerializer json = new JavaScriptSerializer ();
				Dictionary<string, object> ppa = json.Deserialize<Dictionary<string, object>> (Get (archive));
				// If the key is missing or is not a string, the exception falls to the general
				// catch and is reported as an unreadable answer.
				strTitle = (string)ppa ["displayname"];

				List<string> lstSeries = new List<string> ();
				string page = archive + "?ws.op=getPublishedSources&status=Published";
				while (page != null) {
					Dictionary<string, object> sources = json.Deserialize<Dictionary<string, object>> (Get (page));
					foreach (Dictionary<string, object> entry in (ArrayList)sources ["entries"]) {
						string link = (string)entry ["distro_series_link"];
						// Takes the last path segment of the series link, so ".../ubuntu/jammy"
						// gives "jammy"; the Contains check keeps each series once, in the order
						// first seen.
						string name = link.Substring (link.LastIndexOf ('/') + 1);
						if (!lstSeries.Contains (name))
							lstSeries.Add (name);
					}
					object next;
					// Paging stops when the response has no next_collection_link, or when that
					// link is null.
					page = sources.TryGetValue ("next_collection_link", out next) ? (string)next : null;
				}
				// Assigned only after every page is read, so a failure partway through leaves
				// Series as it was.
				series = lstSeries.ToArray ();
				strDebAddressFormat = "deb http://ppa.launchpad.net/" + parts [0] + "/" + parts [1] + "/ubuntu {0} main";
			} catch (WebException ex) {
				// A 404 means Launchpad has no such owner or archive; failures with no HTTP
				// response, such as an unreachable host, leave Response null and take the second
				// message.
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response != null && response.StatusCode == HttpStatusCode.NotFound)
					Fail (String.Format (Catalog.GetString ("There is no PPA {0}."), strPPA));
				else
					Fail (String.Format (Catalog.GetString ("Unable to reach Launchpad: {0}"), ex.Message));
				return;
			} catch (Exception ex) {
				Fail (String.Format (Catalog.GetString ("Launchpad gave an answer that could not be read: {0}"), ex.Message));
				return;
			}
			// Reached only when no exception was caught, so exactly one of the two events is
			// raised per fetch.
			Raise (GetRepositoriesSuccess);
		}

		private static string Get (string url)
		{
			using (WebClient client = new WebClient ()) {
				client.Headers.Add ("Accept", "application/json");
				return client.DownloadString (url);
			}
		}

		private void Fail (string message)
		{
			strError = message;
			// strError is set first so that the handler can read ErrorMessage.
			Raise (GetRepositoriesFailed);
		}

		private void Raise (EventHandler handler)
		{
			// The handler value is captured on the worker thread when Raise is called, and the
			// delegate runs later on the GTK main loop.
			Gtk.Application.Invoke (delegate {
				if (handler != null)
					handler (this, EventArgs.Empty);
			});
		}

		public string PPA {
			get { return strPPA; }
		}
		public string Title {
			get { return strTitle; }
		}
		public string[] Series {
			get { return series; }
		}
		/// <summary>
		/// The deb line, with {0} for the series.
		/// </summary>
		public string DebAddressFormat {
			get { return strDebAddressFormat; }
		}
		public string ErrorMessage {
			get { return strError; }
		}
	}
}
