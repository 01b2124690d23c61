// Stand-in for the engine maker's advert service (UnityEngine.Advertisements), which these machines
// cannot reach: no advert is fetched, the console says that one was shown.
using System;

namespace UnityEngine.Advertisements {

	public static class Advertisement {
		public static void Show () {
			Console.WriteLine("[advert] an interstitial advert is shown");
		}
	}
}
