// Stand-in for Chartboost's CBImpressionError (why an ad did not load), written for this project.

namespace ChartboostSDK {

	public enum CBImpressionError {
		NoAdFound
	}
}
