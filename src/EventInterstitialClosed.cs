/*
 * Pooled event carrying one bool, read back as shown when an interstitial closes.
 */
namespace TalsaTo {
    public class EventInterstitialClosed : EventOneBool<EventInterstitialClosed> {
        public EventInterstitialClosed() : base() {
        }

        public bool shown {
            get {
                return oneBool;
            }
        }
    }
}
