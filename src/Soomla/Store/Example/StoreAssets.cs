using Soomla.Store;

namespace Soomla.Store.Example
{
    /// <summary>
    /// This class defines our game's economy and the assets that can be purchased.
    /// </summary>
    public class StoreAssets : IStoreAssets
    {
	    /** Static Final Members **/
	    public const string REMOVE_ADS_PRODUCT_ID = "remove_ads";
	    
        /** Static Final Members **/

	    public static VirtualGood REMOVE_ADS = new LifetimeVG(
		    "Remove Ads",														// name
		    "Remove ads to play game with an ad free experience.",				// description
		    "remove_ads",														// item id
		    new PurchaseWithMarket(REMOVE_ADS_PRODUCT_ID, 4.99)			        // the way this virtual good is purchased
	    );
	    
        /** IStoreAssets Implementation **/

        /// <summary>
        /// see parent.
        /// </summary>
        public int GetVersion()
        {
            // Soomla compares this against the stored assets version; raise it whenever the goods
            // list changes.
            return 0;
        }

        /// <summary>
        /// see parent.
        /// Unused
        /// </summary>
        public VirtualCurrency[] GetCurrencies() {
            // Empty rather than null, so callers can iterate the result without a null check.
            return new VirtualCurrency[]{};
        }

        /// <summary>
        /// see parent.
        /// Only remove ads has its purchase
        /// </summary>
        public VirtualGood[] GetGoods() {
            // The only good, so every balance lookup in this project is for "remove_ads".
            return new VirtualGood[]{REMOVE_ADS};
        }

        /// <summary>
        /// see parent.
        /// Unused
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[]{};
        }

        /// <summary>
        /// see parent.
        /// Unused
        /// </summary>
        public VirtualCategory[] GetCategories(){
            return new VirtualCategory[]{};
        }
    }
}
