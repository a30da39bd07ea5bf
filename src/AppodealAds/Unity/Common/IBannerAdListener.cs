/*
 * Callbacks for banner ad events: load result, load failure, display and click.
 */
namespace AppodealAds.Unity.Common {

	public interface IBannerAdListener {
		void onBannerLoaded(bool isPrecache);
		void onBannerFailedToLoad();
		void onBannerShown();
		void onBannerClicked();
	}
}
